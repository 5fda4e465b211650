/*
 * Shows an interstitial with the become-active tag when the app regains focus, but only if one has
 * loaded for that tag and no other ad is on screen. It listens to the same bridge display events
 * as AdsManager, plus the AdMob close event. A "show" event marks an ad as visible. A hide, a
 * failure or an AdMob close clears that mark only after a 5-second delay. An "available" event for
 * its own tag arms the next show.
 */
using System;
using System.Collections;
using UnityEngine;

public class BecomeActiveAdDisplayer : MonoBehaviour
{
    private bool isAdReady;
    private const string tag_become_active = "application-did-become-active";
    /// <summary>
    /// Starts true, so no focus ad can appear until a hide, failure or AdMob close has been seen
    /// and its 5-second delay has passed.
    /// </summary>
    private bool isThereAnAdBeingDisplayed = true;

    public string TAG_BECOME_ACTIVE
    {
        get { return tag_become_active; }
    }

    void Awake()
    {
        AlleTro.Bridge.InterstitialAdDisplayListenerDelegate += GenericAdListener;
        AlleTro.Bridge.VideoAdDisplayListenerDelegate += GenericAdListener;
        AlleTro.Bridge.IncentivizedAdDisplayListenerDelegate += GenericAdListener;
        AdmobPremiumManager.OnAdmobAdWasClosed += AdmobAdClosedListener;
    }

    void OnDestroy()
    {
        AlleTro.Bridge.InterstitialAdDisplayListenerDelegate -= GenericAdListener;
        AlleTro.Bridge.VideoAdDisplayListenerDelegate -= GenericAdListener;
        AlleTro.Bridge.IncentivizedAdDisplayListenerDelegate -= GenericAdListener;
        AdmobPremiumManager.OnAdmobAdWasClosed -= AdmobAdClosedListener;
    }

    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            StartCoroutine(ShowAdDelayed(1f));
        }
    }

    private IEnumerator ShowAdDelayed(float time)
    {
        yield return new WaitForSeconds(time);

        if (isAdReady && !isThereAnAdBeingDisplayed)
        {
            // Cleared before showing, so one loaded ad is shown at most once; AdsManager's
            // interstitial hide handler refetches this tag afterwards.
            isAdReady = false;
            AlleTro.Bridge.showHZInterstitialAd(TAG_BECOME_ACTIVE);
        }
    }

    private void GenericAdListener(string state, string tag)
    {
        if (state.Equals("show"))
        {
            isThereAnAdBeingDisplayed = true;
        }
        else if (state.Equals("hide"))
        {
            StartCoroutine(AdNoLongerBeingDisplayed());
        }
        else if (state.Equals("failed"))
        {
            StartCoroutine(AdNoLongerBeingDisplayed());
        }
        else if (state.Equals("available"))
        {
            // Availability events for other tags, such as "start", are ignored here, so only an ad
            // fetched for the become-active tag can be shown on focus.
            if (tag == tag_become_active)
            {
                isAdReady = true;
            }
        }
    }

    private void AdmobAdClosedListener()
    {
        StartCoroutine(AdNoLongerBeingDisplayed());
    }

    private IEnumerator AdNoLongerBeingDisplayed()
    {
        yield return new WaitForSeconds(5f);
        isThereAnAdBeingDisplayed = false;
    }
}
