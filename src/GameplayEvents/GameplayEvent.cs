/*
 * Holds a named event whose listeners sit in seven delegate fields, one per DelegatesTypes kind,
 * each invoked with no arguments. Initialize subscribes an empty handler to every field so that
 * Invoke does not call a null delegate, so call it before the first Invoke. AddEvent and
 * RemoveEvent attach or detach listeners, picking the field either from the runtime type of the
 * passed object or from an explicit DelegatesTypes value. Both Invoke overloads fire one field and
 * share the isTriggered and isRepeatable gate, so a non-repeatable event fires once until
 * IsTriggered is set back to false.
 */
using UnityEngine;

namespace Solitaire
{
    [System.Serializable]
    public class GameplayEvent
    {
        #region Private Members
        /// <summary>
        /// Label for the event; nothing in this class reads it, so it only identifies the event to
        /// outside code.
        /// </summary>
        [SerializeField] private string name = null;

        /// <summary>
        /// Selects which delegate field the parameterless Invoke fires. The matching
        /// DelegateEventType property has no access modifier and so is private; outside code
        /// chooses the kind through this serialized field or by calling Invoke(DelegatesTypes).
        /// </summary>
        [Space, SerializeField] private DelegatesTypes delegateEventType;

        /// <summary>
        /// Set to true by either Invoke overload once the gate is passed, even when the type is
        /// Empty. Because it is serialized, an event saved as already triggered and not repeatable
        /// will not fire until this is reset.
        /// </summary>
        [Space, SerializeField] private bool isTriggered = false;
        /// <summary>
        /// When true, the gate in both Invoke overloads is always open, so the event fires on every
        /// call whatever isTriggered holds.
        /// </summary>
        [Space, SerializeField] private bool isRepeatable;

        /// <summary>
        /// These fields start null and are not serialized, so they stay null until Initialize or
        /// AddEvent assigns them; invoking a null delegate throws NullReferenceException.
        /// </summary>
        [Space, HideInInspector] private VoidDelegate voidEvent = null;
        [HideInInspector] private BoolDelegate boolEvent = null;
        [HideInInspector] private IntDelegate intEvent = null;
        [HideInInspector] private StringDelegate stringEvent = null;
        [HideInInspector] private FloatDelegate floatEvent = null;
        [HideInInspector] private DoubleDelegate doubleEvent = null;
        [HideInInspector] private ObjectDelegate objectEvent = null;
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the name of the gameplay event.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets or sets the type of the delegate event.
        /// </summary>
        DelegatesTypes DelegateEventType
        {
            get { return delegateEventType; }
            set { delegateEventType = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="GameplayEvent"/> is triggered.
        /// </summary>
        /// <value><c>true</c> if is triggered; otherwise, <c>false</c>.</value>
        public bool IsTriggered
        {
            get { return isTriggered; }
            set { isTriggered = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="GameplayEvent"/> is repeatable.
        /// </summary>
        /// <value><c>true</c> if is repeatable; otherwise, <c>false</c>.</value>
        public bool IsRepeatable
        {
            get { return isRepeatable; }
            set { isRepeatable = value; }
        }

        /// <summary>
        /// Gets or sets the void event.
        /// </summary>
        public VoidDelegate VoidEvent
        {
            get { return voidEvent; }
            set { voidEvent = value; }
        }

        /// <summary>
        /// Gets or sets the bool event.
        /// </summary>
        public BoolDelegate BoolEvent
        {
            get { return boolEvent; }
            set { boolEvent = value; }
        }

        /// <summary>
        /// Gets or sets the int event.
        /// </summary>
        public IntDelegate IntEvent
        {
            get { return intEvent; }
            set { intEvent = value; }
        }

        /// <summary>
        /// Gets or sets the string event.
        /// </summary>
        public StringDelegate StringEvent
        {
            get { return stringEvent; }
            set { stringEvent = value; }
        }

        /// <summary>
        /// Gets or sets the float event.
        /// </summary>
        public FloatDelegate FloatEvent
        {
            get { return floatEvent; }
            set { floatEvent = value; }
        }

        /// <summary>
        /// Gets or sets the double event.
        /// </summary>
        public DoubleDelegate DoubleEvent
        {
            get { return doubleEvent; }
            set { doubleEvent = value; }
        }

        /// <summary>
        /// Gets or sets the object event.
        /// </summary>
        public ObjectDelegate ObjectEvent
        {
            get { return objectEvent; }
            set { objectEvent = value; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes components.
        /// </summary>
        public void Initialize()
        {
            // Stopper takes no parameters and returns void, and each delegate type accepts it, so
            // all seven types share that signature. Each call to Initialize adds another Stopper,
            // so two calls leave two empty handlers in every field, which has no visible effect.
            VoidEvent += Stopper;

            BoolEvent += Stopper;

            IntEvent += Stopper;

            StringEvent += Stopper;

            FloatEvent += Stopper;

            DoubleEvent += Stopper;

            ObjectEvent += Stopper;
        }

        /// <summary>
        /// Invoke event.
        /// </summary>
        public void Invoke()
        {
            // Gate: with IsRepeatable false, the first call finds IsTriggered false and fires, and
            // a second call finds it true and does nothing. With IsRepeatable true, every call
            // fires.
            if (IsTriggered == false || IsRepeatable)
            {
                // The flag is set before dispatch, so an exception thrown by a listener still
                // leaves the event marked as triggered.
                IsTriggered = true;

                // A DelegatesTypes value with no matching case falls out of the switch, so nothing
                // fires, but the event is already marked triggered.
                switch (DelegateEventType)
                {
                    // Empty marks the event as triggered without calling any listener.
                    case DelegatesTypes.Empty:
                        {
                            return;
                        }

                    case DelegatesTypes.Void:
                        {
                            // If no listener was ever added and Initialize was not called, this
                            // field is null and the call throws NullReferenceException. The same
                            // holds for each case below.
                            VoidEvent();

                            return;
                        }
                    case DelegatesTypes.Bool:
                        {
                            BoolEvent();

                            return;
                        }
                    case DelegatesTypes.Int:
                        {
                            IntEvent();

                            return;
                        }
                    case DelegatesTypes.String:
                        {
                            StringEvent();

                            return;
                        }
                    case DelegatesTypes.Float:
                        {
                            FloatEvent();

                            return;
                        }
                    case DelegatesTypes.Double:
                        {
                            DoubleEvent();

                            return;
                        }
                    case DelegatesTypes.Object:
                        {
                            ObjectEvent();
                            return;
                        }
                }
            }
        }

        /// <summary>
        /// Invoke by specified type.
        /// </summary>
        /// <param name="type">Type.</param>
        public void Invoke(DelegatesTypes type)
        {
            // Same gate as the parameterless Invoke; both overloads read and set the one
            // IsTriggered flag, so firing through either one blocks a non-repeatable event for
            // both.
            if (IsTriggered == false || IsRepeatable)
            {
                IsTriggered = true;

                // Dispatches on the argument instead of the serialized delegateEventType, so one
                // event can fire a different field per call; the serialized type is left
                // unchanged.
                switch (type)
                {
                    case DelegatesTypes.Empty:
                        {
                            return;
                        }

                    case DelegatesTypes.Void:
                        {
                            VoidEvent();

                            return;
                        }
                    case DelegatesTypes.Bool:
                        {
                            BoolEvent();

                            return;
                        }
                    case DelegatesTypes.Int:
                        {
                            IntEvent();

                            return;
                        }
                    case DelegatesTypes.String:
                        {
                            StringEvent();

                            return;
                        }
                    case DelegatesTypes.Float:
                        {
                            FloatEvent();

                            return;
                        }
                    case DelegatesTypes.Double:
                        {
                            DoubleEvent();

                            return;
                        }
                    case DelegatesTypes.Object:
                        {
                            ObjectEvent();

                            return;
                        }
                }
            }
        }

        /// <summary>
        /// Adds the event.
        /// </summary>
        /// <param name="delegateEvent">Event.</param>
        public void AddEvent(object delegateEvent)
        {
            // A null argument makes GetType throw NullReferenceException before any field is
            // touched.
            System.Type type = delegateEvent.GetType();

            // Exact type equality picks the field. For example, a VoidDelegate instance reaches
            // the first branch and is combined onto VoidEvent, and the early return skips the
            // other checks.
            if (type == typeof(VoidDelegate))
            {
                VoidEvent += (VoidDelegate)delegateEvent;

                return;
            }

            if (type == typeof(BoolDelegate))
            {
                BoolEvent += (BoolDelegate)delegateEvent;

                return;
            }

            if (type == typeof(IntDelegate))
            {
                IntEvent += (IntDelegate)delegateEvent;

                return;
            }

            if (type == typeof(StringDelegate))
            {
                StringEvent += (StringDelegate)delegateEvent;

                return;
            }

            if (type == typeof(FloatDelegate))
            {
                FloatEvent += (FloatDelegate)delegateEvent;

                return;
            }

            if (type == typeof(DoubleDelegate))
            {
                DoubleEvent += (DoubleDelegate)delegateEvent;

                return;
            }

            // An object that matches none of the seven delegate types falls through every check
            // and is ignored without error.
            if (type == typeof(ObjectDelegate))
            {
                ObjectEvent += (ObjectDelegate)delegateEvent;
            }
        }

        /// <summary>
        /// Adds the event.
        /// </summary>
        /// <param name="type">Type.</param>
        /// <param name="delegateEvent">Event.</param>
        public void AddEvent(DelegatesTypes type, object delegateEvent)
        {
            // The field is chosen by type, and the object is then cast. If the object's type does
            // not match, the cast throws InvalidCastException. A null object casts without error,
            // and combining null leaves the field unchanged.
            switch (type)
            {
                // Empty attaches nothing. A value with no case also attaches nothing.
                case DelegatesTypes.Empty:
                    {
                        return;
                    }

                // Adding the same delegate twice puts it in the invocation list twice, so it runs
                // twice per Invoke and needs two removals.
                case DelegatesTypes.Void:
                    {
                        VoidEvent += (VoidDelegate)delegateEvent;

                        return;
                    }
                case DelegatesTypes.Bool:
                    {
                        BoolEvent += (BoolDelegate)delegateEvent;

                        return;
                    }
                case DelegatesTypes.Int:
                    {
                        IntEvent += (IntDelegate)delegateEvent;

                        return;
                    }
                case DelegatesTypes.String:
                    {
                        StringEvent += (StringDelegate)delegateEvent;

                        return;
                    }
                case DelegatesTypes.Float:
                    {
                        FloatEvent += (FloatDelegate)delegateEvent;

                        return;
                    }
                case DelegatesTypes.Double:
                    {
                        DoubleEvent += (DoubleDelegate)delegateEvent;

                        return;
                    }
                case DelegatesTypes.Object:
                    {
                        ObjectEvent += (ObjectDelegate)delegateEvent;
                        return;
                    }
            }
        }

        /// <summary>
        /// Removes the event.
        /// </summary>
        /// <param name="delegateEvent">Event.</param>
        public void RemoveEvent(object delegateEvent)
        {
            // Mirrors AddEvent(object): a null argument throws here, and an object of an
            // unrecognized type is ignored.
            System.Type type = delegateEvent.GetType();

            // Delegate removal takes out the last matching occurrence. Removing a delegate that is
            // not attached leaves the field unchanged. Removing the last remaining handler,
            // Stopper included, sets the field to null, and a later Invoke of that kind would then
            // throw.
            if (type == typeof(VoidDelegate))
            {
                VoidEvent -= (VoidDelegate)delegateEvent;

                return;
            }

            if (type == typeof(BoolDelegate))
            {
                BoolEvent -= (BoolDelegate)delegateEvent;

                return;
            }

            if (type == typeof(IntDelegate))
            {
                IntEvent -= (IntDelegate)delegateEvent;

                return;
            }

            if (type == typeof(StringDelegate))
            {
                StringEvent -= (StringDelegate)delegateEvent;

                return;
            }

            if (type == typeof(FloatDelegate))
            {
                FloatEvent -= (FloatDelegate)delegateEvent;

                return;
            }

            if (type == typeof(DoubleDelegate))
            {
                DoubleEvent -= (DoubleDelegate)delegateEvent;

                return;
            }

            if (type == typeof(ObjectDelegate))
            {
                ObjectEvent -= (ObjectDelegate)delegateEvent;
            }
        }

        /// <summary>
        /// Removes the event.
        /// </summary>
        /// <param name="type">Type.</param>
        /// <param name="delegateEvent">Event.</param>
        public void RemoveEvent(DelegatesTypes type, object delegateEvent)
        {
            // Like AddEvent(DelegatesTypes, object), the type argument picks the field, and a
            // mismatched object throws InvalidCastException at the cast.
            switch (type)
            {
                case DelegatesTypes.Empty:
                    {
                        return;
                    }

                case DelegatesTypes.Void:
                    {
                        VoidEvent -= (VoidDelegate)delegateEvent;

                        return;
                    }
                case DelegatesTypes.Bool:
                    {
                        BoolEvent -= (BoolDelegate)delegateEvent;

                        return;
                    }
                case DelegatesTypes.Int:
                    {
                        IntEvent -= (IntDelegate)delegateEvent;

                        return;
                    }
                case DelegatesTypes.String:
                    {
                        StringEvent -= (StringDelegate)delegateEvent;

                        return;
                    }
                case DelegatesTypes.Float:
                    {
                        FloatEvent -= (FloatDelegate)delegateEvent;

                        return;
                    }
                case DelegatesTypes.Double:
                    {
                        DoubleEvent -= (DoubleDelegate)delegateEvent;

                        return;
                    }
                case DelegatesTypes.Object:
                    {
                        // Object kind; after this case, as after any other, the method returns
                        // without touching the other six fields.
                        ObjectEvent -= (ObjectDelegate)delegateEvent;
                        return;
                    }
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Stopper.
        /// </summary>
        private void Stopper()
        {

        }
        #endregion
    }

}
