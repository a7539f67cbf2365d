/*
 * Describes one tutorial dialog as an ordered list of steps and walks through them, sending each
 * step to DialogsController.Instance.ShowStep. Initialize must run first to reset to the first
 * step. IncreaseStep and DecreaseStep then move one step at a time, and IsAvailable decides from
 * the current profile whether the page may be shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    [Serializable]
    public class DialogPage
    {
        [SerializeField] private string key;
        [SerializeField] private int id;
        [SerializeField] private int levelIdToAvailable;
        [SerializeField] private bool autoplay = false;
        [Space]
        [SerializeField] private List<DialogStep> dialogSteps = new List<DialogStep>();
        [Space]
        [SerializeField] private int currentStep = 0;

        public string Key
        {
            get { return key; }
            set { key = value; }
        }
        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        public int LevelIdToAvailable
        {
            get { return levelIdToAvailable; }
            set { levelIdToAvailable = value; }
        }
        public bool Autoplay
        {
            get { return autoplay; }
            set { autoplay = value; }
        }
        public List<DialogStep> DialogSteps
        {
            get { return dialogSteps; }
            set { dialogSteps = value; }
        }
        public int CurrentStep
        {
            get { return currentStep; }
            // Negative values are clamped to 0, so DecreaseStep at the first step shows that step
            // again.
            set
            {
                currentStep = value;
                if(currentStep < 0)
                {
                    currentStep = 0;
                }
            }
        }

        /// <summary>
        /// Needs at least one step, since step 0 is shown straight away.
        /// </summary>
        public void Initialize()
        {
            CurrentStep = 0;
            DialogsController.Instance.ShowStep(DialogSteps[CurrentStep]);
        }

        /// <summary>
        /// At the last step the counter moves one past the end and false is returned without
        /// showing anything. With three steps, moving on from step 2 gives 3 and false.
        /// </summary>
        public bool IncreaseStep()
        {
            CurrentStep++;
            if (CurrentStep < DialogSteps.Count)
            {
                DialogsController.Instance.ShowStep(DialogSteps[CurrentStep]);
                return true;
            }
            return false;
        }

        public bool DecreaseStep()
        {
            CurrentStep--;
            DialogsController.Instance.ShowStep(DialogSteps[CurrentStep]);
            return true;
        }

        /// <summary>
        /// True once the profile's highest available level reaches LevelIdToAvailable and the
        /// profile holds no tutorial state for this Id. With LevelIdToAvailable 5, levels 5 and up
        /// qualify.
        /// </summary>
        public bool IsAvailable()
        {
            return ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel >= LevelIdToAvailable && ProfilesController.Instance.CurrentProfile.GetTutorialPagesOnMapStatesWithId(Id) == null;
        }

        public void AddDialogStep(DialogStep step)
        {
            DialogSteps.Add(step);
        }
    }
}
