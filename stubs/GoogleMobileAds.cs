// Plain stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): no ad is fetched; a load
// succeeds once MobileAds is initialised and a unit id is given, Show prints the ad, an interstitial
// that was shown loads no other ad, and a rewarded video is watched to the end unless the host said
// otherwise. As the real SDK may, events are raised off the main thread.
using System;
using System.Threading;
using StandIn;
using UnityEngine;

namespace GoogleMobileAds.Api {
    public static class MobileAds {
        internal static bool initialized;
        public static void Initialize(string appId) { initialized = true; Debug.Log("[Admob] initialised " + appId); }

        internal static string LoadError(string unitId) =>
            !initialized ? "MobileAds is not initialised" : string.IsNullOrEmpty(unitId) ? "No ad unit id" : null;

        /// <summary>Raises an SDK event on a thread of its own.</summary>
        internal static void Raise(Action raise) {
            var thread = new Thread(() => raise());
            thread.Start();
            thread.Join();
        }
    }

    public class AdRequest {
        public class Builder { public AdRequest Build() => new AdRequest(); }
    }

    public class AdSize { public static readonly AdSize Banner = new AdSize(); }
    public enum AdPosition { Bottom }
    public class AdFailedToLoadEventArgs : EventArgs { public string Message; }
    public class Reward : EventArgs { public string Type = "reward"; public double Amount = 1; }

    public class BannerView {
        readonly string unitId;
        public BannerView(string adUnitId, AdSize size, AdPosition position) { unitId = adUnitId; }
        public void LoadAd(AdRequest request) => Debug.Log("[Admob] banner " + (MobileAds.LoadError(unitId) ?? "loaded " + unitId));
        public void Show() => Debug.Log("[Admob] banner shown");
        public void Hide() => Debug.Log("[Admob] banner hidden");
        public void Destroy() => Debug.Log("[Admob] banner destroyed");
    }

    /// <summary>What an interstitial and a rewarded video share: a load, and a show that ends in a close.</summary>
    public abstract class FullScreenAd {
        bool loaded;
        public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        protected void Load(string error) {
            loaded = error == null;
            if (loaded) MobileAds.Raise(() => OnAdLoaded?.Invoke(this, EventArgs.Empty));
            else MobileAds.Raise(() => OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = error }));
        }
        public bool IsLoaded() => loaded;
        public void Show() {
            if (!loaded) return;
            loaded = false;
            Shown();
            MobileAds.Raise(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }
        protected abstract void Shown();
    }

    public class InterstitialAd : FullScreenAd {
        readonly string unitId;
        bool shown;
        public InterstitialAd(string adUnitId) { unitId = adUnitId; }
        /// <summary>An interstitial is used once: after it was shown, another ad needs a new one.</summary>
        public void LoadAd(AdRequest request) => Load(shown ? "The interstitial was shown already" : MobileAds.LoadError(unitId));
        public void Destroy() => Debug.Log("[Admob] interstitial destroyed");
        protected override void Shown() { shown = true; Debug.Log("[Admob] interstitial shown " + unitId); }
    }

    public class RewardBasedVideoAd : FullScreenAd {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        AdOutcome outcome;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId) {
            outcome = Ads.Take();
            Load(outcome == AdOutcome.Failed ? "No fill" : MobileAds.LoadError(adUnitId));
        }
        /// <summary>A viewer who watches to the end is rewarded before the video closes.</summary>
        protected override void Shown() {
            Debug.Log("[Admob] rewarded video shown" + (outcome == AdOutcome.Skipped ? ", closed early" : ", watched to the end"));
            if (outcome != AdOutcome.Skipped) MobileAds.Raise(() => OnAdRewarded?.Invoke(this, new Reward()));
        }
    }
}
