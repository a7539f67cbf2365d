/*
 * Drives one level button on the world map. Initialize reads the profile's saved data for this
 * level in the current world and loads the level's XML definition from Resources to learn whether
 * it holds an item. It then picks the lock, ready or done look and the number of stars to show.
 * RequestLoadLevel works only for an open level: it records the level as current in the profile
 * and then loads the gameplay scene.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using UnityEngine.UI;

namespace Solitaire
{
    /// <summary>
    /// The main class of the map level. It contains all nessessary info about current level
    /// </summary>
    public class MapLevel : MonoBehaviour
    {
        /// <summary>
        /// This is the level number within the world, used both to look up saved data and to build
        /// the resource path; with world 2 and Id 7 the definition is read from Levels/World
        /// 2/Level 7.
        /// </summary>
        [SerializeField] public int id;
        [SerializeField] [Space] private LevelData levelData;
        [SerializeField] [Space] private Image mainImage;
        [SerializeField] [Space] private Sprite lockIconSprite;
        [SerializeField] [Space] private Sprite readyIconSprite;
        [SerializeField] [Space] private Sprite doneIconSprite;
        [SerializeField] [Space] private GameObject itemIconObject;
        [SerializeField] [Space] private TMP_Text levelText;
        [SerializeField] [Space] private List<GameObject> starsObjects;
        [SerializeField] [Space] private bool available;

        public int Id { get => id; set => id = value; }
        public LevelData LevelData { get => levelData; set => levelData = value; }
        public Image MainImage { get => mainImage; set => mainImage = value; }
        public Sprite LockIconSprite { get => lockIconSprite; set => lockIconSprite = value; }
        public Sprite ReadyIconSprite { get => readyIconSprite; set => readyIconSprite = value; }
        public Sprite DoneIconSprite { get => doneIconSprite; set => doneIconSprite = value; }
        public GameObject ItemIconObject { get => itemIconObject; set => itemIconObject = value; }
        public TMP_Text LevelText { get => levelText; set => levelText = value; }
        public List<GameObject> StarsObjects { get => starsObjects; set => starsObjects = value; }
        public bool Available { get => available; set => available = value; }

        void Start()
        {
            Initialize();
        }

        /// <summary>
        /// Method to initialize new level with default parameters and update local references
        /// </summary>
        public void Initialize()
        {
            //Updating load info about current state
            LevelData = ProfilesController.Instance.CurrentProfile.GetLevelData(ProfilesController.Instance.CurrentProfile.CurrentWorld, Id);

            //Updating references for GameplayLevel
            GameplayLevel gameplayLevel = (GameplayLevel)new XmlSerializer(typeof(GameplayLevel)).Deserialize(new StringReader(Resources.Load<TextAsset>("Levels/World " + ProfilesController.Instance.CurrentProfile.CurrentWorld + "/Level " + Id).ToString()));
            // Openness comes only from the saved LevelData. The XML definition is used here only
            // for its item id, where 0 means no item, and the item icon shows only when an item
            // exists and the profile has not yet achieved it.
            Available = LevelData.IsOpen;

            //Active items if it is exist in this level
            if(gameplayLevel.ObjectIDInLevel != 0 && !ProfilesController.Instance.CurrentProfile.GetItemStateWithId(gameplayLevel.ObjectIDInLevel).Achieved)
                ItemIconObject.SetActive(true);
            else
                ItemIconObject.SetActive(false);

            //Update all references about this level depending on its state (number, icon, enable stars etc.)
            if (!Available)
            {
                // Locked levels hide both the number and all the stars.
                MainImage.sprite = LockIconSprite;
                LevelText.gameObject.SetActive(false);

                for (int i = 0; i < StarsObjects.Count; i++)
                    StarsObjects[i].SetActive(false);
            }
            else if (ProfilesController.Instance.CurrentProfile.MaximumAvailableWorld == ProfilesController.Instance.CurrentProfile.CurrentWorld && ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel == Id)
            {
                // This branch is reached only for the profile's furthest level,
                // MaximumAvailableLevel in MaximumAvailableWorld, which can be open but not yet
                // passed, so it may get the ready icon instead of the done one.
                if (LevelData.IsPassed)//If this level is already passed -> it gets the done icon
                {
                    MainImage.sprite = DoneIconSprite;
                    LevelText.text = Id.ToString();
                    LevelText.gameObject.SetActive(true);

                    // All stars are hidden first so a repeated Initialize leaves no stale stars,
                    // and then the first StarsCount are shown, which must not exceed
                    // StarsObjects.Count. For example, StarsCount 2 with three star objects shows
                    // the first two.
                    for (int i = 0; i < StarsObjects.Count; i++)
                        StarsObjects[i].SetActive(false);

                    for (int i = 0; i < LevelData.StarsCount; i++)
                        StarsObjects[i].SetActive(true);
                }
                else//This level jut not passed
                {
                    MainImage.sprite = ReadyIconSprite;
                    LevelText.text = Id.ToString();
                    LevelText.gameObject.SetActive(true);

                    for (int i = 0; i < StarsObjects.Count; i++)
                        StarsObjects[i].SetActive(false);
                }
            }
            else//All levels that already passed
            {
                // Any other open level is treated as passed, so it shows the done icon, its number
                // and its earned stars.
                MainImage.sprite = DoneIconSprite;
                LevelText.text = Id.ToString();
                LevelText.gameObject.SetActive(true);

                for (int i = 0; i < StarsObjects.Count; i++)
                    StarsObjects[i].SetActive(false);

                for (int i = 0; i < LevelData.StarsCount; i++)
                    StarsObjects[i].SetActive(true);
            }
        }

        //Action when player clicks this button
        public void RequestLoadLevel()
        {
            if (Available)
            {
                AudioController.Instance.PlaySound(AudioKey.Click1);
                // CurrentLevel is set before the scene load so code running afterwards reads this
                // level; BackgroundController also offsets the map background by it.
                ProfilesController.Instance.CurrentProfile.CurrentLevel = Id;
                ScenesController.LoadSceneAsync(Scenes.Gameplay);
            }
        }
    }
}
