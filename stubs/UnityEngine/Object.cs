// Stand-in for the Unity engine: objects, game objects, components and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        [NonSerialized] internal bool destroyed;

        /// <summary>A component's name is its game object's.</summary>
        public string name
        {
            get { return this is Component c && c.gameObject != null ? c.gameObject.name : objectName; }
            set { if (this is Component c && c.gameObject != null) c.gameObject.name = value; else objectName = value; }
        }

        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public override bool Equals(object o) { return o is Object u ? this == u : o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original) where T : Object { return Engine.Copy(original, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Engine.Copy(original, parent, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T copy = Engine.Copy(original, parent, position);
            Engine.RootOf(copy).transform.rotation = rotation;
            return copy;
        }
        public static void Destroy(Object o) { Engine.Destroy(o); }
        public static void DontDestroyOnLoad(Object o) { Engine.RootOf(o).transform.Root.gameObject.dontDestroy = true; }
    }

    public class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal int scene;
        [NonSerialized] internal bool dontDestroy;
        internal bool active = true;
        public string tag = "Untagged";

        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            Engine.Register(this);
            if (withTransform) AddComponent<RectTransform>();
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T));
            Engine.ApplyDefaults(c);
            Attach(c);
            Engine.Activate(this, new List<Component> { c });
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            Engine.components.Add(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            foreach (GameObject go in transform.Subtree())
                if (includeInactive || go.activeInHierarchy)
                    foreach (Component c in go.components) if (c is T t) found.Add(t);
            return found.ToArray();
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.AllObjects) if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] GameObject owner;
        [NonSerialized] internal bool awoken, started;

        public GameObject gameObject { get { return owner; } internal set { owner = value; } }
        public Transform transform { get { return owner.transform; } }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                if (awoken && gameObject.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this); }
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get { return parentT; } }
        public Transform Root { get { return parentT == null ? this : parentT.Root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// Keeps localPosition, so the world position moves with the new parent, unlike Unity's
        /// SetParent, which keeps the world position by default.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            if (parentT != null) parentT.children.Remove(this);
            parentT = newParent;
            if (newParent != null) { newParent.children.Add(this); gameObject.scene = newParent.gameObject.scene; }
        }

        public void SetAsLastSibling()
        {
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Add(this);
        }

        public Vector3 position
        {
            // Adds only the parents' positions, ignoring their rotation and scale, unlike Unity,
            // which applies the whole parent transform.
            get { return parentT == null ? localPosition : parentT.position + localPosition; }
            set { localPosition = parentT == null ? value : value - parentT.position; }
        }

        /// <summary>
        /// Returns the local rotation without the parents' rotations, unlike Unity, where rotation
        /// is the world rotation.
        /// </summary>
        public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }
        public void Rotate(Vector3 euler) { localRotation = Quaternion.Euler(new Vector3(0, 0, localRotation.eulerZ + euler.z)); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return gameObject;
            foreach (Transform child in children.ToArray())
                foreach (GameObject go in child.Subtree()) yield return go;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>
        /// Equals localPosition, ignoring anchors and pivot, unlike Unity, where anchoredPosition
        /// is measured from the anchor reference point.
        /// </summary>
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
    }
}
