/*
 * Wraps Google Mobile Ads for interstitial, rewarded video and banner ads behind one persistent
 * object. Callers register Action handlers with the Add methods and then call a Load method. Each
 * SDK event is relayed through HandleCallback, which queues the registered handler on the
 * UnityMainThreadDispatcher instead of calling it directly. An interstitial can show itself as
 * soon as it loads, while rewarded video and banners need a separate Show call.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

//聚合广告
public class AdmobMediation : MonoBehaviour {
	public static AdmobMediation Instance;

	private InterstitialAd interstitialAd;
	private RewardBasedVideoAd rewardVideoAd;
	private BannerView bannerView;
	/// <summary>
	/// Set by each LoadInterstitialAd call and read inside the OnAdLoaded handler, so the most
	/// recent call's flag decides whether the loaded ad is shown at once.
	/// </summary>
	private bool showInterstitialOnLoad;

	//激励视频回调
	public Action OnRewardAdError;
    public Action OnRewardAdLoaded;
    public Action OnRewardAdClosed;
    public Action OnRewardAdRewarded;

    //插屏回调
    public Action OnInterstitiaLoaded;
    public Action OnInterstitialClosed;
    public Action OnInterstitialError;

	/// <summary>
	/// Runs once, before the first access to any static member, so touching AdmobMediation.Instance
	/// alone builds both objects. DontDestroyOnLoad keeps them across scene loads.
	/// </summary>
	static AdmobMediation()
	{
		GameObject newGO = new GameObject("AdmobMediation");
		DontDestroyOnLoad(newGO);
		Instance = newGO.AddComponent<AdmobMediation>();

		//线程控制
		GameObject dispatcher = new GameObject("UnityMainThreadDispatcher");
		GameObject.DontDestroyOnLoad(dispatcher);
		dispatcher.AddComponent<UnityMainThreadDispatcher>();
	}

	void Awake () {
		MobileAds.Initialize(AdPlaceId.GetAppId());
	}

	public void AddInterstitialAdCallback(Action adLoaded,Action adError,Action adClosed)
	{
		OnInterstitiaLoaded += adLoaded;
		OnInterstitialError += adError;
		OnInterstitialClosed += adClosed;
	}

	/// <summary>
	/// Each removal takes out the last matching occurrence, so a handler that was added twice must
	/// be removed twice.
	/// </summary>
	public void RemoveInterstitialAdCallback(Action adLoaded,Action adError,Action adClosed)
	{
		if(OnInterstitiaLoaded != null)
		{
			OnInterstitiaLoaded -= adLoaded;
		}
		if(OnInterstitialError != null)
		{
			OnInterstitialError -= adError;
		}
		if(OnInterstitialClosed != null)
		{
			OnInterstitialClosed -= adClosed;
		}
	}

	/// <summary>
	/// Adding the same handler twice makes it run twice per event, so pair each call with
	/// RemoveRewardAdCallback using the same delegates.
	/// </summary>
	public void AddRewardAdCallback(Action adLoaded,Action adError,Action adRewarded, Action adClosed)
	{
		OnRewardAdLoaded += adLoaded;
		OnRewardAdError += adError;
		OnRewardAdRewarded += adRewarded;
		OnRewardAdClosed += adClosed;
	}

	public void RemoveRewardAdCallback(Action adLoaded,Action adError,Action adRewarded, Action adClosed)
	{
		if(OnRewardAdLoaded != null)
		{
			OnRewardAdLoaded -= adLoaded;
		}
		if(OnRewardAdError != null)
		{
			OnRewardAdError -= adError;
		}
		if(OnRewardAdRewarded != null)
		{
			OnRewardAdRewarded -= adRewarded;
		}
		if(OnRewardAdClosed != null)
		{
			OnRewardAdClosed -= adClosed;
		}
	}

	//加载插屏广告
	public void LoadInterstitialAd (string adUnitId,bool isShow = true)
	{
		LogUtil.LogError("ShowInterstitial >>> ");
		showInterstitialOnLoad = isShow;
		// An interstitial is shown once only, so each call releases the last one and makes a new
		// one for this adUnitId, with its handlers.
		if (interstitialAd != null) {
			interstitialAd.Destroy();
		}
		interstitialAd = new InterstitialAd (adUnitId);
		// Called when an ad request has successfully loaded.
		interstitialAd.OnAdLoaded += (object sender, EventArgs args) => {
			LogUtil.LogError("ShowInterstitial.OnAdLoaded >>> args:" + args);
			if(showInterstitialOnLoad){
				interstitialAd.Show();
			}
            HandleCallback(OnInterstitiaLoaded);
		};
		// Called when an ad request failed to load.
		interstitialAd.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) => {
			LogUtil.LogError("ShowInterstitial >>> OnAdFailedToLoad, err=" + args.Message);
            HandleCallback(OnInterstitialError);
		};
		// Called when the ad is closed.
		interstitialAd.OnAdClosed += (object sender, EventArgs args) => {
			LogUtil.LogError("ShowInterstitial.OnAdClosed >>> args:" + args);
			HandleCallback(OnInterstitialClosed);
		};
		// Load the interstitial with the request.
		AdRequest request = new AdRequest.Builder().Build();
		interstitialAd.LoadAd(request);
	}

	//将不立即显示，必须在OnAdLoaded回调里调用Show方法才会显示出来
	public void ShowInterstitialAd()
	{
		if (interstitialAd != null && interstitialAd.IsLoaded())
		{
			interstitialAd.Show();
		}
	}

	//加载激励视频广告
	public void LoadRewardVideoAd (string adUnitId)
	{
		// RewardBasedVideoAd.Instance is one shared object, so the handlers are attached only on
		// the first call. Attaching them on every call would relay each event once per load.
		if (rewardVideoAd == null) {
			rewardVideoAd = RewardBasedVideoAd.Instance;

			rewardVideoAd.OnAdLoaded += (object sender, EventArgs args) => {
                HandleCallback(OnRewardAdLoaded);
			};
			rewardVideoAd.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) => {
                HandleCallback(OnRewardAdError);
			};
			rewardVideoAd.OnAdRewarded += (object sender, Reward args) => {
                HandleCallback(OnRewardAdRewarded);
			};
			rewardVideoAd.OnAdClosed += (object sender, EventArgs args) => {
                HandleCallback(OnRewardAdClosed);
			};
		}
		AdRequest request = new AdRequest.Builder().Build();
		// Unlike interstitials, the unit id is passed with each request, so every call can load a
		// different unit into the same object.
		rewardVideoAd.LoadAd(request,adUnitId);
	}

	//显示激励视频
	public void ShowRewardedVideo () {
		// Does nothing if no video has loaded yet; callers can wait for OnRewardAdLoaded before
		// calling this.
		if (rewardVideoAd != null && rewardVideoAd.IsLoaded()) {
			rewardVideoAd.Show();
		}
	}

	//加载banner广告，需要在适当时机调用
	public void LoadBanner () {
        LogUtil.Log("调用 banner广告！");
		// Each call releases the last banner, so HideBanner and ShowBanner reach the only one left.
		if (bannerView != null) {
			bannerView.Destroy();
		}
		// The unit id comes from AdPlaceId rather than from a parameter, and loading starts
		// immediately.
		bannerView = new BannerView(AdPlaceId.GetBannerAdId(), AdSize.Banner, AdPosition.Bottom);
		AdRequest request = new AdRequest.Builder().Build();
		bannerView.LoadAd(request);
	}

	//隐藏banner
	public void HideBanner(){
		// Needs a prior LoadBanner call, because bannerView is set only there.
		bannerView.Hide();
	}

	//显示banner
	public void ShowBanner(){
		bannerView.Show();
	}

	/// <summary>
	/// The delegate value at the moment the event fires is what gets queued, so handlers added or
	/// removed afterwards do not change that queued call.
	/// </summary>
	private void HandleCallback(Action action){
		if(action != null){
			UnityMainThreadDispatcher.Instance().Enqueue (action);
		}
	}
}
