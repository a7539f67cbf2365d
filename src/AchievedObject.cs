using System;
using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// This class is used to store information about opened items
    /// </summary>
    [Serializable]
    public class AchievedObject
    {
        //the item id and the item opened itself or not
        [SerializeField] private int id;
        [SerializeField] private bool achieved;

        public int Id { get => id; set => id = value; }
        public bool Achieved { get => achieved; set => achieved = value; }

        /// <summary>
        /// The empty constructor leaves id at 0 and achieved at false until both are assigned.
        /// </summary>
        public AchievedObject()
        {

        }

        public AchievedObject(int id, bool achieved)
        {
            Id = id;
            Achieved = achieved;
        }
    }
}
