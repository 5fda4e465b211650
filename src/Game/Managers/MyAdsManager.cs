using System;
using TaldeNor.DesignPatterns;
using UnityEngine;

namespace Game.Managers
{
    /// <summary>
    /// Shows the game's ads: a video is a rewarded Heyzap ad, whose outcome goes to the callback;
    /// an interstitial is an AdMob one, which reports nothing back.
    /// </summary>
    [RequireComponent(typeof(AdmobPremiumManager))]
    public class MyAdsManager : Singleton<MyAdsManager>
    {
        [SerializeField]
        private AdmobPremiumManager _admobPremiumManager;

        private Action<eMyAdsTypes, bool> _callback;
        /// <summary>
        /// Tag of the video waiting for its outcome; null when none is.
        /// </summary>
        private string _videoTag;

        #region Unity methods

        /// <summary>
        /// Joins after AdsManager has, in its Start, so that AdsManager sees a video's result
        /// first: it grants the reward and sends the rewarded event.
        /// </summary>
        private void Start()
        {
            AlleTro.Bridge.IncentivizedAdDisplayListenerDelegate += IncentivizedAdDisplayListener;
        }

        private void OnDestroy()
        {
            AlleTro.Bridge.IncentivizedAdDisplayListenerDelegate -= IncentivizedAdDisplayListener;
        }

        #endregion Unity methods

        #region Public methods

        public void SetCallback(Action<eMyAdsTypes, bool> callback)
        {
            _callback = callback;
        }

        public void ShowAds(eMyAdsTypes adsType, string tag)
        {
            if (adsType == eMyAdsTypes.Video)
            {
                _videoTag = tag;
                AlleTro.Bridge.showHZIncentivizedAd(tag);
            }
            else
            {
                _admobPremiumManager.ShowInterstitial();
            }
        }

        #endregion Public methods

        #region Auxiliar methods

        /// <summary>
        /// A completed video succeeds; an incomplete or failed one does not.
        /// </summary>
        private void IncentivizedAdDisplayListener(string state, string tag)
        {
            if (tag == _videoTag && (state == "incentivized_result_complete" || state == "incentivized_result_incomplete" || state == "failed"))
            {
                _videoTag = null;
                if (_callback != null)
                {
                    _callback(eMyAdsTypes.Video, state == "incentivized_result_complete");
                }
            }
        }

        #endregion Auxiliar methods
    }
}
