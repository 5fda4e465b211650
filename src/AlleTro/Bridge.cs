/*
 * Bridges game code to Android store billing, Google Play games services, local notifications,
 * Google Analytics and Heyzap ads through static methods and static callbacks. Callers subscribe
 * to the public Action fields or events, then call addEventListener with one of the string ids so
 * the matching handler is attached to the native plugin. Plugin results reach handlers such as
 * OnTransactionCompleteDelegate, which turn numeric billing response codes into the string
 * constants before invoking the caller's callback. Analytics hits are built with a millisecond
 * timestamp and queued until a user id and analytics component exist, then flushed in order before
 * the next live hit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace AlleTro
{
	public class Bridge 
	{
		/// <summary>
		/// Chosen per call in showHZBannerAd, where TOP becomes the "top" option string and BOT
		/// becomes "bottom".
		/// </summary>
		public enum BannerPosition { TOP = 0, BOT = 1 };

		/// <summary>
		/// Each event starts with an empty handler, so Bridge can raise it even when no caller has
		/// subscribed.
		/// </summary>
		public static event System.Action<string, string> InterstitialAdDisplayListenerDelegate = (a, b) => {};
		public static event System.Action<string, string> VideoAdDisplayListenerDelegate = (a, b) => {};
		public static event System.Action<string, string> IncentivizedAdDisplayListenerDelegate = (a, b) => {};
		public static event System.Action<string, string> BannerAdDisplayListenerDelegate = (a, b) => {};

		/// <summary>
		/// String ids passed to addEventListener and removeEventListener; a value with no matching
		/// case is silently ignored by both.
		/// </summary>
		public  const string ApplicationDidBecomeActive				= "APPLICATION_DID_BECOME_ACTIVE";
		public  const string ApplicationDidEnterBackground			= "APPLICATION_DID_ENTER_BACKGROUND";
		public  const string ApplicationWillResignActive			= "APPLICATION_WILL_RESIGN_ACTIVE";
		public  const string PlayerDisconnected						= "PLAYER_DISCONNECTED";	

		public  const string PackageInstalled						= "PACKAGE_INSTALLED";


		public  const string GameCenterPlayerAuthenticated			= "GAME_CENTER_PLAYER_AUTHENTICATED";
		public  const string GameCenterLeaderboardScoreLoaded		= "GAME_CENTER_LEADERBOARD_SCORE_LOADED";
		public  const string AchievementsLoaded						= "GAME_CENTER_ACHIEVEMENTS_LOADED";
		public 	const string LocalNotificationReceived				= "LOCAL_NOTIFICATION_RECEIVED";
		public 	const string DeviceTokenRecieved					= "DEVICE_TOKEN_RECEIVED";
		public  const string RemoteNotificationReceived 			= "REMOTE_NOTIFICATION_RECEIVED";

		/// <summary>
		/// Store transaction states and error names offered to callers; no method here produces
		/// them.
		/// </summary>
		public const string Purchased 								= "Purchased";
		public const string Deferred 								= "Deferred";
		public const string Failed 									= "Failed";
		public const string Restored 								= "Restored";
		public const string SKErrorUnknown 							= "SKErrorUnknown";
		public const string SKErrorClientInvalid 					= "SKErrorClientInvalid";
		public const string SKErrorPaymentInvalid 					= "SKErrorPaymentInvalid";
		public const string SKErrorStoreProductNotAvailable 		= "SKErrorStoreProductNotAvailable";
		public const string SKErrorPaymentNotAllowed 				= "SKErrorPaymentNotAllowed";
		public const string SKErrorPaymentCancelled 				= "SKErrorPaymentCancelled";

		//	The billing client is set up.
		public const string BillingSetupFinished 					= "ON_BILLING_SETUP_FINISHED";

		//	The product list is retrieved.
		public const string RetrieveProductFinished 				= "ON_RETRIEVE_PRODUC_FINISHED";

		//	The consume action is finished for a given product.
		public const string ProductConsumed 						= "ON_PRODUCT_CONSUMED";

		//	The purchase action is finished for a given product.
		public const string ProductPurchased 						= "ON_PRODUCT_PURCHASED";

		/// <summary>
		/// Outcome strings chosen from the numeric billing response in the transaction and consume
		/// handlers.
		/// </summary>
		public const string BillingResponseResultUserCanceled 		= "BILLING_RESPONSE_RESULT_USER_CANCELED";
		public const string BillingHelperUserCancelled 				= "BILLINGHELPERR_USER_CANCELLED";
		public const string BillingResponseResultBillingUnavailable = "BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE";
		public const string BillingResponseResultItemAlreadyOwned 	= "BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED";
		public const string BillingResponseResultItemUnavailable 	= "BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE";
		public const string BillingResponseResultDeveloperError 	= "BILLING_RESPONSE_RESULT_DEVELOPER_ERROR";
		public const string BillingResponseResultError 				= "BILLING_RESPONSE_RESULT_ERROR";
		public const string BillingResponseResultItemNotOwned 		= "BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED";

		/// <summary>
		/// Empty string, so it equals the string.Empty that those handlers report for response
		/// codes with no case.
		/// </summary>
		public const string NoError 								= "";
		/// <summary>
		/// Reported by the validation actions when a purchase or consume fails validation.
		/// </summary>
		public const string ValidationFailed						= "VALIDATION_FAILED";

		/// <summary>
		/// Flags accepted by startHeyzapAds; any other flag starts nothing.
		/// </summary>
		public const string FlagDisableAutomaticFetching			= "FLAG_DISABLE_AUTOMATIC_FETCHING";
		public const string FlagNoOptions							= "FLAG_NO_OPTIONS";

		/// <summary>
		/// Tags accepted by setDisplayListenerHeyzapAds to pick which ad type gets a display
		/// listener.
		/// </summary>
		public const string InterstitialAdDisplayListenerHeyzap		= "InterstitialAdDisplayListener";
		public const string VideoAdDisplayListenerHeyzap			= "VideoAdDisplayListener";
		public const string IncentivizedAdDisplayListenerHeyzap		= "IncentivizedAdDisplayListener";
		public const string BannerAdDisplayListenerHeyzap			= "BannerAdDisplayListener";

		/// <summary>
		/// Receives an empty first argument, the SKU, the outcome string and the success flag.
		/// </summary>
		public static Action<string, string, string, bool> OnTransactionComplete = (a, b, c, d)=> {};
		/// <summary>
		/// Has no default handler, so it starts null; addEventListener checks it before choosing
		/// the generic purchase path.
		/// </summary>
		public static Action<TransactionResult > OnGenericTransactionComplete;

		/// <summary>
		/// All callbacks below start as empty lambdas so the handlers can invoke them without a
		/// null check; assigning replaces the default, and += adds to it.
		/// </summary>
		public static Action<bool> OnStoreKitInitComplete 			= (a) => {};
		public static Action<bool> OnRestoreComplete 				= (a) => {};

		public static Action<bool> OnGameCenterAuth 				= (a) => {};
		public static Action<bool, int> OnScoreLoaded 				= (a, b) => {};

		public static Action OnApplicationDidBecomeActive  			= () => {};
		public  static Action OnApplicationDidEnterBackground 		= () => {};
		public static Action OnApplicationWillResignActive 			= () => {};
		public static Action OnPlayerDisconnected 					= () => {};

		public static Action<bool> OnBillingConnected 				= (a) => {};
		public static Action<bool> OnRetrieveProductFinished 		= (a) => {};
		public static Action<bool, string, string> OnProductConsumed = (a, b, c) => {};


		public static Action<string, bool> OnPackageInstalled 		= (a, b) => {};

		public static Action OnProductViewDismissed 				= () => {};

		public static Action<int> OnLocalNotificationReceived 		= (a) => {};
		public static Action<List<AchievementInfo>> OnAchievementsLoaded = (a) => {};

		public static Action<byte[], string> OnTokenReceived 		= (a, b) => {};

		public static void suscribeToListeners()
		{

		}

		/// <summary>
		/// Reads Application.platform on every access rather than caching it.
		/// </summary>
		public static bool isiOSOrAndroid {
			get {
				return (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android);
			}
		}
		/// <summary>
		/// Covers only the Windows and macOS editors.
		/// </summary>
		public static bool isEditor{
			get {
				return (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor);
			}
		}
		public static bool isiOSOrAndroidOrEditor {
			get {
				return (isiOSOrAndroid || isEditor);
			}
		}

		/// <summary>
		/// Attaches the Bridge handler that matches id to the plugin event that produces it; the
		/// caller's own callback must already be set, because the handler reads it when the plugin
		/// fires. Calling twice with the same id attaches the handler twice, so it runs twice per
		/// result.
		/// </summary>
		public static void addEventListener(string id)
		{
			switch(id)
			{
			case GameCenterPlayerAuthenticated:
				GooglePlayConnection.ActionConnectionResultReceived += OnGameCenterAuthDelegate;
				break;
			case GameCenterLeaderboardScoreLoaded:
				GooglePlayManager.ActionScoresListLoaded += OnScoreLoadedDelegate;
				break;
			case PlayerDisconnected:
				GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnectedDelegate;
				break;
			case BillingSetupFinished:
				AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnectedDelegate;
				break;
			case RetrieveProductFinished:
				AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetriveProductsFinishedDelegate;
				break;
			case ProductConsumed:
				AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumedDelegate;
				break;
			// The path is chosen once, at subscription time: if OnGenericTransactionComplete has
			// at least one subscriber now, purchases report a TransactionResult; otherwise they
			// report through the four-argument OnTransactionComplete. Assign the generic callback
			// before this call to get the generic path.
			case ProductPurchased:
				if(OnGenericTransactionComplete!=null && OnGenericTransactionComplete.GetInvocationList().Length > 0){
					AndroidInAppPurchaseManager.ActionProductPurchased += OnGenericTransactionCompleteDelegate;
					Debug.Log("OnTransaction Generic");
				} else {
					AndroidInAppPurchaseManager.ActionProductPurchased += OnTransactionCompleteDelegate;
					Debug.Log("OnTransaction Normal");
				}
				break;
			case PackageInstalled:
				AndroidNativeUtility.OnPackageCheckResult += checkPackageInstalled;
				break;
			// Subscribes first and then requests the launch notification id, so the loaded id
			// cannot arrive before the handler is attached.
			case LocalNotificationReceived:
				SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.OnNotificationIdLoaded += onLocalNotificationReceived;
				SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.LocadAppLaunchNotificationId();
				break;
			}
		}

		/// <summary>
		/// Detaches the Bridge handler named by eventID; caller callbacks stay assigned.
		/// </summary>
		public static void removeEventListener(string eventID)
		{
			switch(eventID)
			{
			case GameCenterPlayerAuthenticated:
				GooglePlayConnection.ActionConnectionResultReceived -= OnGameCenterAuthDelegate;
				break;
			case GameCenterLeaderboardScoreLoaded:
				GooglePlayManager.ActionScoresListLoaded -= OnScoreLoadedDelegate;
				break;
			case PlayerDisconnected:
				GooglePlayConnection.ActionPlayerDisconnected -= OnPlayerDisconnectedDelegate;
				break;
			case BillingSetupFinished:
				AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnectedDelegate;
				break;
			case RetrieveProductFinished:
				AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetriveProductsFinishedDelegate;
				break;
			case ProductConsumed:
				AndroidInAppPurchaseManager.ActionProductConsumed -= OnProductConsumedDelegate;
				break;
			case ProductPurchased:
				AndroidInAppPurchaseManager.ActionProductPurchased -= OnTransactionCompleteDelegate;
				break;
			case PackageInstalled:
				AndroidNativeUtility.OnPackageCheckResult -= checkPackageInstalled;
				break;
			case LocalNotificationReceived:
				SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.OnNotificationIdLoaded -= onLocalNotificationReceived;
				break;
			}
		}
		/// <summary>
		/// Starts the Play games connection; the result arrives through
		/// GooglePlayConnection.ActionConnectionResultReceived if GameCenterPlayerAuthenticated was
		/// added.
		/// </summary>
		public static void initGameCenterManager()
		{
			SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.Connect();
			Debug.Log("Bridge.InitGameCenter");
		}

		public static void LoadAchievements()
		{
		}

		/// <summary>
		/// Starts the billing connection; completion is reported through OnBillingConnected when
		/// BillingSetupFinished has been added.
		/// </summary>
		public static void loadStore()
		{
			AndroidInAppPurchaseManager.Instance.LoadStore();
		}

		/// <summary>
		/// Registers a product id with the purchase manager so it is included when product details
		/// are retrieved.
		/// </summary>
		public static void addProduct(string packId)
		{
			AndroidInAppPurchaseManager.Instance.AddProduct(packId);
		}

		public static void buyProduct(string productId)
		{
			AndroidInAppPurchaseManager.Instance.Purchase(productId);
		}

		public static void restorePurchases()
		{

		}

		/// <summary>
		/// Stores the key in the native settings object, where the purchase manager reads it.
		/// </summary>
		public static void setBase64(string base64)
		{
			AndroidNativeSettings.Instance.base64EncodedPublicKey = base64;
		}
		/// <summary>
		/// Returns the fallback text "BUY" when the inventory has no details for productId, such as
		/// before products are retrieved.
		/// </summary>
		[System.Obsolete("This method is obsolete, use GetProductById instead")]
		public static string getProductLocalizedPrice(string productId)
		{
			GoogleProductTemplate template = AndroidInAppPurchaseManager.Instance.Inventory.GetProductDetails(productId);
			if(template != null)
			{
				return template.LocalizedPrice;
			}

			return "BUY";
		}
		/// <summary>
		/// ProductTemplate.Cast converts the Android product details; null is returned when the
		/// conversion gives null.
		/// </summary>
		public static ProductTemplate GetProductById(string productId)
		{
			var details =  AndroidInAppPurchaseManager.Instance.Inventory.GetProductDetails(productId);
			var product = ProductTemplate.Cast(details);
			if(product != null)
			{
				return product;
			}
			return null;
		}

		public static void RetrieveProducDetails()
		{
			AndroidInAppPurchaseManager.Instance.RetrieveProducDetails();
		}
		/// <summary>
		/// Answers from the locally loaded inventory, so it reflects state only after the store has
		/// loaded.
		/// </summary>
		public static bool IsProductPurchased(string packId)
		{
			return AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased(packId);
		}

		public static void Consume(string packId)
		{
			AndroidInAppPurchaseManager.Instance.Consume(packId);
		}

		/// <summary>
		/// Starts one consume request per entry, in list order; each result comes back separately
		/// through OnProductConsumed.
		/// </summary>
		public static void Consume(List<string> items)
		{
			foreach (string item in items) {
				Consume (item);
			}
		}

		/// <summary>
		/// Walks every purchase currently in the client inventory and requests a consume for its
		/// SKU.
		/// </summary>
		public static void ConsumeAllItems()
		{
			foreach (var item in AndroidInAppPurchaseManager.Client.Inventory.Purchases) {
				Consume (item.SKU);
			}
		}

		public static void CheckIsPackageInstalled(string packageId)
		{
			SA.Common.Pattern.Singleton<AndroidNativeUtility>.Instance.CheckIsPackageInstalled(packageId);
		}

		public static void RequestNotificationPermissions()
		{

		}

		public static void CancelAllLocalNotifications()
		{
			SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.CancelAllLocalNotifications();
		}

		public static void ApplicationIconBadgeNumber(int badges)
		{
		}
		/// <summary>
		/// Uses the application's product name as the notification title.
		/// </summary>
		public static int ScheduleNotification(int time, string message, bool sound, int badges)
		{
			return ScheduleNotification(time, message, sound, badges, Application.productName);
		}
		/// <summary>
		/// Only name, message and time reach the notification manager, and its returned id is
		/// passed back to the caller.
		/// </summary>
		public static int ScheduleNotification(int time, string message, bool sound ,int badges ,string name)
		{
			return SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.ScheduleLocalNotification(name, message, time);
		}

		/// <summary>
		/// Triggers a load of the launch notification id, which arrives later through
		/// OnNotificationIdLoaded; the getter itself always returns -1.
		/// </summary>
		public static int LaunchingNotificationId
		{
			get
			{
				SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.LocadAppLaunchNotificationId();

				//return -1 on android until notification is received
				return -1;
			}
		}

		/// <summary>
		/// Forwards the id loaded by the notification manager to the caller's
		/// OnLocalNotificationReceived.
		/// </summary>
		static void onLocalNotificationReceived(int id)
		{
			OnLocalNotificationReceived(id);
		}

		public static void RegisterForRemoteNotifications()
		{
			
		}

		public static void showMessage(string title, string message)
		{
			AndroidMessage.Create(title, message);
		}

		/// <summary>
		/// Requests one all-time global player-centered score; the result reaches
		/// OnScoreLoadedDelegate when GameCenterLeaderboardScoreLoaded is added.
		/// </summary>
		public static void loadCurrentPlayerScore(string leaderboardId)
		{
			SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.LoadPlayerCenteredScores(leaderboardId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 1);
		}

		public static void reportScore(long score, string leaderboardId)
		{
			SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.SubmitScoreById(leaderboardId, score);
		}

		public static void showLeaderboard(string leaderboardId)
		{
			SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.ShowLeaderBoardById(leaderboardId);
		}

		public static void showLeaderboards()
		{
			SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.ShowLeaderBoardsUI();
		}

		public static void openUrl(string url)
		{
			Application.OpenURL(url);
		}

		/// <summary>
		/// Passes empty strings for the first two mail arguments and no attachment.
		/// </summary>
		public static void sendMail(string subject, string email)
		{
			AndroidSocialGate.SendMail(string.Empty, string.Empty, subject, email, null);
		}

		public static void startShareIntent(string caption, string message)
		{
			AndroidSocialGate.StartShareIntent(caption, message, string.Empty);
		}

		/// <summary>
		/// Opens id directly as a URL, so callers must pass a full store link.
		/// </summary>
		public static void viewStoreProduct(string id)
		{
			Application.OpenURL(id);
		}

		public static void showAppRating()
		{
			
		}

		public static void EnableImmersiveMode()
		{
			SA.Common.Pattern.Singleton<ImmersiveMode>.Instance.EnableImmersiveMode();
		}

		public static void ShowAchievements()
		{
			SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
		}

		public static void UnlockAchievement(string id)
		{
			SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievement(id);
		}

		public static void RegisterAchievement(string id)
		{
		

		}

		/// <summary>
		/// A null component logs an error and leaves the stored component unchanged, so analytics
		/// hits keep being queued.
		/// </summary>
		public static void StartSessionGoogleAnalytics(GoogleAnalyticsV3 analyticsComponent)
		{
			if (analyticsComponent == null)
			{
				Debug.LogError("Google Analytics Component Is Null");
				return;
			}

			googleAnalytics = analyticsComponent;
			startSessionGoogleAnalytics();
		}


		static void startSessionGoogleAnalytics()
		{
			googleAnalytics.StartSession();
		}

		public static void StopSessionGoogleAnalytics()
		{
			googleAnalytics.StopSession();
		}

		/// <summary>
		/// Uses an empty label and a value of 0 through the overload chain below.
		/// </summary>
		public static void logEventGoogleAnalytics(string eventCategory, string eventAction,  List<string> extraCustomDimensions = null)
		{
			logEventGoogleAnalytics(eventCategory, eventAction, string.Empty, extraCustomDimensions);
		}

		public static void logEventGoogleAnalytics(string eventCategory, string eventAction, string eventLabel,  List<string> extraCustomDimensions = null)
		{
			logEventGoogleAnalytics(eventCategory, eventAction, eventLabel, 0, extraCustomDimensions);
		}

		/// <summary>
		/// Custom dimension 2 holds the current Unix time in milliseconds, dimensions 3 and up hold
		/// the extras in order, and dimension 1 is filled with the user id only when the hit is
		/// sent. For example, two extras go to dimensions 3 and 4.
		/// </summary>
		public static void logEventGoogleAnalytics(string eventCategory, string eventAction, string eventLabel, int eventValue, List<string> extraCustomDimensions = null)
		{
			EventHitBuilder eventInfo = new EventHitBuilder()
				.SetEventCategory(eventCategory)
				.SetEventAction(eventAction)
				.SetEventLabel(eventLabel)
				.SetEventValue(eventValue)
				.SetCustomDimension(2, milisecondsFromUnixStartUntillNow().ToString());

			if (extraCustomDimensions != null)
			{
				int slot = 3;
				for (int i = 0; i < extraCustomDimensions.Count; i++)
				{
					eventInfo = eventInfo.SetCustomDimension(slot, extraCustomDimensions[i]);
					slot++;
				}
			}

			// Reading UserId here creates the user if needed, so user is set before sendEvent
			// runs. The hit is queued while no analytics component has been supplied.
			if (UserId == string.Empty || googleAnalytics == null)
			{
				pendingEvents.Add(eventInfo);
			}
			else
			{
				sendEvent(eventInfo);
			}
		}

		/// <summary>
		/// Builds a transaction hit and an item hit that share one transaction id, made from the
		/// user id, an underscore and the current millisecond time; for user id "u" at 42 ms the id
		/// is "u_42". Both hits carry the same timestamp in dimension 2 and the same extras from
		/// dimension 3 up.
		/// </summary>
		public static void logRealMoneyPurchase(string productId, int quantity, string affiliation, double price, string currencyCode, List<string> extraCustomDimensions = null)
		{
			string transactionId = milisecondsFromUnixStartUntillNow().ToString();
			string id = UserId + "_" + transactionId;

			var transactionInfo = new TransactionHitBuilder()
				.SetTransactionID(id)
				.SetAffiliation(affiliation)
				.SetRevenue(price)
				.SetCurrencyCode(currencyCode)
				.SetShipping(0.0) // Can be a fixed number or obtained through a function, not using it for now
				.SetTax(0.0) // Can be a fixed number or obtained through a function, not using it for now
				.SetCustomDimension(2, transactionId);


			var itemInfo = new ItemHitBuilder()
				.SetTransactionID(id)
				.SetSKU(productId)
				.SetName(productId) 
				.SetPrice(price)
				.SetQuantity(quantity)
				.SetCurrencyCode(currencyCode)
				.SetCustomDimension(2, transactionId);

			if (extraCustomDimensions != null)
			{
				int slot = 3;
				for (int i = 0; i < extraCustomDimensions.Count; i++) 
				{
					transactionInfo = transactionInfo.SetCustomDimension(slot, extraCustomDimensions[i]);
					itemInfo = itemInfo.SetCustomDimension(slot, extraCustomDimensions[i]);
					slot++;
				}
			}

			// Queues both hits together as one pair so they are later sent back to back in the
			// same order.
			if (string.IsNullOrEmpty(Bridge.UserId) ||  googleAnalytics == null)
			{
				pendingPurchases.Add(new KeyValuePair<TransactionHitBuilder, ItemHitBuilder>(transactionInfo, itemInfo));
			}
			else
			{
				sendPurchase(transactionInfo, itemInfo);
			}
			Debug.Log(productId + " " + quantity + " " + affiliation + " " + price + " " + currencyCode);
		}

		/// <summary>
		/// Screen hits follow the same dimension layout as events: timestamp in 2, extras from 3,
		/// user id added as 1 at send time.
		/// </summary>
		public static void logScreenGoogleAnalytics(string title, List<string> extraCustomDimensions = null)
		{
			AppViewHitBuilder screenInfo = new AppViewHitBuilder()
				.SetScreenName(title)
				.SetCustomDimension(2, milisecondsFromUnixStartUntillNow().ToString());

			if (extraCustomDimensions != null)
			{
				int slot = 3;
				for (int i = 0; i < extraCustomDimensions.Count; i++)
				{
					screenInfo = screenInfo.SetCustomDimension(slot, extraCustomDimensions[i]);
					slot++;
				}
			}

			if (UserId == string.Empty || googleAnalytics == null)
			{
				pendingScreens.Add(screenInfo);
			}
			else
			{
				sendScreen(screenInfo);
			}
		}

		//	PVT	===============================================================

		static GoogleAnalyticsV3 googleAnalytics					= null;
		/// <summary>
		/// Created lazily by UserId and kept for the rest of the process; the send methods rely on
		/// it being set.
		/// </summary>
		static User user												= null;

		/// <summary>
		/// Set once, on the first successful send, so the queues are flushed exactly once.
		/// </summary>
		static bool pendingEventsSent								= false;
		static List<EventHitBuilder>pendingEvents					= new List<EventHitBuilder>();
		static List<KeyValuePair<TransactionHitBuilder, ItemHitBuilder>> pendingPurchases 	= new List<KeyValuePair<TransactionHitBuilder, ItemHitBuilder>>();
		static List<AppViewHitBuilder> pendingScreens = new List<AppViewHitBuilder>();

		/// <summary>
		/// Flushes queued hits before this one so they keep their order ahead of it, then stamps
		/// the user id into dimension 1, logs the hit and asks the user object to save its id.
		/// </summary>
		static void sendEvent(EventHitBuilder eventInfo)
		{
			if (!pendingEventsSent)
			{
				sendPendingEvents();
			}

			googleAnalytics.LogEvent(eventInfo.SetCustomDimension(1, UserId));
			user.SaveIdIfNeeded();
		}

		/// <summary>
		/// Sends the transaction before its item, both stamped with the user id.
		/// </summary>
		static void sendPurchase(TransactionHitBuilder transactionInfo, ItemHitBuilder itemInfo)
		{
			if (!pendingEventsSent)
			{
				sendPendingEvents();
			}

			googleAnalytics.LogTransaction(transactionInfo.SetCustomDimension(1, UserId));
			googleAnalytics.LogItem(itemInfo.SetCustomDimension(1, UserId));
			user.SaveIdIfNeeded();
		}


		static void sendScreen(AppViewHitBuilder screenInfo)
		{
			if (!pendingEventsSent)
			{
				sendPendingEvents();
			}

			googleAnalytics.LogScreen(screenInfo.SetCustomDimension(1, UserId));
			user.SaveIdIfNeeded();
		}

		/// <summary>
		/// Whole seconds since the Unix epoch in UTC, rounded down.
		/// </summary>
		public static double secondsFromUnixStartUntillNow()
		{
			return System.Math.Floor(System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds);
		}

		/// <summary>
		/// Whole milliseconds since the Unix epoch in UTC, rounded down; 1.5 seconds after the
		/// epoch gives 1500.
		/// </summary>
		public static double milisecondsFromUnixStartUntillNow()
		{
			return System.Math.Floor(System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc)).TotalMilliseconds);
		}

		/// <summary>
		/// The flag is set before the loops because each loop calls a send method, which would
		/// otherwise call back into this method for every queued hit. Queued items go out grouped
		/// as all events, then all purchases, then all screens, not in their original mixed order,
		/// and the lists are cleared only after all three loops finish.
		/// </summary>
		static void sendPendingEvents()
		{
			pendingEventsSent = true;

			foreach (EventHitBuilder eventInfo in pendingEvents)
			{
				sendEvent(eventInfo);
			}

			foreach(KeyValuePair<TransactionHitBuilder, ItemHitBuilder> purchaseInfo in pendingPurchases)
			{
				sendPurchase(purchaseInfo.Key, purchaseInfo.Value);
			}

			foreach(AppViewHitBuilder screenInfo in pendingScreens)
			{
				sendScreen(screenInfo);
			}

			pendingEvents.Clear();
			pendingScreens.Clear();
			pendingPurchases.Clear();
		}

		/// <summary>
		/// Generates the user the first time it is read, so every later reader, including the send
		/// methods, sees the same id.
		/// </summary>
		public static string UserId
		{
			get{
				if (user == null)
				{
					user = User.Generate();
				}
				return user.Id;	
			}
		}
		//	HeyZap Ads

		public static void startHeyzapAds(string ID, string flag)
		{
			switch(flag)
			{
				case FlagDisableAutomaticFetching:
					Heyzap.HeyzapAds.Start( ID, 1 );
					break;

				case FlagNoOptions:
					Heyzap.HeyzapAds.Start( ID, 0 );
					break;
			}
		}

		/// <summary>
		/// Routes the SDK's display callbacks for one ad type to the matching Bridge listener,
		/// which raises the public event of the same type.
		/// </summary>
		public static void setDisplayListenerHeyzapAds(string tag)
		{
			switch(tag)
			{
				case InterstitialAdDisplayListenerHeyzap:
					Heyzap.HZInterstitialAd.SetDisplayListener( InterstitialAdDisplayListener );
					break;

				case VideoAdDisplayListenerHeyzap:
					Heyzap.HZVideoAd.SetDisplayListener( VideoAdDisplayListener );
					break;

				case IncentivizedAdDisplayListenerHeyzap:
					Heyzap.HZIncentivizedAd.SetDisplayListener( IncentivizedAdDisplayListener );
					break;

				case BannerAdDisplayListenerHeyzap:
					Heyzap.HZBannerAd.SetDisplayListener( BannerAdDisplayListener );
					break;
			}
		}

		public static void showMediationTestSuiteHeyzapAds()
		{
			Heyzap.HeyzapAds.ShowMediationTestSuite();
		}

		/// <summary>
		/// The tag goes into the show options and is reported back with display callbacks.
		/// </summary>
		public static void showHZInterstitialAd(string tag)
		{
			Heyzap.HZShowOptions showOptions = new Heyzap.HZShowOptions();
			showOptions.Tag = tag;

			Heyzap.HZInterstitialAd.ShowWithOptions( showOptions );
		}

		public static void showHZIncentivizedAd(string tag)
		{
			Heyzap.HZIncentivizedShowOptions showOptions = new Heyzap.HZIncentivizedShowOptions();
			showOptions.Tag = tag;

			Heyzap.HZIncentivizedAd.ShowWithOptions( showOptions );
		}

		public static void showHZVideoAd(string tag)
		{
			Heyzap.HZShowOptions showOptions = new Heyzap.HZShowOptions();
			showOptions.Tag = tag;

			Heyzap.HZVideoAd.ShowWithOptions( showOptions );
		}


		public static void fetchHZInterstitialAd(string adID)
		{
			Heyzap.HZInterstitialAd.Fetch( adID );
		}

		public static void fetchHZIncentivizedAd(string tag)
		{
			Heyzap.HZIncentivizedAd.Fetch( tag );
		}

		public static void fetchHZVideoAd(string tag)
		{
			Heyzap.HZVideoAd.Fetch( tag );
		}

		public static bool isAvailableHZIncentivizedAd(string tag)
		{
			return (Heyzap.HZIncentivizedAd.IsAvailable(tag));
		}

		/// <summary>
		/// The out rect is reset first, then filled by the SDK, whose boolean result is returned.
		/// </summary>
		public static bool hzGetCurrentBannerDimensions(out Rect _newRect)
		{
			_newRect = new Rect();
			return Heyzap.HZBannerAd.GetCurrentBannerDimensions( out _newRect );
		}
		
		/// <summary>
		/// An unlisted position value leaves the option's Position at its default.
		/// </summary>
		public static void showHZBannerAd(Bridge.BannerPosition bannerPos, string bannerId)
		{
			Heyzap.HZBannerShowOptions showOptions = new Heyzap.HZBannerShowOptions();
			switch(bannerPos)
			{
			case Bridge.BannerPosition.TOP:
				showOptions.Position = "top";
				break;
			case Bridge.BannerPosition.BOT:
				showOptions.Position = "bottom";
				break;
			}
			showOptions.Tag = bannerId;
			Heyzap.HZBannerAd.ShowWithOptions( showOptions );
		}
		
		
		public static void hideHZBannerAd()
		{
			Heyzap.HZBannerAd.Hide();
		}


		/// <summary>
		/// Reduces the connection result to its success flag.
		/// </summary>
		public static void OnGameCenterAuthDelegate(GooglePlayConnectionResult result)
		{
			OnGameCenterAuth(result.IsSuccess);
		}

		/// <summary>
		/// Reports the current player's all-time global score, cast to int, along with the result's
		/// success flag. A null result, a null leaderboard or a missing player score all report
		/// false with a score of 0.
		/// </summary>
		public static void OnScoreLoadedDelegate(GP_LeaderboardResult result)
		{
			if (result != null)
			{
				GPLeaderBoard board = result.Leaderboard;
				if (result.Leaderboard != null)
				{
					GPScore accessScore = board.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
					if (accessScore != null)
					{
						OnScoreLoaded(result.isSuccess, (int)accessScore.score);
						return;
					}
				}
			}
			OnScoreLoaded(false, 0);
		}

		public static void OnPlayerDisconnectedDelegate()
		{
			OnPlayerDisconnected();
		}

		/// <summary>
		/// Detaches itself before notifying, so it fires once per subscription; call
		/// addEventListener with BillingSetupFinished again to hear a later setup.
		/// </summary>
		public static void OnBillingConnectedDelegate(BillingResult result)
		{
			//Remove the connection action
			AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnectedDelegate;

			OnBillingConnected(result.isSuccess );
		}

		/// <summary>
		/// Also one-shot: detaches itself before reporting, so each retrieval needs a new
		/// addEventListener call.
		/// </summary>
		public static void OnRetriveProductsFinishedDelegate(BillingResult result )
		{
			//Remove the connection action
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetriveProductsFinishedDelegate;

			OnRetrieveProductFinished(result.isSuccess);
		}

		/// <summary>
		/// Maps the billing response code to an outcome string, for example 7 to
		/// BillingResponseResultItemAlreadyOwned; codes with no case give string.Empty. The
		/// outcome, the SKU, the success flag, the purchase's original JSON and its signature are
		/// packed into one TransactionResult.
		/// </summary>
		public static void OnGenericTransactionCompleteDelegate(BillingResult result)
		{
			string finalResult;

			switch (result.response)
			{
				case 1:
					{
						finalResult = BillingResponseResultUserCanceled;
						break;
					}
				case -1005:
					{
						finalResult = BillingHelperUserCancelled;
						break;
					}
				case 3:
					{
						finalResult = BillingResponseResultBillingUnavailable;
						break;
					}
				case 7:
					{
						finalResult = BillingResponseResultItemAlreadyOwned;
						break;
					}
				case 4:
					{
						finalResult = BillingResponseResultItemUnavailable;
						break;
					}
				case 5:
					{
						finalResult = BillingResponseResultDeveloperError;
						break;
					}
				case 6:
					{
						finalResult = BillingResponseResultError;
						break;
					}
				case 8:
					{
						finalResult = BillingResponseResultItemNotOwned;
						break;
					}
				default:
					{
						finalResult = string.Empty;
						break;
					}
			}


			TransactionResult transactionInfo = new TransactionResult (result.Purchase.SKU, result.IsSuccess, finalResult, result.Purchase.OriginalJson, result.Purchase.Signature);

			if (result.IsSuccess)
			{
				OnGenericTransactionComplete(transactionInfo);
			}
			else
			{
				OnGenericTransactionComplete(transactionInfo );
			}
		}

		/// <summary>
		/// Uses the same code-to-string mapping as the generic handler but reports through
		/// OnTransactionComplete, with an empty first argument, the SKU, the outcome and the
		/// success flag.
		/// </summary>
		public static void OnTransactionCompleteDelegate(BillingResult result)
		{
			Debug.Log("OnTransaction Response: " + result.response.ToString());
			string resultValidation;

				switch (result.response)
				{
					case 1:
					{
						resultValidation = BillingResponseResultUserCanceled;
						break;
					}
					case -1005:
					{
						resultValidation = BillingHelperUserCancelled;
						break;
					}
					case 3:
					{
						resultValidation = BillingResponseResultBillingUnavailable;
						break;
					}
					case 7:
					{
						resultValidation = BillingResponseResultItemAlreadyOwned;
						break;
					}
					case 4:
					{
						resultValidation = BillingResponseResultItemUnavailable;
						break;
					}
					case 5:
					{
						resultValidation = BillingResponseResultDeveloperError;
						break;
					}
					case 6:
					{
						resultValidation = BillingResponseResultError;
						break;
					}
					case 8:
					{
						resultValidation = BillingResponseResultItemNotOwned;
						break;
					}
					default:
					{
						resultValidation = string.Empty;
						break;
					}
				}

			if (result.IsSuccess)
			{
				OnTransactionComplete(string.Empty, result.Purchase.SKU, resultValidation, result.isSuccess);
			}
			else
			{
				OnTransactionComplete(string.Empty, result.Purchase.SKU, resultValidation, result.isSuccess);
			}
		}

		/// <summary>
		/// On failed validation the product is consumed before the caller hears a ValidationFailed
		/// outcome; a passed validation reports an empty outcome.
		/// </summary>
		static void OnValidationAction(bool validate, string productIdentifier, string state)
		{
			Debug.Log("OnValidationAction " + validate + " " + productIdentifier);
			if (!validate)
			{
				AndroidInAppPurchaseManager.Client.Consume(productIdentifier);
			}

			OnTransactionComplete(string.Empty, productIdentifier, validate ? string.Empty : ValidationFailed, validate);
		}

		/// <summary>
		/// Maps the consume response code the same way as purchases and reports the success flag,
		/// the consumed SKU and the outcome string to OnProductConsumed.
		/// </summary>
		public static void OnProductConsumedDelegate(BillingResult result)
		{
			string resultValidation;

				switch (result.response)
				{
					case 1:
					{
						resultValidation = BillingResponseResultUserCanceled;
						break;
					}
					case -1005:
					{
						resultValidation = BillingHelperUserCancelled;
						break;
					}
					case 3:
					{
						resultValidation = BillingResponseResultBillingUnavailable;
						break;
					}
					case 7:
					{
						resultValidation = BillingResponseResultItemAlreadyOwned;
						break;
					}
					case 4:
					{
						resultValidation = BillingResponseResultItemUnavailable;
						break;
					}
					case 5:
					{
						resultValidation = BillingResponseResultDeveloperError;
						break;
					}
					case 6:
					{
						resultValidation = BillingResponseResultError;
						break;
					}
					case 8:
					{
						resultValidation = BillingResponseResultItemNotOwned;
						break;
					}
					default:
					{
						resultValidation = string.Empty;
						break;
					}
				}

			if (result.IsSuccess)
			{
				OnProductConsumed(result.isSuccess, result.purchase.SKU, resultValidation);
			}
			else
			{
				OnProductConsumed(result.isSuccess, result.purchase.SKU, resultValidation);
			}
		}

		/// <summary>
		/// Reports success with an empty outcome, or failure with ValidationFailed.
		/// </summary>
		static void OnConsumeValidationAction(bool validate, string productIdentifier, string state)
		{
			Debug.Log("OnConsumeValidationAction " + validate + " " + productIdentifier);
			OnProductConsumed(validate, productIdentifier, validate ? string.Empty : ValidationFailed);
		}

		/// <summary>
		/// A null result is dropped without calling OnPackageInstalled.
		/// </summary>
		public static void checkPackageInstalled(AN_PackageCheckResult result)
		{
			if (result != null)
			{
				OnPackageInstalled(result.packageName, result.IsSucceeded);
			}
		}

		/// <summary>
		/// Each listener forwards the SDK's state and tag unchanged to the public event for its ad
		/// type.
		/// </summary>
		public static void InterstitialAdDisplayListener(string state, string tag)
		{
			InterstitialAdDisplayListenerDelegate(state, tag);
		}
		
		public static void VideoAdDisplayListener(string state, string tag)
		{
			VideoAdDisplayListenerDelegate(state, tag);
		}
		
		public static void IncentivizedAdDisplayListener(string state, string tag)
		{
			IncentivizedAdDisplayListenerDelegate(state, tag);
		}
		public static void BannerAdDisplayListener(string state, string tag)
		{
			BannerAdDisplayListenerDelegate(state, tag);
		}

		/// <summary>
		/// These properties read live state from the plugins on each access.
		/// </summary>
		public static bool IsStoreLoaded
		{
			get {
				return AndroidInAppPurchaseManager.Instance.IsInventoryLoaded;
			}
		}

		public static bool IsPlayerConnected
		{
			get {
				return GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED;
			}
		}

		public static bool IsConnected
		{
			get
			{
				return AndroidInAppPurchaseManager.Instance.IsConnected;
			}
		}
	}
}
