/*
 * Shows a localized game logo. Start first picks the sprite from the Logos list whose Key equals
 * the current language. LoadLogo may then replace it with a gameLogo.png found in that language's
 * Localization folder under the data path. A sprite already held in CurrentLogo takes precedence,
 * and then no file is read.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Solitaire
{
    public class LogoController : MonoBehaviour
    {
        #region Fields
        [HideInInspector]
        private Sprite currentLogo = null;

        [SerializeField]
        private List<LogoObject> logos;

        [Space]
        [SerializeField]
        private Image currentImage = null;
        #endregion

        #region Properties
        public Sprite CurrentLogo
        {
            get
            {
                return currentLogo;
            }
            set
            {
                currentLogo = value;
            }
        }
        public List<LogoObject> Logos
        {
            get
            {
                return logos;
            }
            set
            {
                logos = value;
            }
        }
        public Image CurrentImage
        {
            get
            {
                return currentImage;
            }
            set
            {
                currentImage = value;
            }
        }
        #endregion

        #region Unity methods
        private void Start()
        {
            // The loop has no break, so if several entries share the key the last one wins; with
            // no match the Image keeps its current sprite.
            for (int i = 0; i < Logos.Count; i++)
            {
                if (Logos[i].Key == Game.Instance.Language)
                {
                    CurrentImage.sprite = Logos[i].Image;
                }
            }

            StartCoroutine(LoadLogo());
        }
        #endregion

        #region Main methods
        private IEnumerator LoadLogo()
        {
            if (CurrentLogo != null)
            {
                CurrentImage.sprite = CurrentLogo;
            }
            else
            {
                // Without the folder or the file, the list choice from Start stays on screen.
                if (Directory.Exists(Application.dataPath + "/Resources/Localization/" + Game.Instance.Language + "/"))
                {
                    string currentLogoPath = Application.dataPath + "/Resources/Localization/" + Game.Instance.Language + "/" + "gameLogo.png";

                    if (File.Exists(currentLogoPath))
                    {
                        using (WWW www = new WWW("file:///" + currentLogoPath))
                        {
                            yield return www;

                            // The whole texture becomes the sprite, with its pivot at the
                            // bottom-left corner and 10 pixels per unit. It is cached in
                            // CurrentLogo.
                            CurrentLogo = Sprite.Create(www.texture, new Rect(0f, 0f, www.texture.width, www.texture.height), Vector2.zero, 10f);

                            CurrentImage.sprite = CurrentLogo;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
