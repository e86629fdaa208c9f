/*
 * Base for UI panels: show and hide switch the GameObject's active state, and toasts go to any
 * OnShowToast subscriber.
 */
using UnityEngine;

public class UIBase : MonoBehaviour, IUI
{
    public event OnShowToastEvent OnShowToast;
    public virtual void ClearUI()
    {
    }

    public virtual void ShowUI()
    {
        gameObject.SetActive(true);
    }

    public virtual void DelayHide(float second)
    {
        // Only a zero delay acts here; any other value leaves the panel unchanged.
        if(second == 0)
        {
            gameObject.SetActive(false);
        }
    }
    public virtual void DelayShow(float second)
    {
        if(second == 0)
        {
            gameObject.SetActive(true);
        }
    }

    public virtual void Init()
    {
    }

    public virtual void ShowToast(string msg)
    {
        if(OnShowToast != null)
        {
            OnShowToast(msg);
        }    
    }

}
