/*
 * Drives one entry in a profile list by filling it from a Profile, clearing it, and forwarding its
 * stored name to ProfilesController.Instance. Initialize and Deinitialize switch the same object
 * between a shown, filled state and a hidden, blank state. Highlighting compares the stored name
 * with the controller's current profile name at the moment Initialize runs.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

namespace Solitaire
{
    public class ProfileButton : MonoBehaviour
    {
        #region Variables

        #region Inspector Variables

        [SerializeField] private string profileName;

        [Space]
        [SerializeField] private Image profileButtonImage;
        [SerializeField] private TMP_Text profileButtonText;

        [Space]
        [SerializeField] private Color normalProfileColor;
        [SerializeField] private Color selectedProfileColor;

        #endregion

        #region Properties

        public string ProfileName { get => profileName; set => profileName = value; }
        public Image ProfileButtonImage { get => profileButtonImage; set => profileButtonImage = value; }
        public TMP_Text ProfileButtonText { get => profileButtonText; set => profileButtonText = value; }
        public Color NormalProfileColor { get => normalProfileColor; set => normalProfileColor = value; }
        public Color SelectedProfileColor { get => selectedProfileColor; set => selectedProfileColor = value; }

        #endregion

        #region Temp Variables



        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// The text color is set only here, so a later change of the current profile leaves it
        /// unchanged until Initialize runs again.
        /// </summary>
        public void Initialize(Profile profile)
        {
            ProfileName = profile.Name;
            ProfileButtonText.text = profile.Name;
            // With current profile "A", a button for "A" gets SelectedProfileColor and a button
            // for "B" gets NormalProfileColor, by case-sensitive string equality.
            ProfileButtonText.color = ProfilesController.Instance.ProfilesData.CurrentProfileName == ProfileName ? SelectedProfileColor : NormalProfileColor;

            gameObject.SetActive(true);
        }

        /// <summary>
        /// Reverses Initialize, leaving the text blank, normally colored and the object inactive,
        /// so the instance can be filled again.
        /// </summary>
        public void Deinitialize()
        {
            ProfileName = string.Empty;
            ProfileButtonText.text = "";
            ProfileButtonText.color = NormalProfileColor;

            gameObject.SetActive(false);
        }

        #endregion

        #region Events Methods

        public void SelectProfile()
        {
            // Sends the name stored by the last Initialize or Deinitialize, and changes no color
            // itself.
            ProfilesController.Instance.SelectProfile(ProfileName);
        }

        #endregion
    }
}
