using System.Collections.Generic;
using TaldeNor.DesignPatterns;

namespace TaldeNor.Audio
{
    /// <summary>
    /// Plays the game's sounds by name. Sound effects and music have a volume each, from 0 to 1.
    /// </summary>
    public class AudioManager : Singleton<AudioManager>
    {
        #region Properties

        public float VolumeSoundFX = 1f;
        public float VolumeMusic = 1f;

        /// <summary>
        /// The sounds playing now, with their own volume; a sound that does not loop ends when it
        /// has played, which no sound here waits for.
        /// </summary>
        private Dictionary<string, float> _playingSounds = new Dictionary<string, float>();

        #endregion Properties

        #region Public methods

        public void PlayAudio(string sound, bool loop, float volume, float delaySeconds)
        {
            if (loop)
            {
                _playingSounds[sound] = volume;
            }
        }

        public void StopAudio(string sound)
        {
            _playingSounds.Remove(sound);
        }

        #endregion Public methods
    }
}
