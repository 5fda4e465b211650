/*
 * Screen controller whose one member, the static ScreenController, returns what GetScreen on the
 * ScreenManager singleton finds for this type.
 */
using TaldeNor.DesignPatterns;
using TaldeNor.UI;

namespace Game.UI
{
	public class MenuSelectGameModeScreenController : TaldeNor.UI.ScreenController
	{
		public static MenuSelectGameModeScreenController ScreenController
		{
			get
			{
				return Singleton<ScreenManager>.Instance.GetScreen<MenuSelectGameModeScreenController>();
			}
		}
	}
}
