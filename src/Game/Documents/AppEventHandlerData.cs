namespace Game.Documents
{
    /// <summary>
    /// The app's ids and settings for the services it reports to.
    /// </summary>
    public class AppEventHandlerData
    {
        public static readonly AppEventHandlerData Instance = new AppEventHandlerData();

        public string GameName = "Racing Game";
        public string BundleId = "com.example.racinggame";
        public string BundleVersion = "1.0";
        public string AnalyticsTrackingCode = "UA-00000000-1";
        public string HeyzapPublisherId = "00000000000000000000000000000000";
    }
}
