/*
 * Calls Bridge the way the game's callers do: callback delegates are assigned and events
 * subscribed with addEventListener before the calls that raise them, then results are read from
 * those delegates or from Output. It covers Play Games sign-in and scores, billing where no
 * purchase is ever paid, the mapping of billing response codes to strings, local notifications,
 * device requests and the states of Heyzap ads.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using AlleTro;

/// <summary>
/// Bridge's calls to the Android plugins and the ads SDK, as the game's callers make them.
/// </summary>
public class BridgeTests : World
{
    [Fact]
    public void GooglePlaySignsInAndReturnsTheReportedScore()
    {
        bool signedIn = false;
        int loadedScore = -1;
        Bridge.OnGameCenterAuth = success => signedIn = success;
        // -1 would mean the callback never came and -2 a failed load, so 1234 shows the reported
        // score was read back.
        Bridge.OnScoreLoaded = (success, score) => loadedScore = success ? score : -2;
        Bridge.addEventListener(Bridge.GameCenterPlayerAuthenticated);
        Bridge.addEventListener(Bridge.GameCenterLeaderboardScoreLoaded);

        Bridge.initGameCenterManager();
        Bridge.reportScore(1234, "board-best-time");
        Bridge.loadCurrentPlayerScore("board-best-time");
        Bridge.showLeaderboard("board-best-time");
        Bridge.UnlockAchievement("achievement-first-win");

        Assert.True(signedIn && Bridge.IsPlayerConnected);
        Assert.Equal(1234, loadedScore);
        // Leaderboard and achievement calls are seen only through the console output.
        Assert.Contains("board-best-time", Output.ToString());
        Assert.Contains("achievement-first-win", Output.ToString());
    }

    [Fact]
    public void PurchasesAreNeverPaidAndConsumingNeedsOwnership()
    {
        List<TransactionResult> purchases = new List<TransactionResult>();
        List<string> consumed = new List<string>();
        bool connected = false;
        Bridge.OnGenericTransactionComplete = purchases.Add;
        Bridge.OnProductConsumed = (success, sku, result) => consumed.Add(success + " " + sku + " " + result);
        Bridge.OnBillingConnected = success => connected = success;
        Bridge.addEventListener(Bridge.BillingSetupFinished);
        Bridge.addEventListener(Bridge.ProductPurchased);
        Bridge.addEventListener(Bridge.ProductConsumed);

        Bridge.addProduct("coins_pack");
        Bridge.loadStore();
        // The purchase fails with billing unavailable, as checked below, even though the store
        // loaded.
        Bridge.buyProduct("coins_pack");
        // Consuming before the item is owned fails with ItemNotOwned.
        Bridge.Consume("coins_pack");
        // Ownership is granted directly in the inventory, so ConsumeAllItems then succeeds with an
        // empty result string, which gives the trailing space in the expected entry.
        AndroidInAppPurchaseManager.Instance.Inventory.AddPurchase("coins_pack");
        Bridge.ConsumeAllItems();

        Assert.True(connected && Bridge.IsStoreLoaded);
        Assert.False(purchases[0].Success);
        Assert.Equal("coins_pack", purchases[0].Sku);
        Assert.Equal(Bridge.BillingResponseResultBillingUnavailable, purchases[0].Result);
        Assert.Equal(new[] { "False coins_pack " + Bridge.BillingResponseResultItemNotOwned, "True coins_pack " }, consumed);
        // After consuming, the product is neither purchased nor found.
        Assert.False(Bridge.IsProductPurchased("coins_pack"));
        Assert.Null(Bridge.GetProductById("coins_pack"));
    }

    [Fact]
    public void BillingResponsesMapToTheirStrings()
    {
        // Response 0 maps to an empty string; every other code, the negative helper one included,
        // maps to its own constant.
        Dictionary<int, string> expected = new Dictionary<int, string>
        {
            { 0, "" }, { 1, Bridge.BillingResponseResultUserCanceled }, { -1005, Bridge.BillingHelperUserCancelled },
            { 3, Bridge.BillingResponseResultBillingUnavailable }, { 4, Bridge.BillingResponseResultItemUnavailable },
            { 5, Bridge.BillingResponseResultDeveloperError }, { 6, Bridge.BillingResponseResultError },
            { 7, Bridge.BillingResponseResultItemAlreadyOwned }, { 8, Bridge.BillingResponseResultItemNotOwned }
        };
        List<string> purchased = new List<string>();
        List<string> generic = new List<string>();
        List<string> consumed = new List<string>();
        Bridge.OnTransactionComplete = (empty, sku, result, success) => purchased.Add(result);
        Bridge.OnGenericTransactionComplete = transaction => generic.Add(transaction.Result);
        Bridge.OnProductConsumed = (success, sku, result) => consumed.Add(result);

        // Each result goes through all three delegates, so one table checks that they map codes
        // alike; Keys and Values of an unchanged Dictionary enumerate in matching order.
        foreach (int response in expected.Keys)
        {
            BillingResult billingResult = new BillingResult(response, new GooglePurchaseTemplate("sku"));
            Bridge.OnTransactionCompleteDelegate(billingResult);
            Bridge.OnGenericTransactionCompleteDelegate(billingResult);
            Bridge.OnProductConsumedDelegate(billingResult);
        }

        Assert.Equal(expected.Values, purchased);
        Assert.Equal(expected.Values, generic);
        Assert.Equal(expected.Values, consumed);
    }

    [Fact]
    public void NotificationsGetIdsAndAreAllCancelled()
    {
        int first = Bridge.ScheduleNotification(60, "Your fuel is full", true, 1);
        int second = Bridge.ScheduleNotification(3600, "Come back and race", true, 1);
        Bridge.CancelAllLocalNotifications();

        // The two IDs must be positive and distinct, and the cancel reports a count of 2.
        Assert.True(first > 0 && second > 0 && first != second);
        Assert.Contains("2 notification(s) cancelled", Output.ToString());
    }

    [Fact]
    public void DeviceRequestsReachTheDevice()
    {
        List<string> packages = new List<string>();
        Bridge.OnPackageInstalled = (package, installed) => packages.Add(package + " " + installed);
        Bridge.addEventListener(Bridge.PackageInstalled);

        Bridge.CheckIsPackageInstalled("com.android.vending");
        Bridge.CheckIsPackageInstalled("com.example.missing");
        Bridge.showMessage("Title", "A message");
        Bridge.openUrl("https://example.com/page");
        Bridge.sendMail("Subject line", "player@example.com");
        Bridge.startShareIntent("Caption", "Shared text");
        Bridge.EnableImmersiveMode();

        // The device reports the Play Store package as installed and the other as missing.
        Assert.Equal(new[] { "com.android.vending True", "com.example.missing False" }, packages);
        // The substring mmersive matches the immersive-mode message whether or not its first
        // letter is a capital.
        foreach (string shown in new[] { "A message", "https://example.com/page", "player@example.com", "Shared text", "mmersive" })
        {
            Assert.Contains(shown, Output.ToString());
        }
    }

    [Fact]
    public void HeyzapAdsReportTheirStatesThroughBridge()
    {
        List<string> states = new List<string>();
        Bridge.IncentivizedAdDisplayListenerDelegate += (state, tag) => states.Add(state + " " + tag);
        Bridge.BannerAdDisplayListenerDelegate += (state, tag) => states.Add(state + " " + tag);
        // Automatic fetching is off, so no incentivized ad is available until one is fetched, and
        // fetching reports available.
        Bridge.startHeyzapAds("publisher", Bridge.FlagDisableAutomaticFetching);
        Bridge.setDisplayListenerHeyzapAds(Bridge.IncentivizedAdDisplayListenerHeyzap);
        Bridge.setDisplayListenerHeyzapAds(Bridge.BannerAdDisplayListenerHeyzap);

        bool availableBeforeFetch = Bridge.isAvailableHZIncentivizedAd("fuel");
        Bridge.fetchHZIncentivizedAd("fuel");
        bool availableAfterFetch = Bridge.isAvailableHZIncentivizedAd("fuel");
        // The first show plays the fetched ad (show, complete, hide); the second has nothing
        // fetched and reports failed.
        Bridge.showHZIncentivizedAd("fuel");
        Bridge.showHZIncentivizedAd("fuel");
        Rect banner;
        Bridge.showHZBannerAd(Bridge.BannerPosition.BOT, "menu");
        // While the banner shows, its dimensions are reported with a positive height; after
        // hiding, none are.
        bool bannerShown = Bridge.hzGetCurrentBannerDimensions(out banner);
        Bridge.hideHZBannerAd();

        Assert.False(availableBeforeFetch);
        Assert.True(availableAfterFetch);
        Assert.Equal(new[] { "available fuel", "show fuel", "incentivized_result_complete fuel", "hide fuel", "failed fuel", "show menu", "hide menu" }, states);
        Assert.True(bannerShown && banner.height > 0f);
        Assert.False(Bridge.hzGetCurrentBannerDimensions(out banner));
    }
}
