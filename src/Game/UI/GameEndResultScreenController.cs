/*
 * Drives the end-of-race results screen. On transition in, it fills the view from the race
 * manager's user result and, unless the last closed Main screen was the upgrade screen, counts the
 * race, pays winnings and records tournament progress before playing the result tweens. Each
 * button handler first checks the screen manager's transition state and two request flags, then
 * stops running tweens and starts the view's exit tweens. OnExitTweensFinished reads those flags
 * to choose the next screen: main menu, a fresh race, or the upgrade screen pushed on top. Click
 * handlers are attached only while controls are enabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TaldeNor;
using TaldeNor.Audio;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using Game.Managers;

namespace Game.UI
{
	/// <summary>
	/// Unity requires a GameEndResultScreenView on the same GameObject as this controller.
	/// </summary>
	[RequireComponent(typeof(GameEndResultScreenView))]
	public class GameEndResultScreenController : TaldeNor.UI.ScreenController
	{
		/// <summary>
		/// Assigned in OnScreenLoaded by an "as" cast of the base view. It stays null if that view
		/// is another type, and every handler here dereferences it.
		/// </summary>
		private GameEndResultScreenView _gameEndResultScreenView;
		/// <summary>
		/// Set only by the OK button. It sends OnExitTweensFinished to the main menu and is cleared
		/// on each activation.
		/// </summary>
		private bool _exitRequested;
		/// <summary>
		/// Set once fuel is paid or the retry video succeeds, and it makes OnExitTweensFinished
		/// reload the race. With both flags false, the exit tweens lead to the upgrade screen.
		/// </summary>
		private bool _retryRequested;

		public override string SceneName
		{
			get
			{
				return "SCR_GameEndResult";
			}
		}

		public override float AudioVolume
		{
			get
			{
				return 1f;
			}
		}

		public override bool AudioOverrides
		{
			get
			{
				return true;
			}
		}

		public override ScreenManager.PersistenceHint Persistence
		{
			get
			{
				return ScreenManager.PersistenceHint.KeepAlways;
			}
		}

		/// <summary>
		/// Looks the screen up through the ScreenManager singleton on every access instead of
		/// caching it.
		/// </summary>
		public static GameEndResultScreenController ScreenController
		{
			get
			{
				return Singleton<ScreenManager>.Instance.GetScreen<GameEndResultScreenController>();
			}
		}

		public override void OnScreenLoaded()
		{
			base.OnScreenLoaded();

			_gameEndResultScreenView = _screenView as GameEndResultScreenView;
		}

		/// <summary>
		/// Removing each handler before adding it means repeated enable calls still leave one
		/// subscription per event. Disabling removes them all.
		/// </summary>
		public override void OnControlsActivate(bool isEnable)
		{
			base.OnControlsActivate(isEnable);

			if (isEnable)
			{
				_gameEndResultScreenView.PanelSkip.OnInputClickEvent -= OnPanelSkipClick;
				_gameEndResultScreenView.PanelSkip.OnInputClickEvent += OnPanelSkipClick;

				_gameEndResultScreenView.ButtonUpgrade.OnInputClickEvent -= OnButtonUpgradeClick;
				_gameEndResultScreenView.ButtonUpgrade.OnInputClickEvent += OnButtonUpgradeClick;

				_gameEndResultScreenView.ButtonRetryFuel.OnInputClickEvent -= OnButtonRetryFuelClick;
				_gameEndResultScreenView.ButtonRetryFuel.OnInputClickEvent += OnButtonRetryFuelClick;

				_gameEndResultScreenView.ButtonRetryVideo.OnInputClickEvent -= OnButtonRetryVideoClick;
				_gameEndResultScreenView.ButtonRetryVideo.OnInputClickEvent += OnButtonRetryVideoClick;

				_gameEndResultScreenView.ButtonOK.OnInputClickEvent -= OnButtonOKClick;
				_gameEndResultScreenView.ButtonOK.OnInputClickEvent += OnButtonOKClick;
			}
			else
			{
				_gameEndResultScreenView.PanelSkip.OnInputClickEvent -= OnPanelSkipClick;
				_gameEndResultScreenView.ButtonUpgrade.OnInputClickEvent -= OnButtonUpgradeClick;
				_gameEndResultScreenView.ButtonRetryFuel.OnInputClickEvent -= OnButtonRetryFuelClick;
				_gameEndResultScreenView.ButtonRetryVideo.OnInputClickEvent -= OnButtonRetryVideoClick;
				_gameEndResultScreenView.ButtonOK.OnInputClickEvent -= OnButtonOKClick;
			}
		}

		/// <summary>
		/// The screen is kept alive, so the flags are reset here to stop a choice from an earlier
		/// visit from locking out the buttons.
		/// </summary>
		public override void OnScreenActivate()
		{
			base.OnScreenActivate();

			_exitRequested = false;
			_retryRequested = false;

			MenuBackground3DScreenController.ScreenController.ShowCarNamePanel(false, true);
			MenuBackground3DScreenController.ScreenController.RemoveCarVersus();

			// The car entrance animation plays only when the previous Main screen was the race
			// circuit or its HUD.
			if (Singleton<ScreenManager>.Instance.GetTypeOfLastScreenClosed((int)ScreenLayer.Main) == typeof(GameCircuitScreenController)
				|| Singleton<ScreenManager>.Instance.GetTypeOfLastScreenClosed((int)ScreenLayer.Main) == typeof(GameHUDScreenController))
			{
				MenuBackground3DScreenController.ScreenController.ShowCarWithAnimation(true);
			}

			Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioLoopMotor, true, 1f, 0f);

			Singleton<AnalyticsManager>.Instance.SendScreen("EndResult");

			// An interstitial ad is requested on every activation, including returns from the
			// upgrade screen.
			MyAdsManager.Instance.ShowAds(eMyAdsTypes.InterstitialAds, "");
		}

		public override void OnTransitionEnd(bool isTransitionIn)
		{
			base.OnTransitionEnd(isTransitionIn);

			if (isTransitionIn)
			{
				MenuBackground3DScreenController.ScreenController.EnableCarRotationDragInput(false, 0f);

				// Returning from the upgrade screen rebuilds the view from the same result with
				// StartTweens(false). It skips the race counter, coins and analytics, so a race's
				// rewards are applied only on the first arrival.
				if (Singleton<ScreenManager>.Instance.GetTypeOfLastScreenClosed((int)ScreenLayer.Main) == typeof(MenuCarUpgradeScreenController))
				{
					_gameEndResultScreenView.Setup(Singleton<RaceManager>.Instance.UserResult);
					_gameEndResultScreenView.StartTweens(false);

					MenuBackground3DScreenController.ScreenController.ShowBackGround2D(true, true, 0.5f);
					MenuBackground3DScreenController.ScreenController.SwitchCameraAngle(MenuBackground3DScreenController.CameraAngle.Results, true, true);
					MenuBackground3DScreenController.ScreenController.ShowCarNamePanel(false, true);
				}
				else
				{
					// This is the first arrival after a race. A win with RaceIncome 250 adds 250
					// coins through ModifyCoins, and a tournament race is also marked complete at
					// the current tournament index.
					Singleton<UserManager>.Instance.RaceCounter++;
					_gameEndResultScreenView.Setup(Singleton<RaceManager>.Instance.UserResult);

					// Coin display updates stop before the coin balance is changed below.
					MenuHUDScreenController.ScreenController.StopUpdatingCoins();

					if (Singleton<RaceManager>.Instance.UserResult.Won)
					{
						if (Singleton<RaceManager>.Instance.CurrentRace.IsTournament)
						{
							Singleton<UserManager>.Instance.CompleteTournamentRace(Singleton<UserManager>.Instance.GetCurrentTournamentIndex());
						}

						Singleton<UserManager>.Instance.ModifyCoins(Singleton<RaceManager>.Instance.UserResult.RaceIncome);
						
						Singleton<AnalyticsManager>.Instance.SendEventCoinsBalance("WinRace", Singleton<RaceManager>.Instance.UserResult.RaceIncome);
					}

					_gameEndResultScreenView.StartTweens(true);

					MenuBackground3DScreenController.ScreenController.ShowBackGround2D(true, true);
					MenuBackground3DScreenController.ScreenController.SwitchCameraAngle(MenuBackground3DScreenController.CameraAngle.Results, true, false);

					Singleton<AnalyticsManager>.Instance.SendEventFinishRace(Singleton<RaceManager>.Instance.CurrentRace, Singleton<RaceManager>.Instance.UserResult);
				}
			}
		}

		/// <summary>
		/// Stops every tween active in TweenManager, not only this screen's, and only when some are
		/// running.
		/// </summary>
		private void OnPanelSkipClick(IControlInput controlInput, PointerEventData eventData)
		{
			if (Singleton<TweenManager>.Instance.HasTweensActive)
			{
				Singleton<TweenManager>.Instance.StopAll();
			}
		}

		/// <summary>
		/// No request flag is set here, so OnExitTweensFinished falls through to its upgrade-screen
		/// branch. The motor loop audio is also left playing, unlike the other exits.
		/// </summary>
		private void OnButtonUpgradeClick(IControlInput controlInput, PointerEventData eventData)
		{
			if (!Singleton<ScreenManager>.Instance.IsInTransitionOrLoadingState() && !_exitRequested && !_retryRequested)
			{
				if (Singleton<TweenManager>.Instance.HasTweensActive)
				{
					Singleton<TweenManager>.Instance.StopAll();
				}

				MenuBackground3DScreenController.ScreenController.ShowBackGround2D(false, true, 0.5f);
				_gameEndResultScreenView.StartExitTweens(OnExitTweensFinished);
			}
		}

		private void OnButtonRetryFuelClick(IControlInput controlInput, PointerEventData eventData)
		{
			if (!Singleton<ScreenManager>.Instance.IsInTransitionOrLoadingState() && !_exitRequested && !_retryRequested)
			{
				// The fuel cost is passed negated. If TryModifyFuel returns false, the HUD's fuel
				// purchase flow opens and this screen stays as it is.
				if (Singleton<UserManager>.Instance.TryModifyFuel(-Singleton<RaceManager>.Instance.CurrentRace.FuelCost))
				{
					if (Singleton<TweenManager>.Instance.HasTweensActive)
					{
						Singleton<TweenManager>.Instance.StopAll();
					}

					Singleton<AudioManager>.Instance.StopAudio(Sounds.AudioLoopMotor);
					Singleton<AudioManager>.Instance.StopAudio(Sounds.AudioResultPointsLoop);

					_gameEndResultScreenView.StartExitTweens(OnExitTweensFinished);
					// Marks the retry so OnExitTweensFinished loads the circuit and HUD. Later
					// clicks are then ignored by the guard above.
					_retryRequested = true;

					// The analytics event carries the same negative fuel amount that was charged.
					Singleton<AnalyticsManager>.Instance.SendEventFuelBalance("EndResultRetryRace", -Singleton<RaceManager>.Instance.CurrentRace.FuelCost);
				}
				else
				{
					MenuHUDScreenController.ScreenController.BuyFuel();
				}
			}
		}

		private void OnButtonRetryVideoClick(IControlInput controlInput, PointerEventData eventData)
		{
			if (!Singleton<ScreenManager>.Instance.IsInTransitionOrLoadingState() && !_exitRequested && !_retryRequested)
			{
				// The guard is checked only at click time. The callback acts whenever the ad
				// manager reports success and does nothing on failure.
				Singleton<AdsManager>.Instance.ShowRetryVideo((success) =>
				{
					if (success)
					{
						if (Singleton<TweenManager>.Instance.HasTweensActive)
						{
							Singleton<TweenManager>.Instance.StopAll();
						}

						Singleton<AudioManager>.Instance.StopAudio(Sounds.AudioLoopMotor);
						Singleton<AudioManager>.Instance.StopAudio(Sounds.AudioResultPointsLoop);

						_gameEndResultScreenView.StartExitTweens(OnExitTweensFinished);
						_retryRequested = true;	
					}
				});
			}
		}

		/// <summary>
		/// Sets the exit flag so the exit tweens end on the main menu, and fades out the 2D
		/// background.
		/// </summary>
		private void OnButtonOKClick(IControlInput controlInput, PointerEventData eventData)
		{
			if (!Singleton<ScreenManager>.Instance.IsInTransitionOrLoadingState() && !_exitRequested && !_retryRequested)
			{
				if (Singleton<TweenManager>.Instance.HasTweensActive)
				{
					Singleton<TweenManager>.Instance.StopAll();
				}

				Singleton<AudioManager>.Instance.StopAudio(Sounds.AudioLoopMotor);
				Singleton<AudioManager>.Instance.StopAudio(Sounds.AudioResultPointsLoop);

				MenuBackground3DScreenController.ScreenController.ShowBackGround2D(false, true, 0.5f);

				_gameEndResultScreenView.StartExitTweens(OnExitTweensFinished);
				_exitRequested = true;
			}
		}

		/// <summary>
		/// Runs as the completion callback of StartExitTweens. The flags are tested in order: exit
		/// first, then retry, otherwise upgrade.
		/// </summary>
		private void OnExitTweensFinished()
		{
			if (_exitRequested)
			{
				// The main menu replaces everything on the Main layer with no transition.
				MenuMainScreenController menuMainScreenController = Singleton<ScreenManager>.Instance.LoadAsyncOrGetScreen<MenuMainScreenController>(false);
				Singleton<ScreenManager>.Instance.ShowScreen(menuMainScreenController, new ScreenManager.ShowParameters((int)ScreenLayer.Main, 0f, 0f, true, ScreenManager.ShowMode.ReplaceAll, 0f, null, null));
			}
			else if (_retryRequested)
			{
				// Both race screens are fetched or loaded. The circuit then replaces the Main
				// layer and the HUD replaces the Option layer.
				GameCircuitScreenController gameCircuitScreenController = Singleton<ScreenManager>.Instance.LoadAsyncOrGetScreen<GameCircuitScreenController>(true);
				GameHUDScreenController gameHUDScreenController = Singleton<ScreenManager>.Instance.LoadAsyncOrGetScreen<GameHUDScreenController>(true);
				Singleton<ScreenManager>.Instance.ShowScreen(gameCircuitScreenController, new ScreenManager.ShowParameters((int)ScreenLayer.Main, 0f, 0f, true, ScreenManager.ShowMode.ReplaceAll, 0f, null, null));
				Singleton<ScreenManager>.Instance.ShowScreen(gameHUDScreenController, new ScreenManager.ShowParameters((int)ScreenLayer.Option, 0f, 0f, true, ScreenManager.ShowMode.ReplaceAll, 0f, null, null));
			}
			else
			{
				MenuCarUpgradeScreenController menuCarUpgradeScreenController = Singleton<ScreenManager>.Instance.LoadAsyncOrGetScreen<MenuCarUpgradeScreenController>(false);
				// The upgrade screen is pushed with 0.3 alpha transitions rather than replacing
				// this screen. This fits the branch in OnTransitionEnd that handles a return from
				// MenuCarUpgradeScreenController.
				Singleton<ScreenManager>.Instance.ShowScreen(menuCarUpgradeScreenController, new ScreenManager.ShowParameters((int)ScreenLayer.Main, 0f, 0f, true, ScreenManager.ShowMode.Push, 0.3f, new ScreenTransitionAlpha(), new ScreenTransitionAlpha()));
			}
		}

		public static int counter;
	}
}
