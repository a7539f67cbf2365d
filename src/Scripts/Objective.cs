/*
 * Describes a goal as a type plus two integer thresholds and checks whether measured values reach
 * both of them.
 */
using System;
using UnityEngine;

namespace Solitaire
{
    [Serializable]
    public class Objective
    {
        #region Fields
        [Space]
        [SerializeField]
        private ObjectiveTypes type;

        [Space]
        [SerializeField]
        private int parameter = 0;

        [Space]
        [SerializeField]
        private int extraParameter = 0;
        #endregion

        #region Properties
        public ObjectiveTypes Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }
        public int Parameter
        {
            get
            {
                return parameter;
            }
            set
            {
                parameter = value;
            }
        }
        public int ExtraParameter
        {
            get
            {
                return extraParameter;
            }
            set
            {
                extraParameter = value;
            }
        }
        #endregion

        #region Main methods
        /// <summary>
        /// Both thresholds must be met. With Parameter 100 and ExtraParameter 2, Achieved(120, 1)
        /// is false and Achieved(100, 2) is true. The arguments hide the fields of the same name,
        /// so the thresholds are read through the properties. An omitted extraParameter is 0, which
        /// passes only when ExtraParameter is 0 or below.
        /// </summary>
        public bool Achieved(int parameter, int extraParameter = 0)
        {
            return parameter >= Parameter && extraParameter >= ExtraParameter;
        }
        #endregion
    }
}
