/*
 * A serializable wrapper around a list of Objective that starts empty rather than null, so callers
 * can iterate over it or add to it before any data is loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// The objectives of one world
    /// </summary>
    [Serializable]
    public class WorldObjective
    {
        #region Fields
        [SerializeField] private List<Objective> objectives = new List<Objective>();
        #endregion

        #region Properties
        public List<Objective> Objectives { get => objectives; set => objectives = value; }
        #endregion
    }
}
