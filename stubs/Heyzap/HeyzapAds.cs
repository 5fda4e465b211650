// Stand-in for the Heyzap ads SDK, which can't be had here: no ad network is reached, ads are
// simulated at once and their display states are reported synchronously to the listeners.
using System.Collections.Generic;
using UnityEngine;

namespace Heyzap
{
    public delegate void AdDisplayListener(string state, string tag);

    public static class HeyzapAds
    {
        internal static bool Started = false;
        // Flag 0: every show finds an ad; flag 1 (disable automatic fetching): only fetched tags are served.
        internal static bool AutomaticFetching = true;

        /// <summary>
        /// Only a flags value of exactly 1 disables automatic fetching here; the SDK reads its
        /// flags as a bit mask, so a combination such as 3 would disable it there but not here.
        /// </summary>
        public static void Start(string publisherId, int flags)
        {
            Started = true;
            AutomaticFetching = flags != 1;
            Debug.Log("Heyzap: started for publisher " + publisherId + " with flags " + flags + " (ads are simulated)");
        }

        public static void ShowMediationTestSuite()
        {
            Debug.Log("Heyzap: would show the mediation test suite");
        }
    }

    public class HZShowOptions
    {
        public string Tag;
    }

    public class HZIncentivizedShowOptions : HZShowOptions
    {
    }

    public class HZBannerShowOptions
    {
        public string Position;
        public string Tag;
    }

    // What the ad kinds share: a listener, fetched tags and the show sequence. One instance per kind.
    internal class HZAdKind
    {
        public AdDisplayListener Listener;
        private readonly string name;
        private readonly bool incentivized;
        private readonly List<string> fetchedTags = new List<string>();

        public HZAdKind(string name, bool incentivized)
        {
            this.name = name;
            this.incentivized = incentivized;
        }

        public void Fetch(string tag)
        {
            if (!fetchedTags.Contains(tag))
            {
                fetchedTags.Add(tag);
            }
            Debug.Log("Heyzap: fetched " + name + " ad, tag " + tag);
            Report("available", tag);
        }

        public bool IsAvailable(string tag)
        {
            return HeyzapAds.Started && (HeyzapAds.AutomaticFetching || fetchedTags.Contains(tag));
        }

        /// <summary>
        /// Once an ad is available, a show here always succeeds. The listener gets show, then
        /// incentivized_result_complete for incentivized ads, then hide, all before the call
        /// returns. The SDK reports these only as the ad is seen and closed, and can also report an
        /// incomplete incentivized result.
        /// </summary>
        public void Show(HZShowOptions options)
        {
            if (!IsAvailable(options.Tag))
            {
                Report("failed", options.Tag);
                return;
            }
            fetchedTags.Remove(options.Tag);
            Debug.Log("Heyzap: showing " + name + " ad, tag " + options.Tag);
            Report("show", options.Tag);
            if (incentivized)
            {
                Report("incentivized_result_complete", options.Tag);
            }
            Report("hide", options.Tag);
        }

        public void Report(string state, string tag)
        {
            if (Listener != null)
            {
                Listener(state, tag);
            }
        }
    }

    public static class HZInterstitialAd
    {
        private static HZAdKind kind = new HZAdKind("interstitial", false);

        public static void SetDisplayListener(AdDisplayListener listener)
        {
            kind.Listener = listener;
        }

        public static void ShowWithOptions(HZShowOptions options)
        {
            kind.Show(options);
        }

        public static void Fetch(string tag)
        {
            kind.Fetch(tag);
        }
    }

    public static class HZVideoAd
    {
        private static HZAdKind kind = new HZAdKind("video", false);

        public static void SetDisplayListener(AdDisplayListener listener)
        {
            kind.Listener = listener;
        }

        public static void ShowWithOptions(HZShowOptions options)
        {
            kind.Show(options);
        }

        public static void Fetch(string tag)
        {
            kind.Fetch(tag);
        }
    }

    public static class HZIncentivizedAd
    {
        private static HZAdKind kind = new HZAdKind("incentivized", true);

        public static void SetDisplayListener(AdDisplayListener listener)
        {
            kind.Listener = listener;
        }

        public static void ShowWithOptions(HZIncentivizedShowOptions options)
        {
            kind.Show(options);
        }

        public static void Fetch(string tag)
        {
            kind.Fetch(tag);
        }

        public static bool IsAvailable(string tag)
        {
            return kind.IsAvailable(tag);
        }
    }

    public static class HZBannerAd
    {
        private static HZAdKind kind = new HZAdKind("banner", false);
        // The options of the banner on screen; null while none is shown.
        private static HZBannerShowOptions shown = null;

        public static void SetDisplayListener(AdDisplayListener listener)
        {
            kind.Listener = listener;
        }

        public static void ShowWithOptions(HZBannerShowOptions options)
        {
            if (!HeyzapAds.Started)
            {
                kind.Report("failed", options.Tag);
                return;
            }
            shown = options;
            Debug.Log("Heyzap: showing banner at " + options.Position + ", tag " + options.Tag);
            kind.Report("show", options.Tag);
        }

        public static void Hide()
        {
            string tag = shown == null ? null : shown.Tag;
            shown = null;
            kind.Report("hide", tag);
        }

        /// <summary>
        /// The sizes are fixed here, whereas the SDK reports the banner's actual frame on the
        /// device screen.
        /// </summary>
        public static bool GetCurrentBannerDimensions(out Rect rect)
        {
            if (shown == null)
            {
                rect = new Rect();
                return false;
            }
            // 320x50 at the top, or at the bottom of a 480 high screen.
            rect = new Rect(0f, shown.Position == "top" ? 0f : 430f, 320f, 50f);
            return true;
        }
    }
}
