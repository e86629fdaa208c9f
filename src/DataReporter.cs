/*
 * Starts Umeng analytics with a key and channel chosen from AdPlaceId.PlayStore. It also wraps
 * Umeng event calls so that any exception is logged through LogUtil instead of reaching the
 * caller.
 */
using System.Collections.Generic;
using System;

public static class DataReporter {
    public static void Init()
    {
        LogUtil.LogError("DataReporter >>> Init >>>");
        //初始化友盟统计
        if (AdPlaceId.PlayStore == AdPlaceId.enumPlayStore.Admob)
        {
            Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "Admob");
        }
        else if (AdPlaceId.PlayStore == AdPlaceId.enumPlayStore.OPPO)
        {
            Umeng.Analytics.StartWithAppKeyAndChannelId("", "OPPO");
        }
        else if (AdPlaceId.PlayStore == AdPlaceId.enumPlayStore.VIVO)
        {
            Umeng.Analytics.StartWithAppKeyAndChannelId("", "VIVO");
        }
    }

	//友盟富文本事件统计
	public static void TrackRichEvent(string eventName,Dictionary<string, string> dict)
	{
		try
		{
			Umeng.Analytics.Event(eventName, dict);
		}
		catch (Exception e)
		{
			LogUtil.LogError ("TrackRichEvent >>> " + e.Message.ToString());
		}
	}

	public static void Track(string eventName,string label)
	{
		try
		{
			Umeng.Analytics.Event(eventName, label);
		}
		catch (Exception e)
		{
			LogUtil.LogError ("Track >>> " + e.Message.ToString());
		}
	}

	public static void Track(string eventName)
	{
		try
		{
			Umeng.Analytics.Event(eventName);
		}
		catch (Exception e)
		{
			LogUtil.LogError ("Track >>> " + e.Message.ToString());
		}
	}
	/// <summary>
	/// A level start is sent as a plain event, named by the caller and with no label.
	/// </summary>
	public static void StartLevel(string eventName) {
		Track (eventName);
	}
}
