/*
 * Gates Unity logging behind a flag. On Android, it reads the debug flag from the current
 * activity's IsDebugMode method.
 */
using UnityEngine;

public static class LogUtil
{
/// <summary>
    /// 在手机上开启日志信息会掉帧
    /// </summary>
    public static bool IsDebugBuild = true;

    /// <summary>
    /// Copied from IsDebugBuild, which is true when the class initializes. A later change to
    /// IsDebugBuild by InitNativeConf does not switch logging on or off.
    /// </summary>
    private static bool IsShowLog = IsDebugBuild;

    public static void InitNativeConf()
    {
        // On other platforms IsDebugBuild keeps its starting value of true.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            if (cls != null)
            {
                // The running activity must define IsDebugMode returning a boolean for this call
                // to succeed.
                IsDebugBuild = cls.GetStatic<AndroidJavaObject>("currentActivity").Call<bool>("IsDebugMode");
            }
        }
    }

    public static void Log(object msg)
    {
        if (IsShowLog)
        {
            Debug.Log(msg);
        }
    }

    public static void Log(object msg, Object context)
    {
        if (IsShowLog)
        {
            Debug.Log(msg, context);
        }
    }

    public static void LogError(object msg)
    {
        if (IsShowLog)
        {
            Debug.LogError(msg);
        }
    }

    public static void LogError(object msg, Object context)
    {
        if (IsShowLog)
        {
            Debug.LogError(msg, context);
        }
    }

    public static void LogWarning(object msg)
    {
        if (IsShowLog)
        {
            Debug.LogWarning(msg);
        }
    }

    public static void LogException(System.Exception msg)
    {
        if (IsShowLog)
        {
            Debug.LogException(msg);
        }
    }
}
