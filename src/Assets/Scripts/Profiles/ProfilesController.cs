/*
 * Keeps one live controller that, on Awake, loads every player profile from Profiles.xml in the
 * persistent data folder and then fills the profile buttons from the list. If no file exists, it
 * builds a single default profile instead. Other code reads CurrentProfile and calls
 * SaveProfilesData to write the whole set back. SelectProfile changes the current name, saves and
 * redraws the buttons. Building the default profile reads counts and catalogues from
 * Game.Instance, so the Game object must already have run its Awake when no save file exists.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using UnityEngine;

namespace Solitaire
{
    public class ProfilesController : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; each controller that awakes replaces the previous reference.
        /// </summary>
        private static ProfilesController instance;

        [Space][SerializeField] private ProfilesData profilesData;
        /// <summary>
        /// Each id gets one not-yet-shown entry in a new profile's ComicsShowedStates, in this
        /// order.
        /// </summary>
        [Space][SerializeField] private List<int> comicsIds = new List<int> { 1, 2, 3, 4, 5 };
        [Space][SerializeField] private List<ProfileButton> profileButtons = new List<ProfileButton>();

        public static ProfilesController Instance { get => instance; set => instance = value; }
        public ProfilesData ProfilesData { get => profilesData; set => profilesData = value; }
        public List<int> ComicsIds { get => comicsIds; set => comicsIds = value; }
        public List<ProfileButton> ProfileButtons { get => profileButtons; set => profileButtons = value; }
        /// <summary>
        /// Looked up again on every read from the stored name, so it follows SelectProfile at once.
        /// </summary>
        public Profile CurrentProfile => ProfilesData.GetProfile(ProfilesData.CurrentProfileName);

        // DataContractSerializer writes the [Serializable] classes field by field, the Dictionary of WorldData included
        private static DataContractSerializer Serializer => new DataContractSerializer(typeof(ProfilesData));
        /// <summary>
        /// Awake reads this file and SaveProfilesData overwrites it, so both always use the same
        /// path.
        /// </summary>
        private static string FilePath => Path.Combine(Application.persistentDataPath, "Profiles.xml");

        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            // When a file exists, its contents replace the data wholesale. If ReadObject throws on
            // a bad file, Awake stops before the buttons are shown.
            if (File.Exists(FilePath))
            {
                using (FileStream stream = File.OpenRead(FilePath))
                {
                    ProfilesData = (ProfilesData)Serializer.ReadObject(stream);
                }
            }
            else
            {
                ProfilesData = CreateProfilesData();
            }

            // Runs after ProfilesData is set on either path, because the buttons read the profiles
            // list.
            ShowProfileButtons();
        }

        private void ShowProfileButtons()
        {
            // Buttons match profiles by index. For example, with three buttons and one profile,
            // button 0 gets the profile and buttons 1 and 2 are deinitialized. Profiles past the
            // last button get no button.
            for (int i = 0; i < ProfileButtons.Count; i++)
            {
                if (i < ProfilesData.Profiles.Count)
                {
                    ProfileButtons[i].Initialize(ProfilesData.Profiles[i]);
                }
                else
                {
                    ProfileButtons[i].Deinitialize();
                }
            }
        }

        private ProfilesData CreateProfilesData()
        {
            Profile profile = new Profile { Name = "Player", MaximumAvailableWorld = 1, CurrentWorld = 1, MaximumAvailableLevel = 1, CurrentLevel = 1, SelectedShirtIndex = 1, SelectedSuitIndex = 1, MusicVolumeValue = 1, SoundVolumeValue = 1 };

            // Adds one zero balance for each enum value from 0 up to, but not including,
            // EnumCount.
            for (int i = 0; i < (int)CurrencyTypes.EnumCount; i++)
            {
                profile.Currencies.Add(new Currency((CurrencyTypes)i, 0));
            }
            // With Game's defaults of 5 worlds and 40 levels, this makes 5 WorldData of 40
            // LevelData each. The second argument is true only for world 1, and only for level 1
            // of world 1.
            for (int w = 1; w <= Game.Instance.WorldCount; w++)
            {
                List<LevelData> levels = new List<LevelData>();
                for (int l = 1; l <= Game.Instance.LevelInWorldCount; l++)
                {
                    levels.Add(new LevelData(l, w == 1 && l == 1, 0, false));
                }
                profile.WorldsData.Add(new WorldData(w, w == 1, levels));
            }
            for (int i = 0; i < Game.Instance.InventoryItemsData.Count; i++)
            {
                profile.CollectedItems.Add(new AchievedObject(Game.Instance.InventoryItemsData[i].Id, false));
            }
            // One zero per skill, added by index, so this list lines up with the order of
            // Game.SkillsData.
            for (int i = 0; i < Game.Instance.SkillsData.Count; i++)
            {
                profile.SkillsCooldownTime.Add(0);
            }
            for (int i = 0; i < ComicsIds.Count; i++)
            {
                profile.ComicsShowedStates.Add(new AchievedObject(ComicsIds[i], false));
            }

            // The only profile becomes the current one, so CurrentProfile finds it by name.
            return new ProfilesData { Profiles = new List<Profile> { profile }, CurrentProfileName = profile.Name };
        }

        /// <summary>
        /// File.Create truncates an existing file, so every save writes the full set of profiles,
        /// not only the current one.
        /// </summary>
        public void SaveProfilesData()
        {
            using (FileStream stream = File.Create(FilePath))
            {
                Serializer.WriteObject(stream, ProfilesData);
            }
        }

        public void SelectProfile(string name)
        {
            // The name is stored as given and saved at once, so the choice survives a restart.
            ProfilesData.CurrentProfileName = name;
            SaveProfilesData();
            ShowProfileButtons();
        }
    }
}
