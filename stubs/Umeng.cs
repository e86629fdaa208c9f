// Plain stand-in for the Umeng analytics SDK: it prints what it is given.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Umeng {
    public static class Analytics {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) => Debug.Log("[Umeng] start " + appKey + " " + channelId);
        public static void Event(string eventId) => Debug.Log("[Umeng] event " + eventId);
        public static void Event(string eventId, string label) => Debug.Log("[Umeng] event " + eventId + " " + label);
        public static void Event(string eventId, Dictionary<string, string> attributes) =>
            Debug.Log("[Umeng] event " + eventId + " " + string.Join(",", attributes.Select(p => p.Key + "=" + p.Value)));
    }
}
