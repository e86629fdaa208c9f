// Plain stand-in for the Lorbetra SDK's phone side, reached through Unity's Java bridge as
// UnityPlayer.currentActivity. unityShowAd prints the ad for the position and answers
// "position|0" (shown) to the named object's method on a later frame, as UnitySendMessage does; the
// host's `ad skip` or `ad fail` makes the next ad answer "position|1" or "position|2" instead.
// unityLogEvent prints the event. Anything else throws, as the bridge does for a missing member.
using StandIn;

namespace UnityEngine {
    public static class LorbetraPhone {
        const string Player = "com.unity3d.player.UnityPlayer", Activity = "com.unity3d.player.UnityPlayerActivity";

        internal static object GetStatic(string className, string field) {
            if (className == Player && field == "currentActivity") return new AndroidJavaObject(Activity);
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + className + "." + field);
        }

        internal static object Call(string className, string method, object[] args) {
            if (className == Activity && method == "unityShowAd" && args.Length == 3) {
                string position = (string)args[0], target = (string)args[1], callback = (string)args[2];
                string result = ((int)Ads.Take()).ToString();
                Debug.Log("[Lorbetra] ad " + position + (result == "0" ? " shown" : " not shown (" + result + ")"));
                Host.nextFrame.Add(() => GameObject.Find(target)?.SendMessage(callback, position + "|" + result));
                return null;
            }
            if (className == Activity && method == "unityLogEvent" && args.Length == 2 && args[1] is string) {
                Debug.Log("[Lorbetra] event " + args[0] + " " + args[1]);
                return null;
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + className + "." + method);
        }
    }
}
