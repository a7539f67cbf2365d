/*
 * Serializable settings for one skill: its id, the icons for its active and inactive states, a
 * cooldown time and a flag for whether it is an active skill. Each property reads or writes its
 * field without checks.
 */
using System;
using UnityEngine;

namespace Solitaire
{
    [Serializable]
    public class SkillData
    {
        [Space]
        [SerializeField] private int id = 0;
        [Space]
        [SerializeField] private Sprite activeStateSkillIcon = null;
        [Space]
        [SerializeField] private Sprite noActiveStateSkillIcon = null;
        /// <summary>
        /// Stored as a plain int with no unit fixed here, so the code that reads it sets how it is
        /// counted.
        /// </summary>
        [Space]
        [SerializeField] private int cooldownTime = 0;
        [Space]
        [SerializeField] private bool isActiveSkill = false;

        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        public Sprite ActiveStateSkillIcon
        {
            get { return activeStateSkillIcon; }
            set { activeStateSkillIcon = value; }
        }
        public Sprite NoActiveStateSkillIcon
        {
            get { return noActiveStateSkillIcon; }
            set { noActiveStateSkillIcon = value; }
        }
        public int CooldownTime
        {
            get { return cooldownTime; }
            set { cooldownTime = value; }
        }
        public bool IsActiveSkill
        {
            get => isActiveSkill;
            set => isActiveSkill = value;
        }
    }
}
