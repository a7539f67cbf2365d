/*
 * Serializable container for all saved profiles and the name of the one in use, with lookups by
 * name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    [Serializable]
    public class ProfilesData
    {
        [Space]
        [SerializeField] private List<Profile> profiles;
        [Space]
        [SerializeField] private string currentProfileName;

        public List<Profile> Profiles
        {
            get { return profiles; }
            set { profiles = value; }
        }
        public string CurrentProfileName
        {
            get { return currentProfileName; }
            set { currentProfileName = value; }
        }

        public ProfilesData()
        {

        }

        /// <summary>
        /// Scans in list order and returns the first profile whose Name equals name by ordinal,
        /// case-sensitive comparison, or null if none matches.
        /// </summary>
        public Profile GetProfile(string name)
        {
            for (int i = 0; i < Profiles.Count; i++)
            {
                if(Profiles[i].Name == name)
                {
                    return Profiles[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Uses the same scan as GetProfile but returns only whether a match exists.
        /// </summary>
        public bool HasProfileWithName(string name)
        {
            for (int i = 0; i < Profiles.Count; i++)
            {
                if (Profiles[i].Name == name)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
