using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// This class caches information. It deletes this information after the application is closed
    /// </summary>
    public class Buffer
    {
        //Current loaded level and current loaded background
        private static GameplayLevel currentLevel;
        /// <summary>
        /// Static fields are shared across scenes and stay null until something assigns them.
        /// </summary>
        private static Sprite currentSpriteBackground;

        public static GameplayLevel CurrentLevel { get => currentLevel; set => currentLevel = value; }
        public static Sprite CurrentSpriteBackground { get => currentSpriteBackground; set => currentSpriteBackground = value; }
    }
}
