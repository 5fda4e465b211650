using System;
using System.Collections;
using System.Collections.Generic;
using TaldeNor.DesignPatterns;
using UnityEngine;

namespace TaldeNor.UI
{
    /// <summary>
    /// Loads the screens and shows them on layers. On each layer the last screen shown is on top
    /// and has the controls; a screen pushed over another keeps it loaded underneath.
    /// </summary>
    public class ScreenManager : Singleton<ScreenManager>
    {
        #region Inner types

        public enum PersistenceHint
        {
            DestroyOnClose,
            KeepAlways
        }

        public enum ShowMode
        {
            ReplaceAll,
            Push
        }

        public class ShowParameters
        {
            public int Layer;
            public bool EnableControls;
            public ShowMode Mode;
            public float TransitionSeconds;
            public ScreenTransition TransitionIn;
            public ScreenTransition TransitionOut;

            /// <summary>
            /// Screens here are shown at once and have no audio of their own, so the delay and the
            /// audio fade are taken and not used.
            /// </summary>
            public ShowParameters(int layer, float delaySeconds, float audioFadeSeconds, bool enableControls, ShowMode mode, float transitionSeconds, ScreenTransition transitionIn, ScreenTransition transitionOut)
            {
                Layer = layer;
                EnableControls = enableControls;
                Mode = mode;
                TransitionSeconds = transitionSeconds;
                TransitionIn = transitionIn;
                TransitionOut = transitionOut;
            }
        }

        public delegate void ScreenTransitionEventHandler(ScreenController screenController, bool isTransitionIn);

        #endregion Inner types

        #region Properties

        /// <summary>
        /// Raised when a shown screen is in, and when a closed screen is out; not when a screen
        /// comes back because the one pushed over it closed.
        /// </summary>
        public event ScreenTransitionEventHandler OnScreenTransitionEnd;

        private Dictionary<Type, ScreenController> _screens = new Dictionary<Type, ScreenController>();
        private Dictionary<int, List<ScreenController>> _layers = new Dictionary<int, List<ScreenController>>();
        private Dictionary<ScreenController, ShowParameters> _shownWith = new Dictionary<ScreenController, ShowParameters>();
        private Dictionary<int, Type> _lastScreenClosed = new Dictionary<int, Type>();
        private int _transitionsRunning;

        #endregion Properties

        #region Public methods

        public T GetScreen<T>() where T : ScreenController
        {
            ScreenController screen;
            return _screens.TryGetValue(typeof(T), out screen) ? (T)screen : null;
        }

        /// <summary>
        /// Screens are made in code rather than loaded from scenes, so a load ends at once and
        /// there is no loading screen to show meanwhile.
        /// </summary>
        public T LoadAsyncOrGetScreen<T>(bool showLoadingScreen) where T : ScreenController
        {
            T screen = GetScreen<T>();
            if (screen == null)
            {
                GameObject scene = new GameObject(typeof(T).Name);
                screen = scene.AddComponent<T>();
                scene.name = screen.SceneName;
                _screens[typeof(T)] = screen;
                screen.OnScreenLoaded();
            }
            return screen;
        }

        /// <summary>
        /// A screen that is already shown stays as it is. A screen closed before its transition in
        /// ends is not activated.
        /// </summary>
        public void ShowScreen(ScreenController screen, ShowParameters parameters)
        {
            if (_shownWith.ContainsKey(screen))
            {
                return;
            }

            List<ScreenController> layer = GetLayer(parameters.Layer);
            if (parameters.Mode == ShowMode.ReplaceAll)
            {
                while (layer.Count > 0)
                {
                    CloseScreen(layer[0]);
                }
            }
            else if (layer.Count > 0)
            {
                layer[layer.Count - 1].OnControlsActivate(false);
            }

            layer.Add(screen);
            _shownWith[screen] = parameters;
            screen.OnScreenActivate();
            StartCoroutine(Transition(screen, parameters, true, () =>
            {
                if (_shownWith.ContainsKey(screen))
                {
                    Activate(screen);
                    RaiseTransitionEnd(screen, true);
                }
            }));
        }

        /// <summary>
        /// Closing the top screen of a layer brings back the one under it. A closed screen is
        /// dropped unless it is kept always.
        /// </summary>
        public void CloseScreen(ScreenController screen)
        {
            ShowParameters parameters = _shownWith[screen];
            List<ScreenController> layer = GetLayer(parameters.Layer);
            bool wasOnTop = layer[layer.Count - 1] == screen;

            layer.Remove(screen);
            ScreenController screenBack = wasOnTop && layer.Count > 0 ? layer[layer.Count - 1] : null;
            _shownWith.Remove(screen);
            _lastScreenClosed[parameters.Layer] = screen.GetType();
            screen.OnControlsActivate(false);

            StartCoroutine(Transition(screen, parameters, false, () =>
            {
                screen.OnTransitionEnd(false);
                RaiseTransitionEnd(screen, false);
                if (screen.Persistence != PersistenceHint.KeepAlways)
                {
                    _screens.Remove(screen.GetType());
                    Destroy(screen.gameObject);
                }
                if (screenBack != null)
                {
                    Activate(screenBack);
                }
            }));
        }

        public bool IsScreenVisible<T>() where T : ScreenController
        {
            foreach (List<ScreenController> layer in _layers.Values)
            {
                foreach (ScreenController screen in layer)
                {
                    if (screen is T)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public Type GetTypeOfLastScreenClosed(int layer)
        {
            Type type;
            return _lastScreenClosed.TryGetValue(layer, out type) ? type : null;
        }

        public bool IsInTransitionOrLoadingState()
        {
            return _transitionsRunning > 0;
        }

        #endregion Public methods

        #region Auxiliar methods

        private List<ScreenController> GetLayer(int layer)
        {
            if (!_layers.ContainsKey(layer))
            {
                _layers[layer] = new List<ScreenController>();
            }
            return _layers[layer];
        }

        private void Activate(ScreenController screen)
        {
            screen.OnTransitionEnd(true);
            if (_shownWith[screen].EnableControls)
            {
                screen.OnControlsActivate(true);
            }
        }

        private void RaiseTransitionEnd(ScreenController screen, bool isTransitionIn)
        {
            if (OnScreenTransitionEnd != null)
            {
                OnScreenTransitionEnd(screen, isTransitionIn);
            }
        }

        private IEnumerator Transition(ScreenController screen, ShowParameters parameters, bool isTransitionIn, Action onEnd)
        {
            ScreenTransition transition = isTransitionIn ? parameters.TransitionIn : parameters.TransitionOut;
            if (transition != null && parameters.TransitionSeconds > 0f)
            {
                _transitionsRunning++;
                for (float elapsed = 0f; elapsed < parameters.TransitionSeconds; elapsed += Time.deltaTime)
                {
                    transition.Apply(screen, elapsed / parameters.TransitionSeconds, isTransitionIn);
                    yield return null;
                }
                transition.Apply(screen, 1f, isTransitionIn);
                _transitionsRunning--;
            }
            onEnd();
        }

        #endregion Auxiliar methods
    }
}
