/*
 * Picks the map background sprite for the profile's current world and slides the image left as the
 * current level rises. Both are reapplied on every enable, so returning to the map reflects any
 * change of world or level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Solitaire
{
    /// <summary>
    /// An additional class to control what background to select in the Map.
    /// This is related to level of complexity
    /// </summary>
    public class BackgroundController : MonoBehaviour
    {
        [SerializeField] private Image bakcgroundImage;
        [SerializeField] private List<Sprite> backgrounds;

        public Image BackgroundImage { get => bakcgroundImage; set => bakcgroundImage = value; }
        public List<Sprite> Backgrounds { get => backgrounds; set => backgrounds = value; }

        void Start()
        {
            // Worlds count from 1, so world 1 uses element 0, and the list needs at least as many
            // sprites as there are worlds.
            BackgroundImage.sprite = Backgrounds[ProfilesController.Instance.CurrentProfile.CurrentWorld - 1];
            // The x position is 500 - 25 × (level - 1): level 1 gives 500 and level 5 gives 400.
            BackgroundImage.transform.localPosition = Vector3.right * 500f + Vector3.left * (25 * (ProfilesController.Instance.CurrentProfile.CurrentLevel - 1));
        }

        void OnEnable()
        {
            BackgroundImage.sprite = Backgrounds[ProfilesController.Instance.CurrentProfile.CurrentWorld - 1];
            BackgroundImage.transform.localPosition = Vector3.right * 500f + Vector3.left * (25 * (ProfilesController.Instance.CurrentProfile.CurrentLevel - 1));
        }
    }
}
