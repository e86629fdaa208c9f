/*
 * Shows a mask while a rewarded video ad loads and plays, then reports the outcome to a caller. A
 * static factory attaches a single AdLoadMask to a given object, subscribes to the mediation
 * layer's rewarded-ad events and requests an ad. The event handlers only set flags, and Update
 * polls those flags each frame. A loaded ad is shown; an error, a close of the ad or a press of
 * the close button unsubscribes, passes a CallbackValue to the caller and destroys the component.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace NorbeRel {
    public class AdLoadMask : MonoBehaviour
    {
        /// <summary>
        /// Holds the one active mask; LoadRewardedVideoAd refuses to create another until Close
        /// clears it.
        /// </summary>
        private static AdLoadMask admask;

        private AdRequestFrom from;

        private Action<CallbackValue, AdRequestFrom> OnRewardedVideoAdCallback;

        /// <summary>
        /// Set by the mediation handlers and read in Update, so reactions run in Unity's frame
        /// loop. The rewarded flag stays set until close so the close path can tell a reward from a
        /// plain close.
        /// </summary>
        private bool isRewardAdRewarded;
        private bool isRewardAdClosed;
        private bool isRewardAdError;
        private bool isRewardAdLoaded;

        private void Start()
        {
            Button btn_close = transform.Find("close").GetComponent<Button>();
            btn_close.onClick.AddListener(OnCloseButtonClick);
        }

        private void Update()
        {
            HandleRewardedVideoEvent();
        }
        /// <summary>
        /// Returns null without loading when adMaskObj is null or a mask is already active, and in
        /// that case the given callback is never called.
        /// </summary>
        public static AdLoadMask LoadRewardedVideoAd(GameObject adMaskObj, AdRequestFrom from, Action<CallbackValue, AdRequestFrom> OnAdCallMethod = null)
        {
            if (adMaskObj != null && admask == null) {
                admask = adMaskObj.AddComponent<AdLoadMask>();
                adMaskObj.SetActive(true);
                admask.OnRewardedVideoAdCallback += OnAdCallMethod;
                admask.LoadRewaredVideo(AdPlaceId.GetRewardedVideoAdId());
                // Although this comes after the load request, it still happens before any use,
                // because results are only read in a later Update.
                admask.from = from;
                
                var param = new System.Collections.Generic.Dictionary<string, string>() {
                {"ad_type", "video"},
                {"from", from.ToString()},
                };
                DataReporter.TrackRichEvent("ad_info", param);

                return admask;
            }
            return null;
        }

        /// <summary>
        /// Clears every flag so leftovers from an earlier request cannot trigger a show or a
        /// callback. It registers the handlers before loading.
        /// </summary>
        private void LoadRewaredVideo(string adUnitId) {
            isRewardAdRewarded = false;
            isRewardAdClosed = false;
            isRewardAdError = false;
            isRewardAdLoaded = false;
            
            LogUtil.LogError("AdloadMask >>> LoadRewaredVideo >>> " + adUnitId);
            AdmobMediation.Instance.AddRewardAdCallback(OnRewardedAdLoaded, OnRewardedAdError, OnAdRewarded, OnRewardedAdClosed);
            AdmobMediation.Instance.LoadRewardVideoAd(adUnitId);
        }

        private void HandleRewardedVideoEvent()
        {
            // Each flag is cleared as it is handled, so a loaded ad is shown once rather than
            // every frame.
            if (isRewardAdError || isRewardAdLoaded) {
                if (isRewardAdLoaded) {
                    isRewardAdLoaded = false;
                    AdmobMediation.Instance.ShowRewardedVideo();
                }

                if (isRewardAdError) {
                    isRewardAdError = false;
                    AdmobMediation.Instance.RemoveRewardAdCallback(OnRewardedAdLoaded, OnRewardedAdError, OnAdRewarded, OnRewardedAdClosed);
                    
                    if (OnRewardedVideoAdCallback != null) {
                        OnRewardedVideoAdCallback(CallbackValue.AdError, from);
                    }
                    Close();

                    gameObject.SetActive(false);
                }
               
            }

            // Reports AdRewarded only if OnAdRewarded fired before the close. For example, a
            // reward followed by a close gives AdRewarded, while a close alone gives AdClosed.
            if (isRewardAdClosed) {
                isRewardAdClosed = false;
                AdmobMediation.Instance.RemoveRewardAdCallback(OnRewardedAdLoaded, OnRewardedAdError, OnAdRewarded, OnRewardedAdClosed);
                if (OnRewardedVideoAdCallback != null) {

                    if (isRewardAdRewarded) {
                        OnRewardedVideoAdCallback(CallbackValue.AdRewarded, from);
                    } else {
                        OnRewardedVideoAdCallback(CallbackValue.AdClosed, from);
                    }
                }
                Close();
                isRewardAdRewarded = false;
            }
        }

        private void OnAdRewarded()
        {
            LogUtil.LogError("AdloadMask >>> OnAdRewarded >>> ");
            isRewardAdRewarded = true;
        }

        private void OnRewardedAdClosed()
        {
            LogUtil.LogError("AdloadMask >>> OnRewardedAdClosed >>> ");
            isRewardAdClosed = true;
        }

        private void OnRewardedAdLoaded()
        {
            LogUtil.LogError("AdloadMask >>> OnRewardedAdLoaded >>> ");
            isRewardAdLoaded = true;
        }

        private void OnRewardedAdError()
        {
            LogUtil.LogError("AdloadMask >>> OnRewardedAdError >>> ");
            isRewardAdError = true;
        }

        public void Close()
        {
            // The close button outlives this component, so a later mask on the object must be the
            // only one it calls.
            transform.Find("close").GetComponent<Button>().onClick.RemoveListener(OnCloseButtonClick);
            // Destroys the static instance and clears the slot, so LoadRewardedVideoAd will accept
            // a new request.
            if (admask != null)
            {
                Destroy(admask);
                admask = null;
            }
            gameObject.SetActive(false);
        }

        /// <summary>
        /// On a user cancel, it unsubscribes first so late ad events stop reaching this mask, then
        /// reports AdCancel and resets every flag.
        /// </summary>
        private void OnCloseButtonClick()
        {
            AdmobMediation.Instance.RemoveRewardAdCallback(OnRewardedAdLoaded, OnRewardedAdError, OnAdRewarded, OnRewardedAdClosed);
            OnRewardedVideoAdCallback?.Invoke(CallbackValue.AdCancel, from);
            isRewardAdRewarded = false;
            isRewardAdClosed = false;
            isRewardAdError = false;
            isRewardAdLoaded = false;
            Close();
        }
    }
}
