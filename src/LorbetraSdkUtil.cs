/*
 * Bridges to Java methods on the Android activity to show ads, check whether an ad position is
 * enabled and log analytics events. CreateAd stores the callback under the position name and
 * passes this object's name and "OnAdCallback" to Java. OnAdCallback then receives a
 * "position|result" string and routes it to the stored callback. The object must exist under the
 * name CALLBACK_OBJ and persist across scenes, which GetInstance and Awake ensure.
 */
using System.Collections.Generic;
using UnityEngine;

public class LorbetraSdkUtil : MonoBehaviour {

	public const string CALLBACK_OBJ = "LorbetraSdkUtil";
	private Dictionary<string, System.Action<bool>> callbackMap = new Dictionary<string, System.Action<bool>>();
	private static LorbetraSdkUtil instance;
	public static LorbetraSdkUtil GetInstance()
	{
		if (instance == null) {
			// AddComponent runs Awake immediately, which sets instance, so the value returned
			// below is the new component.
			new GameObject (CALLBACK_OBJ).AddComponent<LorbetraSdkUtil> ();
		}
		return instance;
	}
	void Awake()
	{
		DontDestroyOnLoad (gameObject);
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}

	//////////////////////////////
	/// 以下接口是回调接口
	/// 命名方式：On+接口函数名
	/////////////////////////////
	//广告回调，回调里会得到当前广告的位置等信息
	public void OnAdCallback(string positionAdResult)
	{
		// For "reward|0", the position is "reward" and the callback gets true. "reward" alone also
		// gives true, because the result defaults to "0". "reward|1" gives false.
		string[] result = positionAdResult.Split ('|');
		string positionName = result [0];
		string callbackResult = result.Length > 1 ? result [1] : "0";
		// Entries are never removed, so a later result for the same position calls the same
		// callback again.
		if (callbackMap.ContainsKey (positionName) && callbackMap [positionName] != null) {
			callbackMap [positionName] (callbackResult == "0");
		}
	}

	/////////////////////
	//以下是实际调用接口
	//接口函数名与java保持一致
	////////////////////
	//显示某广告，需要传入广告位置名字，与后台配置保持一致
	public void CreateAd(string adPostionName,System.Action<bool> callback = null)
	{
		try {
			// A newer CreateAd for the same position replaces the earlier callback.
			callbackMap[adPostionName] = callback;
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				jc.GetStatic<AndroidJavaObject> ("currentActivity")
					.Call ("unityShowAd", adPostionName, CALLBACK_OBJ, "OnAdCallback");
			}
		} catch (System.Exception ex) {
			Debug.LogError ("Unity-ShowAD:" + ex);
			// No ad was shown, so the caller hears false now rather than never.
			if (callback != null) {
				callback (false);
			}
		}
	}

	//是否启用某广告，需要传入广告位置名字，与后台配置保持一致
	public bool IsEnabledAd(string adPostionName)
	{
		bool isEnable = false;
		try {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				isEnable = jc.GetStatic<AndroidJavaObject> ("currentActivity")
					.Call<bool> ("unityIsEnabledAd", adPostionName);
			}
		} catch (System.Exception ex) {
			Debug.LogError ("Unity-IsEnabledAd:" + ex);
		}
		return isEnable;
	}

	//友盟统计事件
	public void LogEvent(string key, string value = "")
	{
		try {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				jc.GetStatic<AndroidJavaObject> ("currentActivity")
					.Call ("unityLogEvent", key, value);
			}
		} catch(System.Exception ex) {
			Debug.LogError ("Unity-LogEvent:" + ex);
		}
	}
	//友盟统计富事件
	public void LogEvent(string key, Dictionary<string,string> dic)
	{
		try {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject> ("currentActivity");
				AndroidJavaObject javaMap = activity.Call<AndroidJavaObject>("unityLogEventMap");
				foreach (KeyValuePair<string, string> kv in dic) {
					javaMap.Call ("put", kv.Key,kv.Value);
				}
				activity.Call ("unityLogEvent", key, javaMap);
			}
		} catch(System.Exception ex) {
			Debug.LogError ("Unity-LogEvent:" + ex);
		}
	}
}
