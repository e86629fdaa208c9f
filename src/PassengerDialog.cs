using UnityEngine;
using DG.Tweening;

/// <summary>
/// Popup window with no behavior beyond PopWinUIBase.
/// </summary>
public class PassengerDialog : PopWinUIBase
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
