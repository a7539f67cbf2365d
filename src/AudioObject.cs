using System;
using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// Class for store all sound object and it current state of sounds settings
    /// </summary>
    [Serializable]
    public class AudioObject
    {
        [SerializeField] private AudioKey key;
        [SerializeField] private AudioSource source;
        [SerializeField] private float volume;

        public AudioKey Key { get => key; set => key = value; }
        public AudioSource Source { get => source; set => source = value; }
        public float Volume { get => volume; set => volume = value; }

        /// <summary>
        /// Store the default volume of the audio source
        /// </summary>
        public void Initialize()
        {
            // Captures the source's volume as the baseline. Call this before anything changes
            // Source.volume, or the changed value is stored instead.
            Volume = Source.volume;
        }
    }
}
