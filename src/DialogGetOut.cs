using NorbeRel;
using UnityEngine;

using DG.Tweening;

/// <summary>
/// Popup window with no behavior beyond PopWinUIBase.
/// </summary>
public class DialogGetOut : PopWinUIBase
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
