/*
 * Screen controller adding only a static ScreenController lookup through the ScreenManager
 * singleton's GetScreen.
 */
using TaldeNor.DesignPatterns;
using TaldeNor.UI;

namespace Game.UI
{
	public class MenuMainScreenController : TaldeNor.UI.ScreenController
	{
		public static MenuMainScreenController ScreenController
		{
			get
			{
				return Singleton<ScreenManager>.Instance.GetScreen<MenuMainScreenController>();
			}
		}
	}
}
