/*
 * Serializable UnityEvent taking one object argument, so the inspector can store it.
 */
using System;
using UnityEngine.Events;

namespace Solitaire
{
    [Serializable]
    public class Event : UnityEvent<object>
    {
    }
}
