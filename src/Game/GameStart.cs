using System.Collections;
using UnityEngine;
using TaldeNor.UI;
using Game.Managers;
using Game.UI;

namespace Game
{
    /// <summary>
    /// The first scene: it sets up the game's managers and the screens that stay loaded, then
    /// shows the main menu.
    /// </summary>
    public class GameStart : MonoBehaviour
    {
        private void Awake()
        {
            GameObject ads = new GameObject("Ads");
            ads.AddComponent<AdsManager>();
            ads.AddComponent<MyAdsManager>();

            GameObject analytics = new GameObject("Analytics");
            analytics.AddComponent<GoogleAnalyticsV3>();
            analytics.AddComponent<AnalyticsManager>();

            ScreenManager.Instance.LoadAsyncOrGetScreen<MenuBackground3DScreenController>(false);
            ScreenManager.Instance.LoadAsyncOrGetScreen<MenuHUDScreenController>(false);
        }

        private IEnumerator Start()
        {
            // One frame on, so that every manager has run its Start and follows the screens.
            yield return null;

            MenuMainScreenController menuMainScreenController = ScreenManager.Instance.LoadAsyncOrGetScreen<MenuMainScreenController>(false);
            ScreenManager.Instance.ShowScreen(menuMainScreenController, new ScreenManager.ShowParameters((int)ScreenLayer.Main, 0f, 0f, true, ScreenManager.ShowMode.ReplaceAll, 0f, null, null));
        }
    }
}
