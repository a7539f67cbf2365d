/*
 * Serializable pairing of a string name with a GameObject reference, for entries edited in the
 * inspector.
 */
using System;
using UnityEngine;

namespace Solitaire
{
    [Serializable]
    public class NamedObject
    {
        #region Fields
        [Space]
        [SerializeField]
        private string name;

        [Space]
        [SerializeField]
        private GameObject mainObject = null;
        #endregion

        #region Properties
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        public GameObject MainObject
        {
            get
            {
                return mainObject;
            }
            set
            {
                mainObject = value;
            }
        }
        #endregion
    }
}
