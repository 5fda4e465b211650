/*
 * Screen controller whose static ScreenController property looks its instance up in the
 * ScreenManager singleton.
 */
using TaldeNor.DesignPatterns;
using TaldeNor.UI;

namespace Game.UI
{
	public class GameCircuitScreenController : TaldeNor.UI.ScreenController
	{
		public static GameCircuitScreenController ScreenController
		{
			get
			{
				return Singleton<ScreenManager>.Instance.GetScreen<GameCircuitScreenController>();
			}
		}
	}
}
