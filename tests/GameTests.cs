/*
 * Plays the game end to end from Launch: time is advanced with Run, views are clicked, and the
 * tests check which screens are visible, the player's fuel and coins, ad states, the pausing of
 * time and sound during ads, and analytics hits. Rewarded videos complete unless Heyzap is
 * restarted in the test. The results-screen tests make sure a race is paid only once and that only
 * one exit is taken, however quickly the buttons are tapped.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Game;
using Game.Managers;
using Game.UI;
using TaldeNor;
using TaldeNor.Audio;
using TaldeNor.UI;

/// <summary>
/// What the game does from its start: launch, ads, the results screen.
/// </summary>
public class GameTests : World
{
    [Fact]
    public void TheGameStarts()
    {
        // Hooked before Launch so the ad states of startup are caught.
        List<string> states = AdStates();
        Launch();

        Assert.True(Visible<MenuMainScreenController>());
        Assert.True(AlleTro.Bridge.isAvailableHZIncentivizedAd("fuel"));
        Assert.Equal(new[] { "available start", "available application-did-become-active" }, states);
        // The install hit is sent on the first launch only; after a quit, the second launch sends
        // none.
        Assert.Equal("Install_ftue", Events().Single().EventCategory);

        Quit();
        Launch();
        Assert.Empty(Events());
    }

    [Fact]
    public void AnAdShowsWhenTheAppBecomesActiveOnlyFiveSecondsAfterAnAdClosed()
    {
        List<string> states = AdStates();
        Launch();
        // The scene is loaded again: its objects go, the statics stay.
        Host.Quit();
        Launch();
        Host.SendApplicationFocus(false);
        Host.SendApplicationFocus(true);
        Run(2f);
        // The interstitial closes within this call, and the five-second wait counts from here.
        MyAdsManager.Instance.ShowAds(eMyAdsTypes.InterstitialAds, "");
        Run(3f);
        // Three seconds after the close is too early, so no ad comes even 2.5 seconds later.
        Host.SendApplicationFocus(true);
        Run(2.5f);
        Assert.DoesNotContain("show application-did-become-active", states);

        // This focus comes 5.5 seconds after the close; the ad follows between 0.9 and 1.1 seconds
        // after it.
        Host.SendApplicationFocus(true);
        Run(0.9f);
        Assert.DoesNotContain("show application-did-become-active", states);
        Run(0.2f);
        Assert.Contains("show application-did-become-active", states);
        Assert.Single(Events(), e => e.EventAction == "Show Static");
    }

    [Fact]
    public void AnAdPausesTheGameAndSoundWhileItShows()
    {
        Launch();
        List<string> seen = new List<string>();
        // The time scale and music volume are read at each ad state.
        AlleTro.Bridge.InterstitialAdDisplayListenerDelegate += (state, tag) => seen.Add(state + " " + tag + " " + Time.timeScale + " " + AudioManager.Instance.VolumeMusic);

        AlleTro.Bridge.showHZInterstitialAd("endrace");

        // Both are 0 while the ad shows and back to 1 once it is done.
        Assert.Equal(new[] { "show endrace 0 0", "available endrace 1 1", "hide endrace 1 1" }, seen);
        EventHitBuilder shown = Events().Last();
        Assert.Equal(new[] { "Ads_ftue", "Show Static", "endrace" }, new[] { shown.EventCategory, shown.EventAction, shown.EventLabel });
    }

    [Fact]
    public void AFailedRewardedVideoSaysSoAndGivesNothing()
    {
        Launch();
        // After this restart of the ads, the fuel video is not available.
        Heyzap.HeyzapAds.Start("publisher", 1);

        MenuHUDScreenController.ScreenController.BuyFuel();

        Assert.Contains("Video not available", Output.ToString());
        // Fuel stays at its starting 5, and sound and time scale are restored.
        Assert.Equal(5, UserManager.Instance.UserFuel);
        Assert.Equal(1f, AudioManager.Instance.VolumeSoundFX);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheFuelVideoMutesSoundAndGivesFuel()
    {
        Launch();
        List<float> volumes = new List<float>();
        AlleTro.Bridge.IncentivizedAdDisplayListenerDelegate += (state, tag) => volumes.Add(AudioManager.Instance.VolumeSoundFX);

        MenuHUDScreenController.ScreenController.BuyFuel();

        // Sound effects are muted by the video's first state; the video adds one fuel, 5 to 6.
        Assert.Equal(0f, volumes.First());
        Assert.Equal(6, UserManager.Instance.UserFuel);
        Assert.Equal(1f, AudioManager.Instance.VolumeSoundFX);
        EventHitBuilder rewarded = Events().Single(hit => hit.EventAction == "Show Rewarded");
        Assert.Equal("fuel", rewarded.EventLabel);
    }

    [Fact]
    public void IdleMenusAndTheResultsScreenCountForAds()
    {
        Launch();
        // The idle ad line appears between 28.5 and 29.5 seconds of idle menu time.
        Run(28.5f);
        Assert.DoesNotContain("#AD2", Output.ToString());
        Run(1f);
        Assert.Contains("#AD2", Output.ToString());

        // Finishing a race writes the results screen's own ad line.
        FinishRace(true);
        Assert.Contains("#AD\n", Output.ToString());
    }

    [Fact]
    public void TheRaceHudResetsTheIdleTime()
    {
        Launch();
        Run(20f);
        // Showing the race HUD resets the idle time, so 25 more seconds, 45 in all, still bring no
        // idle ad.
        Show<GameHUDScreenController>(ScreenLayer.Option);
        Show<MenuSelectGameModeScreenController>(ScreenLayer.Main);
        Run(25f);
        Assert.DoesNotContain("#AD2", Output.ToString());
    }

    [Fact]
    public void AWonTournamentRaceIsPaidOnceOnArrival()
    {
        Launch();
        int interstitials = 0;
        AdmobPremiumManager.OnAdmobAdWasClosed += () => interstitials++;

        // Winning the first race of tournament 0 pays 250 coins, counts one race, marks race 1
        // completed and closes one interstitial.
        GameEndResultScreenView view = FinishRace(true);

        Assert.Equal(250, UserManager.Instance.UserCoins);
        Assert.Equal(1, UserManager.Instance.RaceCounter);
        Assert.Equal(1, UserManager.Instance.GetTournamentHighestCompletedRace(0));
        Assert.Equal("Win_T1_1_1_ftue", Events().Last().EventCategory);
        Assert.Equal(1, interstitials);
        // The results' tweens are still running; the skip panel ends them without leaving the
        // screen.
        Assert.True(TweenManager.Instance.HasTweensActive);

        Click(view.PanelSkip);
        Assert.False(TweenManager.Instance.HasTweensActive);
        Assert.True(Visible<GameEndResultScreenController>());
    }

    [Fact]
    public void OkGoesBackToTheMainMenu()
    {
        Launch();
        Text coins = MenuHUDScreenController.ScreenController.GetComponent<Text>();
        GameEndResultScreenView view = FinishRace(true);
        Run(0.5f);
        // The coin counter still shows 0 while the results are up; it reads 250 only once the main
        // menu is back, half a second after OK.
        Assert.Equal("0", coins.text);
        Click(view.ButtonOK);
        Assert.False(Visible<MenuMainScreenController>());
        Run(0.5f);

        Assert.True(Visible<MenuMainScreenController>());
        Assert.Equal("250", coins.text);
        Assert.False(Visible<GameEndResultScreenController>());
    }

    [Fact]
    public void RetryWithFuelSpendsItAndShowsTheRace()
    {
        Launch();
        // The retry spends one fuel, 5 to 4.
        Click(FinishRace(false).ButtonRetryFuel);
        Run(0.5f);

        Assert.Equal(4, UserManager.Instance.UserFuel);
        Assert.True(Visible<GameCircuitScreenController>());
        Assert.True(Visible<GameHUDScreenController>());
        Assert.False(Visible<GameEndResultScreenController>());
    }

    [Fact]
    public void RetryWithoutFuelSpendsNothingAndOffersTheFuelVideo()
    {
        Launch();
        // Fuel goes from 5 to 0, and a further spend of 1 is refused.
        UserManager.Instance.TryModifyFuel(-5);
        Assert.False(UserManager.Instance.TryModifyFuel(-1));

        Click(FinishRace(false).ButtonRetryFuel);
        Run(0.5f);

        // The retry spends nothing; the fuel video offered instead completes and gives one fuel, 0
        // to 1, while the results stay.
        Assert.Equal(1, UserManager.Instance.UserFuel);
        Assert.True(Visible<GameEndResultScreenController>());
    }

    [Fact]
    public void OnlyOneExitIsTakenFromTheResults()
    {
        Launch();
        GameEndResultScreenView view = FinishRace(false);
        // OK is taken first, so the later retry click spends no fuel.
        Click(view.ButtonOK);
        Click(view.ButtonRetryFuel);
        Run(0.5f);

        Assert.Equal(5, UserManager.Instance.UserFuel);
        Assert.True(Visible<MenuMainScreenController>());
    }

    [Fact]
    public void RetryWithACompletedVideoShowsTheRace()
    {
        Launch();
        Click(FinishRace(false).ButtonRetryVideo);
        Run(0.5f);

        Assert.True(Visible<GameCircuitScreenController>());
        // The completed video pays for the retry, so fuel stays at 5.
        Assert.Equal(5, UserManager.Instance.UserFuel);
    }

    [Fact]
    public void RetryWithAnUnfinishedVideoStaysOnTheResults()
    {
        Launch();
        // After this restart the video does not finish, so the retry does not happen.
        Heyzap.HeyzapAds.Start("publisher", 1);
        Click(FinishRace(false).ButtonRetryVideo);
        Run(0.5f);

        Assert.True(Visible<GameEndResultScreenController>());
        Assert.False(Visible<GameCircuitScreenController>());
    }

    [Fact]
    public void BackFromUpgradesNothingIsPaidAgain()
    {
        Launch();
        GameEndResultScreenView view = FinishRace(true);
        Click(view.ButtonUpgrade);
        Run(1f);
        Assert.True(Visible<MenuCarUpgradeScreenController>());

        ScreenManager.Instance.CloseScreen(MenuCarUpgradeScreenController.ScreenController);
        Run(1f);

        Assert.False(Visible<MenuCarUpgradeScreenController>());
        // Returning from upgrades pays nothing again: coins and race count keep their values.
        Assert.Equal(250, UserManager.Instance.UserCoins);
        Assert.Equal(1, UserManager.Instance.RaceCounter);
        Click(view.ButtonOK);
        Run(0.5f);
        Assert.True(Visible<MenuMainScreenController>());
    }

    [Fact]
    public void QuickTapsOnTheResultsLeaveOneScreenOnTop()
    {
        Launch();
        GameEndResultScreenView view = FinishRace(true);
        // Two taps 0.1 s apart open the upgrades once, so one close is enough.
        Click(view.ButtonUpgrade);
        Run(0.1f);
        Click(view.ButtonUpgrade);
        Run(1f);
        ScreenManager.Instance.CloseScreen(MenuCarUpgradeScreenController.ScreenController);
        Run(1f);
        Assert.False(Visible<MenuCarUpgradeScreenController>());
        Click(view.ButtonOK);
        Run(0.5f);
        Assert.True(Visible<MenuMainScreenController>());

        view = FinishRace(true);
        // With Upgrade and then OK within 0.1 s, the main menu ends on top and neither of the
        // other screens is visible.
        Click(view.ButtonUpgrade);
        Run(0.1f);
        Click(view.ButtonOK);
        Run(1f);

        Assert.True(Visible<MenuMainScreenController>());
        Assert.False(Visible<MenuCarUpgradeScreenController>());
        Assert.False(Visible<GameEndResultScreenController>());
    }
}
