using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// Marks a window: while its object is active a window is open (Game.AnyWindowActive)
    /// </summary>
    public class Window : MonoBehaviour
    {
    }
}
