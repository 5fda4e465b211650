/*
 * Screen controller with nothing of its own but a static ScreenController property fetching its
 * instance through the ScreenManager singleton.
 */
using TaldeNor.DesignPatterns;
using TaldeNor.UI;

namespace Game.UI
{
	public class MenuCarUpgradeScreenController : TaldeNor.UI.ScreenController
	{
		public static MenuCarUpgradeScreenController ScreenController
		{
			get
			{
				return Singleton<ScreenManager>.Instance.GetScreen<MenuCarUpgradeScreenController>();
			}
		}
	}
}
