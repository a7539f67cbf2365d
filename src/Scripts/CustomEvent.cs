/*
 * Pairs a string name with a parameterless UnityEvent so a named event can be edited in the
 * inspector as a serialized field or list entry.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Solitaire
{
    [Serializable]
    public class CustomEvent
    {
        #region Fields
        [SerializeField]
        private string name;

        [Space]
        [SerializeField]
        private UnityEvent mainEvent = null;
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
        public UnityEvent MainEvent
        {
            get
            {
                return mainEvent;
            }
            set
            {
                mainEvent = value;
            }
        }
        #endregion
    }
}
