/*
 * Fills one world button on the map with its lock state, localized name, star total and count of
 * completed objectives. Initialize combines the profile's saved WorldData for this world with the
 * game's WorldObjective list, giving each objective the counter that matches its type.
 * RequestLoadWorld works only for an open world: it stores the world as current in the profile and
 * then asks the map controller to show levels.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Solitaire
{
    /// <summary>
    /// The main class of the map world. It contains all nessessary info about current world
    /// </summary>
    public class MapWorld : MonoBehaviour
    {
        [SerializeField] public int id;
        [SerializeField] [Space] private bool available;
        [SerializeField] [Space] private Image lockImage;
        [SerializeField] [Space] private Sprite lockStateSprite;
        [SerializeField] [Space] private Sprite unlockStateSprite;
        [SerializeField] [Space] private TMP_Text worldNameText;
        [SerializeField] [Space] private TMP_Text starsCountText;
        [SerializeField] [Space] private TMP_Text objectivesCountText;

        public int Id { get => id; set => id = value; }
        public bool Available { get => available; set => available = value; }
        public Image LockImage { get => lockImage; set => lockImage = value; }
        public Sprite LockStateSprite { get => lockStateSprite; set => lockStateSprite = value; }
        public Sprite UnlockStateSprite { get => unlockStateSprite; set => unlockStateSprite = value; }
        public TMP_Text WorldNameText { get => worldNameText; set => worldNameText = value; }
        public TMP_Text StarsCountText { get => starsCountText; set => starsCountText = value; }
        public TMP_Text ObjectivesCountText { get => objectivesCountText; set => objectivesCountText = value; }

        void Start()
        {
            Initialize();
        }

        /// <summary>
        /// Method to initialize new world with default parameters and update local references
        /// </summary>
        public void Initialize()
        {
            WorldData worldData = ProfilesController.Instance.CurrentProfile.GetWorldData(id);
            WorldObjective worldObjective = Game.Instance.GetWorldObjective(id);

            // The star total is summed from the per-level counts, not from StarsCollectedCount,
            // which is used only for the CollectStars objective.
            int starsCount = 0;
            int completedObjectivesCount = 0;
            // Availability comes only from the saved IsOpen flag, and objectives and stars do not
            // affect it.
            Available = worldData.IsOpen;

            //Update this world references
            for (int i = 0; i < worldData.LevelsData.Count; i++)
                starsCount += worldData.LevelsData[i].StarsCount;

            // Every type except MakeComboOf passes 0 as the second argument of Achieved. Types not
            // handled here never count as completed but still count toward the total shown.
            for (int i = 0; i < worldObjective.Objectives.Count; i++)
            {
                if (worldObjective.Objectives[i].Type == ObjectiveTypes.CollectStars)
                {
                    if (worldObjective.Objectives[i].Achieved(worldData.StarsCollectedCount, 0))
                        completedObjectivesCount++;
                }
                else if (worldObjective.Objectives[i].Type == ObjectiveTypes.CollectCoins)
                {
                    if (worldObjective.Objectives[i].Achieved(worldData.CoinsCollectedCount, 0))
                        completedObjectivesCount++;
                }
                else if (worldObjective.Objectives[i].Type == ObjectiveTypes.FindItems)
                {
                    if (worldObjective.Objectives[i].Achieved(worldData.ItemsFoundCount, 0))
                        completedObjectivesCount++;
                }
                else if (worldObjective.Objectives[i].Type == ObjectiveTypes.MakeCombo)
                {
                    if (worldObjective.Objectives[i].Achieved(worldData.DoneComboCount, 0))
                        completedObjectivesCount++;
                }
                else if (worldObjective.Objectives[i].Type == ObjectiveTypes.MakeComboOf)
                {
                    // MakeComboOf adds up the entries whose key is at least ExtraParameter and
                    // also passes that parameter on. For example, DoneComboOfCount {3:2, 4:1, 5:4}
                    // with ExtraParameter 4 gives 1 + 4 = 5.
                    List<int> allIndexes = new List<int>(worldData.DoneComboOfCount.Keys);
                    int counter = 0;

                    for (int j = 0; j < allIndexes.Count; j++)
                    {
                        if(allIndexes[j] >= worldObjective.Objectives[i].ExtraParameter)
                        {
                            counter += worldData.DoneComboOfCount[allIndexes[j]];
                        }
                    }

                    if (worldObjective.Objectives[i].Achieved(counter, worldObjective.Objectives[i].ExtraParameter))
                        completedObjectivesCount++;
                }
                else if (worldObjective.Objectives[i].Type == ObjectiveTypes.UseSkills)
                {
                    if (worldObjective.Objectives[i].Achieved(worldData.SkillsUsedCount, 0))
                        completedObjectivesCount++;
                }
            }

            //Update visual representation
            if (!Available)
                LockImage.sprite = LockStateSprite;
            else
                LockImage.sprite = UnlockStateSprite;

            // The regex replaces "%s", together with a period that directly follows it, with the
            // world number, so for world 3 "World %s." becomes "World 3".
            WorldNameText.text = Localizator.GetRegexText("world_window_name", "%s", id.ToString());
            // For 45 stars the text reads "45/120".
            StarsCountText.text = starsCount + "/120";
            // Shows completed objectives over the total, so 2 of 5 gives "2/5".
            ObjectivesCountText.text = completedObjectivesCount + "/" + worldObjective.Objectives.Count;
        }

        //Action when player clicks this button
        public void RequestLoadWorld()
        {
            if (Available)
            {
                // CurrentWorld is stored before EnableLevels runs; MapLevel.Initialize and
                // BackgroundController read it to pick the world's saved data and background.
                ProfilesController.Instance.CurrentProfile.CurrentWorld = Id;
                MapController.Instance.EnableLevels(true);
            }
        }
    }
}
