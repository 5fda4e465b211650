/*
 * Drives the game's ads: it starts the ad bridge, preloads interstitials, and pauses gameplay and
 * audio while any ad is shown. Rewarded fuel and retry videos go through MyAdsManager, and their
 * callbacks fire through OnAdsResult or the incentivized listener. Both paths clear the callbacks
 * after use. Screen transitions drive a per-race counter and an idle timer on the main and
 * game-mode menus. The shared _showingAd flag blocks new rewarded requests and stops the idle
 * timer from counting while an ad is up.
 */
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using UnityEngine;
using Game.UI;
using System;
using TaldeNor.Audio;
using System.Collections;
using UnityEngine.UI;
using Game.Documents;

namespace Game.Managers
{
    [RequireComponent(typeof(AdmobPremiumManager), typeof(BecomeActiveAdDisplayer))]
    public class AdsManager : Singleton<AdsManager>
    {
        /// <summary>
        /// Pending reward callbacks; each is invoked at most once and then set to null by whichever
        /// result path arrives first.
        /// </summary>
        private Action<bool> _fuelVideoResultAction;
        private Action<bool> _retryVideoResultAction;
        private Action onFirstAdAvailable;

        private bool isFirstAdLoaded;
        private bool _showingAd;

        private const string TAG_START = "start";
        private const string TAG_FUEL = "fuel";
        private const string TAG_RETRY = "retry";
        private const string TAG_ENDRACE = "endrace";
        private const string TAG_MAINMENU = "mainmenu";

        /// <summary>
        /// With a threshold of 1, every call to ShowAdAfterRaceIfNecessary reaches the limit and
        /// resets the counter to 0.
        /// </summary>
        private const int racesToFinishBeforeShowingAd = 1;
        private int racesSinceLastAd = 0;

        private bool hasPlayerExitedGameResultScreen;
        private Coroutine idleAdCoroutine;
        private const float secondsBeingIdleUntilAdIsShown = 30f;
        /// <summary>
        /// Kept outside the coroutine, so stopping the idle coroutine without a reset lets the next
        /// menu visit continue from the accumulated seconds.
        /// </summary>
        private float secondsElapsedBeingIdle = 0f;

        [SerializeField]
        private AdmobPremiumManager admobPremiumManager;
        [SerializeField]
        private BecomeActiveAdDisplayer becomeActiveAdDisplayer;
		
        #region Unity methods

        private void Start()
        {
            AlleTro.Bridge.InterstitialAdDisplayListenerDelegate += InterstitialAdDisplayListener;
            AlleTro.Bridge.VideoAdDisplayListenerDelegate += VideoAdDisplayListener;
            AlleTro.Bridge.IncentivizedAdDisplayListenerDelegate += IncentivizedAdDisplayListener;
            ScreenManager.Instance.OnScreenTransitionEnd += OnScreenTransitionEnd;

            // Listeners are registered after the SDK start and before the first fetches, so
            // "available" events for the preloaded tags reach the delegates subscribed above.
            AlleTro.Bridge.startHeyzapAds(AppEventHandlerData.Instance.HeyzapPublisherId, AlleTro.Bridge.FlagNoOptions);
            AlleTro.Bridge.setDisplayListenerHeyzapAds(AlleTro.Bridge.InterstitialAdDisplayListenerHeyzap);
            AlleTro.Bridge.setDisplayListenerHeyzapAds(AlleTro.Bridge.VideoAdDisplayListenerHeyzap);
            AlleTro.Bridge.setDisplayListenerHeyzapAds(AlleTro.Bridge.IncentivizedAdDisplayListenerHeyzap);

            AlleTro.Bridge.fetchHZInterstitialAd(TAG_START);
            // Preloads the become-active tag so BecomeActiveAdDisplayer can receive its
            // "available" event.
            AlleTro.Bridge.fetchHZInterstitialAd(becomeActiveAdDisplayer.TAG_BECOME_ACTIVE);
        }

        private void OnDestroy()
        {
            AlleTro.Bridge.InterstitialAdDisplayListenerDelegate -= InterstitialAdDisplayListener;
            AlleTro.Bridge.VideoAdDisplayListenerDelegate -= VideoAdDisplayListener;
            AlleTro.Bridge.IncentivizedAdDisplayListenerDelegate -= IncentivizedAdDisplayListener;
        }

        #endregion Unity methods

        #region Public methods

        public void ShowFuelVideo(Action<bool> successAction)
        {
            // Ignored while any ad is showing, and the previous callback is kept.
            if (!_showingAd)
            {
                _fuelVideoResultAction = successAction;
                PauseAllSounds();
                // The callback is reset on every request, so the most recent caller's OnAdsResult
                // registration is the one MyAdsManager uses.
                MyAdsManager.Instance.SetCallback(OnAdsResult);
                MyAdsManager.Instance.ShowAds(eMyAdsTypes.Video,TAG_FUEL);
            }
        }

        public void ShowRetryVideo(Action<bool> successAction)
        {
            if (!_showingAd)
            {
                _retryVideoResultAction = successAction;
                MyAdsManager.Instance.SetCallback(OnAdsResult);
                MyAdsManager.Instance.ShowAds(eMyAdsTypes.Video,TAG_RETRY);
            }
        }

        #endregion Public methods

        #region Generic Ad Listener

        private void InterstitialAdDisplayListener(string state, string tag)
        {
            if (state.Equals("show"))
            {
                _showingAd = true;
                AnalyticsManager.Instance.SendEventAdsShowStatic(tag);
                PauseAllSounds();
                // A time scale of 0 freezes gameplay under the ad; every hide or failure path sets
                // it back to 1.
                Time.timeScale = 0f;
            }
            else if (state.Equals("hide"))
            {
                _showingAd = false;
                UnpauseAllSounds();
                Time.timeScale = 1f;

                // Refetches the same tag after a hide, so the next request for that placement has
                // an ad ready; on failure no refetch is made.
                AlleTro.Bridge.fetchHZInterstitialAd(tag);
            }
            else if (state.Equals("failed"))
            {
                _showingAd = false;
                UnpauseAllSounds();
                Time.timeScale = 1f;
            }
            else if(state.Equals("available"))
            {
                onAdAvailable(tag);
            }
        }

        /// <summary>
        /// Only the "start" tag counts as the first ad. The pending action runs once and is then
        /// cleared, so later "start" availabilities only set isFirstAdLoaded again.
        /// </summary>
        private void onAdAvailable(string tag)
        {
            if (tag == TAG_START)
            {
                isFirstAdLoaded = true;
                if (onFirstAdAvailable != null)
                {
                    onFirstAdAvailable();
                    onFirstAdAvailable = null;
                }
            }
        }

        private void VideoAdDisplayListener(string state, string tag)
        {
            if (state.Equals("show"))
            {
                _showingAd = true;
                AnalyticsManager.Instance.SendEventAdsShowVideo(tag);
                PauseAllSounds();
                Time.timeScale = 0f;
            }
            else if (state.Equals("hide"))
            {
                _showingAd = false;
                UnpauseAllSounds();
                Time.timeScale = 1f;

                // Video ads are refetched with the video fetch call under the same tag, mirroring
                // the interstitial path.
                AlleTro.Bridge.fetchHZVideoAd(tag);
            }
            else if (state.Equals("failed"))
            {
                _showingAd = false;
                UnpauseAllSounds();
                Time.timeScale = 1f;
            }
            else if (state.Equals("available"))
            {
                onAdAvailable(tag);
            }
        }

        private void IncentivizedAdDisplayListener(string state, string tag)
        {
            if (state.Equals("show"))
            {
                _showingAd = true;
                PauseAllSounds();
                Time.timeScale = 0f;
            }
            else if (state.Equals("hide"))
            {
                _showingAd = false;
                UnpauseAllSounds();
                Time.timeScale = 1f;
            }
            else if (state.Equals("failed"))
            {
                _showingAd = false;
                UnpauseAllSounds();
                // The failure message is shown on top of restoring sound and time, so the player
                // learns why no reward came.
                AlleTro.Bridge.showMessage("Video not available", "Oops, sorry but we are out of videos. Please try again later.");
                Time.timeScale = 1f;
            }
            else if (state.Equals("audio_starting"))
            {
                PauseAllSounds();
            }
            else if (state.Equals("audio_finished"))
            {
                UnpauseAllSounds();
            }
            else if (state.Equals("incentivized_result_complete"))
            {
                _showingAd = false;
                // The tag picks which callback gets the result; a result for a tag whose callback
                // is already null is dropped, and only completed views are sent to analytics.
                if (tag == TAG_FUEL && _fuelVideoResultAction != null)
                {
                    _fuelVideoResultAction(true);
                    _fuelVideoResultAction = null;
					AnalyticsManager.Instance.SendEventAdsShowIncentivized(TAG_FUEL);
                }
                else if (tag == TAG_RETRY && _retryVideoResultAction != null)
                {
                    _retryVideoResultAction(true);
                    _retryVideoResultAction = null;
					AnalyticsManager.Instance.SendEventAdsShowIncentivized(TAG_RETRY);
                }
                Time.timeScale = 1f;
            }
            else if (state.Equals("incentivized_result_incomplete"))
            {
                // An incomplete view passes false to the matching callback, and it is cleared just
                // like a completed one.
                _showingAd = false;
                if (tag == TAG_FUEL && _fuelVideoResultAction != null)
                {
                    _fuelVideoResultAction(false);
                    _fuelVideoResultAction = null;
                }
                else if (tag == TAG_RETRY && _retryVideoResultAction != null)
                {
                    _retryVideoResultAction(false);
                    _retryVideoResultAction = null;
                }
                Time.timeScale = 1f;
            }
        }

        #endregion Generic Ad Listener

        #region Auxiliar methods

        private void PauseAllSounds()
        {
            AudioManager.Instance.VolumeSoundFX = 0f;
            AudioManager.Instance.VolumeMusic = 0f;
        }

        private void UnpauseAllSounds()
        {
            // Restores volumes from the user's sound and music settings, giving 1 when enabled and
            // 0 when off, rather than from the levels in place before the pause.
            AudioManager.Instance.VolumeSoundFX = !UserManager.Instance.UserSettingsSound ? 0f : 1f;
            AudioManager.Instance.VolumeMusic = !UserManager.Instance.UserSettingsMusic ? 0f : 1f;
        }

        /// <summary>
        /// On a transition in, the end-result screen counts a finished race, the two menu screens
        /// start the idle timer, and any other screen stops it. Idle seconds reset only when the
        /// gameplay HUD appears. On a transition out, the idle timer restarts if either menu is
        /// still visible underneath.
        /// </summary>
        private void OnScreenTransitionEnd(ScreenController screenController, bool isTransitionIn)
        {
            if (isTransitionIn)
            {
                if (screenController == GameEndResultScreenController.ScreenController)
                {
                    hasPlayerExitedGameResultScreen = false;
                    ShowAdAfterRaceIfNecessary();
                }
                else if (screenController == MenuMainScreenController.ScreenController || screenController == MenuSelectGameModeScreenController.ScreenController)
                {
                    StartShowAdWhenIdleCoroutine();
                }
                else
                {
                    StopIdleAdCoroutine(screenController == GameHUDScreenController.ScreenController);
                }
            }
            else
            {
                // This covers an overlay closing over a menu: the menu never transitions in again,
                // so the timer is restarted from here.
                if (ScreenManager.Instance.IsScreenVisible<MenuMainScreenController>() || ScreenManager.Instance.IsScreenVisible<MenuSelectGameModeScreenController>())
                {
                    StartShowAdWhenIdleCoroutine();
                }

                if (screenController == GameEndResultScreenController.ScreenController)
                {
                    // Lets ShowEndRaceAdDelayed cut its wait short once the player leaves the
                    // result screen.
                    hasPlayerExitedGameResultScreen = true;
                }
            }
        }

        /// <summary>
        /// Example: with the threshold 1, racesSinceLastAd goes 0 to 1, reaches the limit, is reset
        /// to 0, and "#AD" is logged on every finished race.
        /// </summary>
        private void ShowAdAfterRaceIfNecessary()
        {
            racesSinceLastAd++;
            if (racesSinceLastAd >= racesToFinishBeforeShowingAd)
            {
                racesSinceLastAd = 0;

                Debug.Log("#AD");
            }
        }

        private IEnumerator ShowEndRaceAdDelayed()
        {
            float durationOfResultPointSounds = 3.3f;
            float secondsElapsedInGameResultScreen = 0f;
            // Waits until 3.3 seconds of scaled time have passed on the result screen or the
            // player leaves it, whichever comes first, then clears the exit flag and shows the
            // end-race interstitial.
            while (secondsElapsedInGameResultScreen < durationOfResultPointSounds && !hasPlayerExitedGameResultScreen)
            {
                secondsElapsedInGameResultScreen += Time.deltaTime;
                yield return null;
            }

            hasPlayerExitedGameResultScreen = false;
            AlleTro.Bridge.showHZInterstitialAd(TAG_ENDRACE);
        }

        private void StartShowAdWhenIdleCoroutine()
        {
            // The null check keeps one idle coroutine alive even when both the transition-in and
            // transition-out paths ask for it.
            if (idleAdCoroutine == null)
            {
                idleAdCoroutine = StartCoroutine(ShowAdAfterSetTime());
            }
        }

        /// <summary>
        /// Loops for as long as the coroutine is running and adds each frame's scaled delta only
        /// while no ad is showing. After 30 seconds it resets the count and logs "#AD2", so at 60
        /// fps that takes about 1800 frames on a menu.
        /// </summary>
        private IEnumerator ShowAdAfterSetTime()
        {
            while (true)
            {
                if (!_showingAd)
                {
                    secondsElapsedBeingIdle += Time.deltaTime;
                    if (secondsElapsedBeingIdle >= secondsBeingIdleUntilAdIsShown)
                    {
                        secondsElapsedBeingIdle = 0f;

                        Debug.Log("#AD2");
                    }
                }

                yield return null;
            }
        }

        /// <summary>
        /// Clearing the handle lets StartShowAdWhenIdleCoroutine start a fresh coroutine next time.
        /// </summary>
        private void StopIdleAdCoroutine(bool shouldResetSeconds)
        {
            if (idleAdCoroutine != null)
            {
                StopCoroutine(idleAdCoroutine);
                idleAdCoroutine = null;
            }

            if (shouldResetSeconds)
            {
                secondsElapsedBeingIdle = 0f;
            }
        }
        /* MYADSMANAGER EVENT HANDLER */
        private void onAdmobSucceeded()
        {
            onFirstAdAvailable = null;
        }

        private void showFirstAd()
        {
        }

        /// <summary>
        /// Result path for MyAdsManager requests: sound is restored, whichever callbacks are
        /// pending receive the same result, and both are cleared, so a later incentivized event
        /// finds nothing to invoke.
        /// </summary>
        public void OnAdsResult(eMyAdsTypes adsType, bool ret)
        {
            UnpauseAllSounds();
            if (_fuelVideoResultAction != null)
            {
                _fuelVideoResultAction(ret);
            }
            if (_retryVideoResultAction != null)
            {
                _retryVideoResultAction(ret);
            }
            _fuelVideoResultAction = null;
            _retryVideoResultAction = null;
        }

        #endregion Auxiliar methods
    }
}
