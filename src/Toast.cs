/*
 * Shows a message using the Prefabs/Toast resource and reuses one live instance. Each message
 * raises showTimes and schedules hideMessage after its delay. The object is destroyed when the
 * count falls back to zero.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Toast : MonoBehaviour {
    public Text messageText;
    public RectTransform rectTransform;

    private int showTimes = 0;

    public static Toast Instance = null;
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void SetMessage(  string message, float showTime = 2f)
    {
        showTimes++;
        messageText.text = message;
        // 重新计算布局，更新 preferred 大小
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
        Invoke("hideMessage", showTime);
    }

    private void hideMessage()
    {
        showTimes--;
        // With messages of 2 s and 3 s, the first hide brings the count to 1, so the toast stays
        // until the second. The text always shows the newest message.
        if (showTimes == 0) {
            Instance = null;
            Destroy(gameObject);
        }
    }

    public static void ShowToast(string message, float showTime = 2f)
    {
        if (Instance != null) {
            Instance.SetMessage( message, showTime);
            return;
        }
        GameObject toastObj = GameObject.Instantiate(Resources.Load("Prefabs/Toast")) as GameObject;
        Instance = toastObj.GetComponent<Toast>();
        Instance.SetMessage( message, showTime);
    }
}
