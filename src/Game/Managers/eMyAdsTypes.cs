/*
 * Names two ad kinds: Video is 0 and InterstitialAds is 1.
 */
namespace Game.Managers
{
    public enum eMyAdsTypes
    {
        Video,
        InterstitialAds
    }
}
