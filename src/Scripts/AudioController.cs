/*
 * Keeps one AudioObject per sound key, plays them by key and scales each source's volume by the
 * current profile. Awake sets the static Instance, keeps the object across scene loads and
 * initializes every entry. Start calls Refresh, which reads ProfilesController.Instance, so that
 * controller must exist by then.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// Plays the game's sounds and keeps their volumes by the profile's settings; lives across scenes
    /// </summary>
    public class AudioController : MonoBehaviour
    {
        #region Fields
        private static AudioController instance;

        [SerializeField] private List<AudioObject> audioObjects = new List<AudioObject>();
        #endregion

        #region Properties
        public static AudioController Instance { get => instance; set => instance = value; }
        public List<AudioObject> AudioObjects { get => audioObjects; set => audioObjects = value; }
        #endregion

        #region Unity methods
        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            AudioObjects.ForEach(audioObject => audioObject.Initialize());
        }

        private void Start()
        {
            Refresh();
        }
        #endregion

        #region Main methods
        public void PlaySound(AudioKey key)
        {
            // Find gives null for a key with no entry, and reading Source then throws
            // NullReferenceException.
            AudioObjects.Find(audioObject => audioObject.Key == key).Source.Play();
        }

        public void Refresh()
        {
            Profile profile = ProfilesController.Instance.CurrentProfile;
            foreach (AudioObject audioObject in AudioObjects)
            {
                bool isTrack = audioObject.Key >= AudioKey.TitleTrack && audioObject.Key <= AudioKey.GameplayTrack4;
                // e.g. an entry volume of 0.8 with a music volume of 0.5 plays a track at 0.4.
                audioObject.Source.volume = audioObject.Volume * (isTrack ? profile.MusicVolumeValue : profile.SoundVolumeValue);
            }
        }
        #endregion
    }
}
