/*
 * Supplies the AdMob app id and the unit ids for banner, interstitial, rewarded video and native
 * ads. Each unit id getter returns a fixed literal whenever LogUtil.IsDebugBuild is true, and the
 * matching constant otherwise. PlayStore records the store channel, which DataReporter.Init reads
 * to choose its analytics setup.
 */
using UnityEngine;

public static class AdPlaceId
{
    /// <summary>
    /// The static enum field has no initializer, so it holds Admob (0) until something assigns it.
    /// </summary>
    public static AdPlaceId.enumPlayStore PlayStore;

    public const string APPID = "YOUR_ADMOB_APP_ID"; //AppId
    public const string BANNER = "YOUR_ADMOB_BANNER_UNIT_ID";//Banner
    public const string INTERSTITIAL = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";//插屏
    public const string REWARDEDVIDEO = "YOUR_ADMOB_REWARDED_UNIT_ID";//激励视频
    public const string NATIVE_ID = "YOUR_ADMOB_NATIVE_UNIT_ID";//原生广告id
    
    public static string GetAppId()
    {
        return AdPlaceId.APPID;
    }
    public static string GetBannerAdId()
    {
        // IsDebugBuild starts as true and LogUtil.InitNativeConf may reset it, so any call made
        // before that returns the debug literal.
        if (LogUtil.IsDebugBuild)
        {
            return "ca-app-pub-3940256099942544/6300978111";
        }
        else
        {
            return AdPlaceId.BANNER;
        }
    }

    public static string GetInterstitialAdId()
    {
        if (LogUtil.IsDebugBuild)
        {
            return "ca-app-pub-3940256099942544/1033173712";
        }
        else
        {
            return AdPlaceId.INTERSTITIAL;
        }
    }

    public static string GetRewardedVideoAdId()
    {
        if (LogUtil.IsDebugBuild)
        {
            return "ca-app-pub-3940256099942544/5224354917";
        }
        else
        {
            return AdPlaceId.REWARDEDVIDEO;
        }
    }

    public static string GetNativeAdId()
    {
        if (LogUtil.IsDebugBuild)
        {
            return "ca-app-pub-3940256099942544/2247696110";
        }
        else
        {
            return AdPlaceId.NATIVE_ID;
        }
    }

    //此处修改渠道商，另外 AndroidManifest.xml：key_umeng中的 channelId 也需要保持一致
    public enum enumPlayStore
    {
        Admob = 0,
        VIVO = 1,
        OPPO = 2,
        XIAOMI = 3
    }
}
