/*
 * Drives the game's analytics calls and reads back the hits recorded by the GoogleAnalyticsV3
 * component, checking category, action and label strings, custom dimensions and the _ftue suffix
 * while the install is recent. Most tests first Launch the game, which on a fresh install sends an
 * install hit ahead of everything else. The last test builds a tracker on its own and checks that
 * hits sent before a session starts are held and then sent once, each carrying the user ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using AlleTro;
using Game.Documents;
using Game.Managers;

public class AnalyticsTests : World
{
    /// <summary>
    /// Puts category, action and label in one array so a whole hit is checked with one
    /// Assert.Equal.
    /// </summary>
    private static string[] Fields(EventHitBuilder hit)
    {
        return new[] { hit.EventCategory, hit.EventAction, hit.EventLabel };
    }

    [Fact]
    public void EventsCarTheirLabelsAndTheCustomDimensions()
    {
        Launch();
        // Set before the sends, so engine level 2 shows up as E2 in both labels below.
        UserManager.Instance.UserSelectedCarInstance.UpgradesLevels["ENGINE"] = 2;

        AnalyticsManager.Instance.SendEventCarSelected();
        AnalyticsManager.Instance.SendEventUpgrades("TRANSMISSION", 3, 400);
        AnalyticsManager.Instance.SendScreen("Garage");

        // events[0] is the install hit, so the car and upgrade hits are at 1 and 2; the screen
        // view is recorded as an AppViewHitBuilder, not an event.
        List<EventHitBuilder> events = Events();
        Assert.Equal(new[] { "Car_1_ftue", "B0_E2_T0_t0", "W0_N0" }, Fields(events[1]));
        Assert.Equal(new[] { "Upgrade_t3_ftue", "B0_E2_T0_t0_W0_N0", "400" }, Fields(events[2]));
        // Custom dimension slot 1 carries the user ID; slot 2 is not checked.
        Assert.Equal(new[] { Bridge.UserId, "0", "5", "1", "T1_0_0", "0" }, new[] { 1, 3, 4, 5, 6, 7 }.Select(slot => events[2].CustomDimensions[slot]));
        AppViewHitBuilder screen = (AppViewHitBuilder)AnalyticsManager.Instance.GetComponent<GoogleAnalyticsV3>().Hits.Last();
        Assert.Equal("Garage_ftue", screen.ScreenName);
    }

    [Fact]
    public void TheFtueSuffixEndsAfterTheFirstTenMinutes()
    {
        // 601 seconds is just past the ten-minute (600-second) window, so the category has no
        // _ftue suffix; with an install date already stored, Launch sends no install hit, leaving
        // the load-screen hit alone.
        PlayerPrefs.SetString("dateInstallEvent", DateTime.Now.AddSeconds(-601).ToString());
        Launch();

        AnalyticsManager.Instance.SendEventLoadScreen();

        Assert.Equal("LoadScreen", Events().Single().EventCategory);
    }

    [Fact]
    public void FinishRaceLabelsFollowTheTournament()
    {
        Launch();
        TournamentRace race = new TournamentRace { IsTournament = true, Race = Tournament.All[0].Races[2] };
        // These values are formatted into the action: 2.5 gives 2.50, DriftPercent 50 gives
        // 50.00%, tokens 1 of 2 give 1/2, then MaxCombo 3 and 0.25 s of uber nitro;
        // FramesPerSecond 30 ends the label as FR30.00.
        RaceResult result = new RaceResult { Won = true, Fails = 1, FramesPerSecond = 30f, OpponentDistance = 2.5f, DriftPercent = 50f, NitroTokensSuccess = 1, NitroTokensTotal = 2, MaxCombo = 3, SecondsInUberNitro = 0.25f };
        // Three completed races in tournament 0 are recorded before the sends, and the tournament
        // parts of the categories reflect them.
        for (int i = 0; i < 3; i++)
        {
            UserManager.Instance.CompleteTournamentRace(0);
        }

        AnalyticsManager.Instance.SendEventFinishRace(race, result);
        result.Won = false;
        AnalyticsManager.Instance.SendEventFinishRace(race, result);
        // Outside a tournament the category carries RR where the tournament part was.
        race.IsTournament = false;
        AnalyticsManager.Instance.SendEventFinishRace(race, result);

        List<EventHitBuilder> events = Events();
        Assert.Equal(new[] { "Win_T1_3_3_ftue", "2.50_50.00%_1/2_3_0.25", "1_1_FR30.00" }, Fields(events[1]));
        Assert.Equal("T2_0_1", events[1].CustomDimensions[6]);
        Assert.Equal("Lose_T2_3_1_ftue", events[2].EventCategory);
        Assert.Equal("Lose_RR_3_ftue", events[3].EventCategory);
    }

    [Fact]
    public void BalanceLabelsAreSigned()
    {
        Launch();

        AnalyticsManager.Instance.SendEventCoinsBalance("WinRace", 0);
        AnalyticsManager.Instance.SendEventFuelBalance("EndResultRetryRace", -1);

        // Skip(1) drops the install hit; zero is labelled +0, not 0.
        Assert.Equal(new[] { "+0", "-1" }, Events().Skip(1).Select(hit => hit.EventLabel));
    }

    [Fact]
    public void HitsWaitForTheSessionThenGoOutOnceWithTheUserId()
    {
        // There is no Launch here: the tracker is built alone, and hits sent before a session
        // starts with it are held.
        GoogleAnalyticsV3 analytics = new GameObject("Analytics").AddComponent<GoogleAnalyticsV3>();
        Bridge.logScreenGoogleAnalytics("Menu");
        Bridge.logEventGoogleAnalytics("Category", "Action", "Label");
        Bridge.logRealMoneyPurchase("pack", 1, "store", 0.99, "EUR");

        // A null tracker starts no session, so this hit is held too.
        Bridge.StartSessionGoogleAnalytics(null);
        Bridge.logEventGoogleAnalytics("Held", "Action");
        Bridge.StartSessionGoogleAnalytics(analytics);
        // Starting the session sends nothing by itself; the held hits, with the purchase counted
        // as a transaction and an item, go out with the next send, ahead of it, for seven in all.
        Assert.Empty(analytics.Hits);
        Bridge.logEventGoogleAnalytics("Next", "Action");
        Bridge.logEventGoogleAnalytics("Last", "Action", "Label", 3);

        Assert.Equal(new[] { "EventHitBuilder", "EventHitBuilder", "TransactionHitBuilder", "ItemHitBuilder", "AppViewHitBuilder", "EventHitBuilder", "EventHitBuilder" }, analytics.Hits.Select(hit => hit.GetType().Name));
        string userId = Bridge.UserId;
        Assert.StartsWith(userId + "_", ((TransactionHitBuilder)analytics.Hits[2]).TransactionID);
        Assert.Equal(((TransactionHitBuilder)analytics.Hits[2]).TransactionID, ((ItemHitBuilder)analytics.Hits[3]).TransactionID);
        // Every hit type, transaction and item included, carries the user ID in custom dimension
        // 1.
        Assert.All(analytics.Hits, hit => Assert.Equal(userId, ((dynamic)hit).CustomDimensions[1]));
        Assert.Equal(3, ((EventHitBuilder)analytics.Hits.Last()).EventValue);

        // The user ID survives a quit.
        Quit();
        Assert.Equal(userId, Bridge.UserId);
    }
}
