using System;
using System.Collections.Generic;
using TaldeNor.DesignPatterns;
using UnityEngine;

namespace TaldeNor
{
    /// <summary>
    /// Runs the views' tweens each frame, in game time.
    /// </summary>
    public class TweenManager : Singleton<TweenManager>
    {
        #region Private inner class

        private class Tween
        {
            public float Seconds;
            public float Elapsed;
            public Action<float> OnProgress;
            public Action OnComplete;
        }

        #endregion Private inner class

        #region Properties

        private List<Tween> _tweens = new List<Tween>();

        public bool HasTweensActive
        {
            get { return _tweens.Count > 0; }
        }

        #endregion Properties

        #region Unity methods

        private void Update()
        {
            foreach (Tween tween in _tweens.ToArray())
            {
                tween.Elapsed += Time.deltaTime;
                if (tween.Elapsed >= tween.Seconds)
                {
                    Complete(tween);
                }
                else
                {
                    tween.OnProgress(tween.Elapsed / tween.Seconds);
                }
            }
        }

        #endregion Unity methods

        #region Public methods

        /// <summary>
        /// onProgress gets the progress from 0 to 1 every frame; onComplete, which may be null,
        /// runs once at the end, never before the next frame.
        /// </summary>
        public void StartTween(float seconds, Action<float> onProgress, Action onComplete)
        {
            Tween tween = new Tween();
            tween.Seconds = seconds;
            tween.OnProgress = onProgress;
            tween.OnComplete = onComplete;
            _tweens.Add(tween);
            onProgress(0f);
        }

        /// <summary>
        /// Jumps every running tween to its end.
        /// </summary>
        public void StopAll()
        {
            foreach (Tween tween in _tweens.ToArray())
            {
                Complete(tween);
            }
        }

        #endregion Public methods

        #region Auxiliar methods

        private void Complete(Tween tween)
        {
            _tweens.Remove(tween);
            tween.OnProgress(1f);
            if (tween.OnComplete != null)
            {
                tween.OnComplete();
            }
        }

        #endregion Auxiliar methods
    }
}
