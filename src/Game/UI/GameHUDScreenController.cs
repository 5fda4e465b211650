/*
 * HUD screen controller; its static ScreenController property returns the instance the
 * ScreenManager singleton holds.
 */
using TaldeNor.DesignPatterns;
using TaldeNor.UI;

namespace Game.UI
{
	public class GameHUDScreenController : TaldeNor.UI.ScreenController
	{
		public static GameHUDScreenController ScreenController
		{
			get
			{
				return Singleton<ScreenManager>.Instance.GetScreen<GameHUDScreenController>();
			}
		}
	}
}
