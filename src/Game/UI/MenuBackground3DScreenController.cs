/*
 * Builds the menu backdrop's four objects in Awake and exposes calls that switch each one on or
 * off with SetActive, with the 2D background starting hidden. It reports KeepAlways persistence to
 * the screen manager. Every public call depends on Awake having run, since before that the object
 * fields are null and would throw.
 */
using UnityEngine;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;

namespace Game.UI
{
	/// <summary>
	/// The 3D scene behind the menus: the player's car, its name panel, the opponent's car, a 2D
	/// background that can cover the scene, and the camera.
	/// </summary>
	public class MenuBackground3DScreenController : TaldeNor.UI.ScreenController
	{
		public enum CameraAngle
		{
			Menu,
			Results
		}

		private GameObject _car;
		private GameObject _carNamePanel;
		private GameObject _carVersus;
		private GameObject _background2D;
		private CameraAngle _cameraAngle = CameraAngle.Menu;
		private bool _isCarRotationDragEnabled = true;

		public override ScreenManager.PersistenceHint Persistence
		{
			get
			{
				return ScreenManager.PersistenceHint.KeepAlways;
			}
		}

		public static MenuBackground3DScreenController ScreenController
		{
			get
			{
				return Singleton<ScreenManager>.Instance.GetScreen<MenuBackground3DScreenController>();
			}
		}

		/// <summary>
		/// The four objects are created as separate root objects rather than children of this
		/// screen, so deactivating the screen leaves their own active state unchanged.
		/// </summary>
		private void Awake()
		{
			_car = new GameObject("Car");
			_carNamePanel = new GameObject("CarNamePanel");
			_carVersus = new GameObject("CarVersus");
			_background2D = new GameObject("Background2D");
			_background2D.SetActive(false);
		}

		public void ShowCarNamePanel(bool show, bool animated)
		{
			_carNamePanel.SetActive(show);
		}

		/// <summary>
		/// The versus car is only deactivated, never destroyed, and nothing in this class sets it
		/// active again.
		/// </summary>
		public void RemoveCarVersus()
		{
			_carVersus.SetActive(false);
		}

		public void ShowCarWithAnimation(bool animated)
		{
			_car.SetActive(true);
		}

		public void EnableCarRotationDragInput(bool enable, float delaySeconds)
		{
			_isCarRotationDragEnabled = enable;
		}

		public void ShowBackGround2D(bool show, bool animated, float fadeSeconds = 1f)
		{
			_background2D.SetActive(show);
		}

		public void SwitchCameraAngle(CameraAngle cameraAngle, bool animated, bool force)
		{
			_cameraAngle = cameraAngle;
		}
	}
}
