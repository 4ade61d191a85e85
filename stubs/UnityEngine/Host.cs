// Stand-in for the Unity player: scenes, the frame loop, coroutines, prefabs, clicks and the text output
// that takes the place of drawing. These are host calls, not engine API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        internal static List<GameObject> objects = new List<GameObject>();
        static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static List<MonoBehaviour> awaiting;
        static bool makingPrefab;
        static string pendingScene;
        static List<Coroutine> routines = new List<Coroutine>();
        static List<Object> toDestroy = new List<Object>();
        static Dictionary<Component, string[]> shownTexts = new Dictionary<Component, string[]>();
        internal static float time;
        internal static bool mouseDown;
        static bool clickPending;

        /// <summary>Where the scene names, print and the settled texts go.</summary>
        public static Action<string> Output = Console.WriteLine;
        /// <summary>Where exceptions thrown by scripts go (the engine logs them and carries on).</summary>
        public static Action<string> Error = message => Console.Error.WriteLine(message);
        public static string scene { get; private set; }
        public static int frameCount { get; private set; }

        public static void RegisterScene(string name, Action build) { builders[name] = build; }

        /// <summary>The live objects of the loaded scene, inactive ones too.</summary>
        public static List<GameObject> Objects() { return objects.Where(o => !o.destroyed).ToList(); }

        /// <summary>An object held outside the scene: never found or updated, only copied by Instantiate.</summary>
        public static GameObject MakePrefab(string name, params Type[] components)
        {
            makingPrefab = true;
            try
            {
                return new GameObject(name, components);
            }
            finally
            {
                makingPrefab = false;
            }
        }

        public static Sprite MakeSprite(string name, float width = 1f, float height = 1f)
        {
            return new Sprite(name, new Bounds(Vector3.zero, new Vector3(width, height, 0)));
        }

        /// <summary>Destroys every object but those kept over loads and builds the named scene.</summary>
        public static void LoadScene(string name)
        {
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parentTransform == null && !go.dontDestroy) Destroy(go);
            }
            ProcessDestroy();
            scene = name;
            Output("Scene: " + name);
            awaiting = new List<MonoBehaviour>();
            try
            {
                builders[name]();
            }
            finally
            {
                List<MonoBehaviour> built = awaiting;
                awaiting = null;
                foreach (MonoBehaviour m in built)
                {
                    if (!m.destroyed && m.gameObject.activeInHierarchy && !m.awoken) Awake(m);
                }
            }
        }

        /// <summary>Ends the loaded scene and everything kept over loads, and sets time back (for tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parentTransform == null) Destroy(go);
            }
            ProcessDestroy();
            routines.Clear();
            shownTexts.Clear();
            pendingScene = null;
            scene = null;
            time = 0;
            frameCount = 0;
            Time.timeScale = 1;
            mouseDown = clickPending = false;
        }

        /// <summary>One frame of the player loop.</summary>
        public static void Frame()
        {
            mouseDown = clickPending;
            clickPending = false;
            foreach (MonoBehaviour m in behaviours.ToArray())
            {
                if (Runs(m) && !m.started && !m.pendingDestroy && !m.gameObject.pendingDestroy)
                {
                    m.started = true;
                    m.Send("Start");
                }
            }
            SendToStarted("Update");
            foreach (Coroutine r in routines.ToArray())
            {
                if (r.done || r.lastStep == frameCount || time < r.waitUntil || (r.waitFor != null && !r.waitFor.done)) continue;
                r.waitUntil = 0;
                r.waitFor = null;
                Step(r);
            }
            routines.RemoveAll(r => r.done);
            SendToStarted("LateUpdate");
            foreach (MonoBehaviour m in behaviours.ToArray())
            {
                if (m is Graphic g && g.dirty && Runs(m))
                {
                    g.dirty = false;
                    g.Populate();
                }
            }
            ProcessDestroy();
            ShowTexts();
            if (pendingScene != null) LoadScene(pendingScene);
            time += Time.deltaTime;
            frameCount++;
        }

        /// <summary>A person's click: a Button's onClick, else OnMouseDown then OnMouseUpAsButton of each script.</summary>
        public static void Click(GameObject target)
        {
            clickPending = true;
            Button button = target.GetComponent<Button>();
            if (button != null)
            {
                try
                {
                    // Unity's Button ignores a press when it is inactive or not interactable, but
                    // here onClick is invoked with no such check.
                    button.onClick.Invoke();
                }
                catch (Exception e)
                {
                    Error(e.ToString());
                }
                return;
            }
            List<MonoBehaviour> scripts = target.components.OfType<MonoBehaviour>().ToList();
            // Unity sends OnMouseDown and OnMouseUpAsButton only when the pointer is over a
            // Collider, but here every script on the target gets them with no collider or hit
            // test.
            foreach (MonoBehaviour m in scripts) m.Send("OnMouseDown");
            foreach (MonoBehaviour m in scripts) m.Send("OnMouseUpAsButton");
        }

        internal static void RequestLoad(string name) { pendingScene = name; }

        static bool Runs(MonoBehaviour m) { return !m.destroyed && m.awoken && m.enabled && m.gameObject.activeInHierarchy; }

        static void SendToStarted(string message)
        {
            foreach (MonoBehaviour m in behaviours.ToArray())
            {
                if (Runs(m) && m.started) m.Send(message);
            }
        }

        static void Awake(MonoBehaviour m)
        {
            m.awoken = true;
            m.Send("Awake");
        }

        internal static Action FindMessage(MonoBehaviour m, string message)
        {
            for (Type t = m.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
            {
                MethodInfo method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                // Only void methods with no parameters are found here, so an IEnumerator Start,
                // which Unity runs as a coroutine, is never called, and messages that take an
                // argument are never found either.
                if (method != null && method.ReturnType == typeof(void)) return (Action)method.CreateDelegate(typeof(Action), m);
            }
            return null;
        }

        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
            {
                foreach (GameObject g in Subtree(child.gameObject)) yield return g;
            }
        }

        internal static void Added(Component c)
        {
            GameObject go = c.gameObject;
            if (makingPrefab) go.prefab = true;
            if (go.prefab || !(c is MonoBehaviour m)) return;
            behaviours.Add(m);
            if (awaiting != null) awaiting.Add(m);
            else if (go.activeInHierarchy) Awake(m);
        }

        internal static void Registered(GameObject go)
        {
            if (makingPrefab) go.prefab = true;
            else objects.Add(go);
        }

        // A child put under an object held outside the scene leaves the scene with it.
        internal static void Reparented(GameObject go)
        {
            if (go.prefab || !go.transform.root().gameObject.prefab) return;
            foreach (GameObject g in Subtree(go))
            {
                g.prefab = true;
                objects.Remove(g);
                foreach (Component c in g.components)
                {
                    if (c is MonoBehaviour m) behaviours.Remove(m);
                }
            }
        }

        internal static void Activated(GameObject go)
        {
            if (go.prefab || awaiting != null) return;
            foreach (GameObject g in Subtree(go).ToList())
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour m && !m.awoken && !m.destroyed) Awake(m);
                }
            }
        }

        // Coroutines end when their object is deactivated.
        internal static void Deactivated(GameObject go)
        {
            HashSet<GameObject> gone = new HashSet<GameObject>(Subtree(go));
            foreach (Coroutine r in routines)
            {
                if (gone.Contains(r.owner.gameObject)) r.done = true;
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed || obj.pendingDestroy) return;
            if (obj is GameObject go)
            {
                foreach (GameObject g in Subtree(go)) g.pendingDestroy = true;
            }
            obj.pendingDestroy = true;
            toDestroy.Add(obj);
        }

        static void ProcessDestroy()
        {
            while (toDestroy.Count > 0)
            {
                Object obj = toDestroy[0];
                toDestroy.RemoveAt(0);
                if (obj.destroyed) continue;
                if (obj is Component c)
                {
                    Remove(c);
                    c.gameObject.components.Remove(c);
                    continue;
                }
                GameObject root = (GameObject)obj;
                foreach (GameObject g in Subtree(root).ToList())
                {
                    foreach (Component comp in g.components.ToArray()) Remove(comp);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                Transform parent = root.transform.parentTransform;
                if (parent != null) parent.children.Remove(root.transform);
            }
        }

        static void Remove(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour m)
            {
                if (m.awoken) m.Send("OnDestroy");
                foreach (Coroutine r in routines)
                {
                    if (r.owner == m) r.done = true;
                }
                behaviours.Remove(m);
            }
            shownTexts.Remove(c);
            c.destroyed = true;
        }

        // Each text shown on an active object that settles on a new non-empty value is written out once; those
        // of one frame from the top of the screen down.
        static void ShowTexts()
        {
            List<Component> settled = new List<Component>();
            foreach (GameObject go in objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is not Text && c is not TextMesh) continue;
                    string text = Shown(c) ? c is Text t ? t.text : ((TextMesh)c).text : null;
                    if (!shownTexts.TryGetValue(c, out string[] seen))
                    {
                        shownTexts[c] = new[] { text, null };
                        continue;
                    }
                    if (text == seen[0] && text != seen[1] && !string.IsNullOrEmpty(text))
                    {
                        seen[1] = text;
                        settled.Add(c);
                    }
                    seen[0] = text;
                }
            }
            foreach (Component c in settled.OrderBy(c => -c.transform.position.y).ThenBy(c => c.transform.position.x))
            {
                Output(c.name + ": " + shownTexts[c][1]);
            }
        }

        // A text is off screen when its graphic or renderer is off, or a canvas group above it is see-through.
        static bool Shown(Component c)
        {
            MeshRenderer mesh = c.GetComponent<MeshRenderer>();
            if (c is Text t ? !t.enabled : mesh != null && !mesh.enabled) return false;
            for (Transform up = c.transform; up != null; up = up.parent)
            {
                CanvasGroup group = up.GetComponent<CanvasGroup>();
                if (group != null && group.alpha <= 0f) return false;
            }
            return true;
        }

        internal static T Clone<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original is GameObject g ? g : ((Component)(Object)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> made = new List<Component>();
            GameObject copy = CopyTree(source, map, made, null);
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            }
            copy.name = source.name + "(Clone)";
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            else
            {
                copy.transform.position = placed ? position : source.transform.position;
                copy.transform.rotation = placed ? rotation : source.transform.rotation;
            }
            foreach (Component c in made) Added(c);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<Component> made, Transform parent)
        {
            GameObject copy = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            copy.isActive = source.isActive;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType());
                n.owner = copy;
                copy.components.Add(n);
                made.Add(n);
                map[c] = n;
            }
            if (parent != null)
            {
                copy.transform.parentTransform = parent;
                parent.children.Add(copy.transform);
            }
            foreach (Transform child in source.transform.children)
            {
                if (!child.destroyed) CopyTree(child.gameObject, map, made, copy.transform);
            }
            return copy;
        }

        // Fields are copied; references into the copied tree point at the copies; events start without listeners.
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    // Unity's Instantiate copies only serialized fields (public ones or those
                    // marked SerializeField), but this copies every instance field not marked
                    // NonSerialized, private ones included.
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is Events.UnityEventBase) return Activator.CreateInstance(value.GetType());
            if (value is Object && map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            // Unity's Instantiate gives the copy its own serialized lists and arrays, but here a
            // list or an array of non-Object elements is returned as is, so the original and its
            // copy share one instance.
            return value;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Error("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine r = new Coroutine(owner, routine);
            r.lastStep = frameCount;
            routines.Add(r);
            Step(r);
            return r;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine r in routines)
            {
                if (r.owner == owner && (routine == null || r.root == routine)) r.done = true;
            }
        }

        // Runs the coroutine to its next yield; a yielded IEnumerator runs to its end first.
        static void Step(Coroutine r)
        {
            r.lastStep = frameCount;
            while (!r.done)
            {
                if (r.stack.Count == 0)
                {
                    r.done = true;
                    return;
                }
                IEnumerator top = r.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Error(e.ToString());
                    r.done = true;
                    return;
                }
                if (r.done) return;
                if (!more)
                {
                    r.stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    r.stack.Push(nested);
                    continue;
                }
                // Unity resumes WaitForEndOfFrame later in the same frame, but here any yielded
                // value other than an IEnumerator, WaitForSeconds or Coroutine resumes on the next
                // Frame after Update, just as null does.
                if (yielded is WaitForSeconds wait) r.waitUntil = time + wait.seconds;
                else if (yielded is Coroutine other) r.waitFor = other;
                return;
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int lastStep;
        internal float waitUntil;
        internal Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator root)
        {
            this.owner = owner;
            this.root = root;
            stack.Push(root);
        }
    }
}
