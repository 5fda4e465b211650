using UnityEngine;

namespace TaldeNor.UI
{
    /// <summary>
    /// Base of a screen. ScreenManager loads it, shows it on a layer and closes it, calling the
    /// On* methods in this order: OnScreenLoaded once per load; OnScreenActivate when shown;
    /// OnTransitionEnd(true) and OnControlsActivate(true) when it is in; OnControlsActivate(false)
    /// and OnTransitionEnd(false) when it goes.
    /// </summary>
    public class ScreenController : MonoBehaviour
    {
        protected ScreenView _screenView;

        /// <summary>
        /// Opacity of the whole screen, which transitions fade.
        /// </summary>
        public float Alpha = 1f;

        public virtual string SceneName
        {
            get
            {
                return GetType().Name;
            }
        }

        public virtual float AudioVolume
        {
            get
            {
                return 1f;
            }
        }

        public virtual bool AudioOverrides
        {
            get
            {
                return false;
            }
        }

        public virtual ScreenManager.PersistenceHint Persistence
        {
            get
            {
                return ScreenManager.PersistenceHint.DestroyOnClose;
            }
        }

        public virtual void OnScreenLoaded()
        {
            _screenView = GetComponent<ScreenView>();
        }

        public virtual void OnScreenActivate()
        {
        }

        public virtual void OnControlsActivate(bool isEnable)
        {
        }

        public virtual void OnTransitionEnd(bool isTransitionIn)
        {
        }
    }
}
