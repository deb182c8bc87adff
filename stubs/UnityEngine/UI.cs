// Stand-in for the Unity engine: UI widgets (UnityEngine.UI), tap listeners (UnityEngine.Events) and the tile tap trigger (UnityEngine.EventSystems).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        protected List<Delegate> listeners = new List<Delegate>();

        internal UnityEventBase CopyWith(Dictionary<object, object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (Delegate d in listeners) copy.listeners.Add(Engine.Remap(d, map));
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        /// <summary>
        /// Listeners can only be added in this stub; Unity's UnityEvent also has RemoveListener and
        /// RemoveAllListeners.
        /// </summary>
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (Delegate d in listeners.ToArray()) ((UnityAction)d)(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg) { foreach (Delegate d in listeners.ToArray()) ((UnityAction<T0>)d)(arg); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public float alphaHitTestMinimumThreshold;
    }

    public class RawImage : Graphic { }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Outline : Behaviour { public Color effectColor; }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    /// <summary>Setting a different isOn raises onValueChanged.</summary>
    public class Toggle : Behaviour
    {
        public bool interactable = true;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        bool on = true;
        public bool isOn
        {
            get { return on; }
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Holds the tap listener that a scene gives a tile.</summary>
    public class EventTrigger : Behaviour
    {
        /// <summary>
        /// Unity's EventTrigger has no onClick; it keeps a triggers list of entries, each pairing
        /// an event type with callbacks.
        /// </summary>
        public UnityEvent onClick = new UnityEvent();
    }
}
