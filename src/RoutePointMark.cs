using UnityEngine;


/// <summary>
/// RestartLevel deactivates every instance at the start of a level.
/// </summary>
public class RoutePointMark : MonoBehaviour
{
    public bool IsSelected;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
