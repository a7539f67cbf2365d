/*
 * Serializable pairing of a string key with a Sprite, for entries edited in the inspector.
 */
using UnityEngine;

namespace Solitaire
{
    [System.Serializable]
    public class LogoObject
    {
        #region Fields
        [SerializeField]
        private string key;

        [SerializeField]
        private Sprite image = null;
        #endregion

        #region Properties
        /// <summary>
        /// Key has no setter, so only serialized data can give it a value.
        /// </summary>
        public string Key
        {
            get
            {
                return key;
            }
        }
        public Sprite Image
        {
            get
            {
                return image;
            }
            set
            {
                image = value;
            }
        }
        #endregion
    }
}
