// Stand-in for the Unity engine: objects, game objects, components and behaviours (no engine code).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal bool pendingDestroy;
        [NonSerialized] string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// Returns the bare name; Unity's ToString adds the object's type name in parentheses after
        /// it.
        /// </summary>
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return Host.Clone(original, null, false, default, default); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Host.Clone(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Host.Clone(original, parent, false, default, default); }

        public static void Destroy(Object obj) { Host.Destroy(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : (GameObject)target;
            go.transform.root().gameObject.dontDestroy = true;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Host.objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                Component c = go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool isActive = true;
        [NonSerialized] internal bool prefab;
        [NonSerialized] internal bool dontDestroy;
        [NonSerialized] Transform ownTransform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Host.Registered(this);
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            ownTransform = rect ? new RectTransform() : new Transform();
            ownTransform.owner = this;
            this.components.Add(ownTransform);
            foreach (Type t in components)
            {
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
            }
        }

        public Transform transform { get { return ownTransform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return isActive; } }
        public bool activeInHierarchy
        {
            get { return isActive && (ownTransform.parentTransform == null || ownTransform.parentTransform.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == isActive) return;
            bool wasActive = activeInHierarchy;
            isActive = value;
            if (!wasActive && activeInHierarchy) Host.Activated(this);
            if (wasActive && !activeInHierarchy) Host.Deactivated(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t) return t;
            }
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        // The object itself first, then its active children depth-first in the order they were added.
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in ownTransform.children)
            {
                if (!child.gameObject.isActive || child.destroyed) continue;
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.owner = this;
            components.Add(c);
            Host.Added(c);
            return c;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Host.objects)
            {
                // Compares the whole name only; Unity's GameObject.Find follows a name containing
                // '/' as a path through the hierarchy, which this stub does not.
                if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (value && !isEnabled) Reenabled();
                isEnabled = value;
            }
        }
        internal virtual void Reenabled() { }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;
        [NonSerialized] Dictionary<string, Action> messages;

        // Calls one of the engine's messages (Awake, Start, Update, ...) if the script has it.
        internal void Send(string message)
        {
            if (messages == null) messages = new Dictionary<string, Action>();
            if (!messages.TryGetValue(message, out Action call))
            {
                call = Host.FindMessage(this, message);
                messages[message] = call;
            }
            if (call == null) return;
            try
            {
                call();
            }
            catch (Exception e)
            {
                Host.Error(e.ToString());
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
        public void StopCoroutine(IEnumerator routine) { Host.StopCoroutines(this, routine); }
        public void StopAllCoroutines() { Host.StopCoroutines(this, null); }
        public static void print(object message) { Host.Output(message == null ? "Null" : message.ToString()); }
    }
}
