using UnityEngine;
using UnityEngine.UI;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using Game.Managers;

namespace Game.UI
{
	/// <summary>
	/// The menus' header: the player's coins, and the way to more fuel.
	/// </summary>
	[RequireComponent(typeof(Text))]
	public class MenuHUDScreenController : TaldeNor.UI.ScreenController
	{
		private const int fuelPerVideo = 1;

		[SerializeField]
		private Text _coinsText;
		private bool _isUpdatingCoins = true;

		public override ScreenManager.PersistenceHint Persistence
		{
			get
			{
				return ScreenManager.PersistenceHint.KeepAlways;
			}
		}

		public static MenuHUDScreenController ScreenController
		{
			get
			{
				return Singleton<ScreenManager>.Instance.GetScreen<MenuHUDScreenController>();
			}
		}

		public override void OnScreenLoaded()
		{
			base.OnScreenLoaded();
			Singleton<ScreenManager>.Instance.OnScreenTransitionEnd += OnScreenTransitionEnd;
		}

		private void Update()
		{
			if (_isUpdatingCoins)
			{
				_coinsText.text = Singleton<UserManager>.Instance.UserCoins.ToString();
			}
		}

		/// <summary>
		/// The coins shown stay as they are, whatever the player's coins become, until the player
		/// leaves the results.
		/// </summary>
		public void StopUpdatingCoins()
		{
			_isUpdatingCoins = false;
		}

		/// <summary>
		/// The coins shown follow the player's coins again once a screen other than the results is in.
		/// </summary>
		private void OnScreenTransitionEnd(TaldeNor.UI.ScreenController screenController, bool isTransitionIn)
		{
			if (isTransitionIn && !(screenController is GameEndResultScreenController))
			{
				_isUpdatingCoins = true;
			}
		}

		/// <summary>
		/// Fuel for a rewarded video, given only when the video is completed.
		/// </summary>
		public void BuyFuel()
		{
			Singleton<AdsManager>.Instance.ShowFuelVideo((success) =>
			{
				if (success)
				{
					Singleton<UserManager>.Instance.TryModifyFuel(fuelPerVideo);
				}
			});
		}
	}
}
