/*
 * Holds fixed card size and card movement and rotation values, exposed to the rest of the game as
 * read-only static properties.
 */
using UnityEngine;

namespace Solitaire
{
    public class Constants
    {
        #region Static fields and properties
        /// <summary>
        /// Width 93, height 140; Vector2 is a struct, so the getter returns a copy and callers
        /// cannot change the stored size.
        /// </summary>
        private static Vector2 cardSize = new Vector2(93, 140);
        public static Vector2 CardSize
        {
            get
            {
                return cardSize;
            }
        }

        /// <summary>
        /// Const values are baked into each getter, so changing them means editing and recompiling
        /// this class.
        /// </summary>
        private const float cardMoveTime = 0.35f;
        public static float CardMoveTime
        {
            get
            {
                return cardMoveTime;
            }
        }

        private const float cardMoveSpeed = 15f;
        public static float CardMoveSpeed
        {
            get
            {
                return cardMoveSpeed;
            }
        }

        private const float cardRotationTime = 0.25f;
        public static float CardRotationTime
        {
            get
            {
                return cardRotationTime;
            }
        }

        private const float cardRotationSpeed = 15f;
        public static float CardRotationSpeed
        {
            get
            {
                return cardRotationSpeed;
            }
        }
        #endregion
    }
}
