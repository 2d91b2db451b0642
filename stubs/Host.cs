// Host side of the Unity engine stand-in (not a Unity type): holds the scene's objects, the
// scenes and Resources assets that the host adds, and runs frames, lifecycle calls, contacts,
// coroutines and Invokes. The example and the tests drive the game through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Host
    {
        /// <summary>
        /// Every frame lasts exactly this long and runs FixedUpdate once. In Unity, frame length
        /// varies, and FixedUpdate runs on its own fixed step, zero or more times per frame.
        /// </summary>
        public const float FrameLength = 0.02f;

        internal class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator iterator;
            public double due;
            public int frame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly HashSet<(BoxCollider, BoxCollider)> contacts = new HashSet<(BoxCollider, BoxCollider)>();
        static readonly Dictionary<(Type, string), List<MethodInfo>> methods = new Dictionary<(Type, string), List<MethodInfo>>();
        internal static bool buildingAsset, building, inFrame;
        internal static double time;
        internal static int frame;
        internal static string activeScene = "";
        static string pendingScene;

        /// <summary>Every line that the engine printed (logs, URLs, ads, quit).</summary>
        public static readonly List<string> Output = new List<string>();
        public static bool QuitRequested { get; private set; }

        public static IEnumerable<GameObject> ActiveObjects
        {
            get { return objects.FindAll(go => go.activeInHierarchy); }
        }

        public static void AddScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Builds an asset outside the scene; with a path, Resources.Load finds it.</summary>
        public static T AddAsset<T>(string path, Func<T> build) where T : Object
        {
            bool wasAsset = buildingAsset;
            buildingAsset = true;
            try
            {
                T asset = build();
                if (path != null)
                    assets[path] = asset;
                return asset;
            }
            finally { buildingAsset = wasAsset; }
        }

        internal static Object Load(string path)
        {
            Object asset;
            return assets.TryGetValue(path, out asset) ? asset : null;
        }

        internal static void Print(string line)
        {
            Output.Add(line);
            Console.WriteLine(line);
        }

        internal static void Quit()
        {
            // Here Quit prints a line and sets a flag that stops Run, and the game keeps running
            // until the host stops. Unity's Application.Quit closes the player.
            Print("Quit");
            QuitRequested = true;
        }

        public static void Press(KeyCode key) { Input.keysDown.Add(key); }
        public static void Tilt(float x) { Input.acceleration = new Vector3(x, 0, 0); }
        public static void Touch(params Touch[] touches) { Input.touches = touches; }

        /// <summary>Destroys every object and resets prefs, time, input and the ad services.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null)
                    Destroy(go);
            routines.Clear();
            contacts.Clear();
            PlayerPrefs.prefs.Clear();
            Output.Clear();
            Input.keysDown.Clear();
            Input.touches = new Touch[0];
            Input.acceleration = Vector3.zero;
            Time.timeScale = 1;
            AudioListener.pause = false;
            UnityEngine.Advertisements.Advertisement.Reset();
            ChartboostSDK.Chartboost.Reset();
            QuitRequested = false;
            pendingScene = null;
            activeScene = "";
        }

        /// <summary>Inside a frame the load waits for the frame's end; all but DontDestroyOnLoad objects go.</summary>
        internal static void LoadScene(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded");
                return;
            }
            if (inFrame)
            {
                pendingScene = name;
                return;
            }
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && !go.persistent)
                    Destroy(go);
            contacts.Clear();
            activeScene = name;
            Time.timeSinceLevelLoad = 0;
            int first = objects.Count;
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (GameObject go in objects.GetRange(first, objects.Count - first).FindAll(g => g.transform.parent == null))
                if (go.activeInHierarchy)
                    Activate(go);
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameLength); i > 0 && !QuitRequested; i--)
                Frame();
        }

        /// <summary>Pending Starts, FixedUpdate, contacts, Update, due Invokes and coroutines, then a requested scene load.</summary>
        public static void Frame()
        {
            frame++;
            Time.deltaTime = FrameLength * Time.timeScale;
            time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            inFrame = true;
            try
            {
                List<MonoBehaviour> pending;
                while ((pending = Live().FindAll(b => !b.started)).Count > 0)
                    foreach (MonoBehaviour b in pending)
                        if (!b.started && b.live)
                        {
                            b.started = true;
                            Call(b, "Start");
                        }
                foreach (MonoBehaviour b in Live())
                    if (b.started && b.live)
                        Call(b, "FixedUpdate");
                Contacts();
                foreach (MonoBehaviour b in Live())
                    if (b.started && b.live)
                        Call(b, "Update");
                foreach (Routine r in routines.ToArray())
                {
                    if (!routines.Contains(r) || r.frame >= frame || time < r.due - 1e-6)
                        continue;
                    if (r.iterator != null)
                        Step(r);
                    else
                    {
                        routines.Remove(r);
                        Call(r.owner, r.name);
                    }
                }
            }
            finally
            {
                inFrame = false;
                Input.keysDown.Clear();
            }
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
        }

        static List<MonoBehaviour> Live()
        {
            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (GameObject go in objects)
                foreach (Component c in go.components)
                    if (c.live && c is MonoBehaviour)
                        live.Add((MonoBehaviour)c);
            return live;
        }

        /// <summary>Two active BoxColliders that begin to overlap, one with a Rigidbody, touch.</summary>
        static void Contacts()
        {
            // Unity's physics is richer than this. Here a contact is judged only from an
            // axis-aligned box of the collider's size, centred on the position, ignoring rotation,
            // scale and the collider's center. Only OnCollisionEnter is sent, never Exit or Stay,
            // and the Collision carries nothing but the other object.
            List<BoxCollider> colliders = new List<BoxCollider>();
            foreach (GameObject go in objects)
                if (go.activeInHierarchy && go.GetComponent<BoxCollider>() != null)
                    colliders.Add(go.GetComponent<BoxCollider>());
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider a = colliders[i], b = colliders[j];
                    bool touch = (a.GetComponent<Rigidbody>() != null || b.GetComponent<Rigidbody>() != null) && Overlap(a, b);
                    if (!touch)
                        contacts.Remove((a, b));
                    else if (contacts.Add((a, b)))
                    {
                        a.gameObject.SendMessage("OnCollisionEnter", new Collision(b.gameObject), SendMessageOptions.DontRequireReceiver);
                        b.gameObject.SendMessage("OnCollisionEnter", new Collision(a.gameObject), SendMessageOptions.DontRequireReceiver);
                    }
                }
        }

        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3 d = a.transform.position - b.transform.position;
            return Math.Abs(d.x) * 2 < a.size.x + b.size.x && Math.Abs(d.y) * 2 < a.size.y + b.size.y && Math.Abs(d.z) * 2 < a.size.z + b.size.z;
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (active)
                Activate(go);
            else
                Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (go.activeInHierarchy)
                    Awaken(c);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeInHierarchy)
                    Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour)
                    SetLive((Behaviour)c, false);
            routines.RemoveAll(r => r.owner.gameObject == go);
            foreach (Transform child in go.transform.children.ToArray())
                Deactivate(child.gameObject);
        }

        /// <summary>Awake once (after the inspector's defaults), then OnEnable if enabled.</summary>
        internal static void Awaken(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour)
                {
                    InspectorDefaults(c);
                    Call(c, "Awake");
                }
            }
            if (c is Behaviour && ((Behaviour)c).enabled && c.gameObject.activeInHierarchy)
                SetLive((Behaviour)c, true);
        }

        internal static void SetLive(Behaviour b, bool live)
        {
            if (b.live == live || b.destroyed)
                return;
            b.live = live;
            if (b is MonoBehaviour)
                Call(b, live ? "OnEnable" : "OnDisable");
        }

        /// <summary>As the inspector does: null public strings, arrays, lists and [Serializable] classes get a value.</summary>
        static void InspectorDefaults(Component c)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type t = f.FieldType;
                if (f.GetValue(c) != null || f.IsInitOnly)
                    continue;
                if (t == typeof(string))
                    f.SetValue(c, "");
                else if (t.IsArray)
                    f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (typeof(IList).IsAssignableFrom(t) || t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t))
                    f.SetValue(c, Activator.CreateInstance(t));
            }
        }

        internal static void Destroy(GameObject go)
        {
            if (go.destroyed)
                return;
            Deactivate(go);
            foreach (Transform child in go.transform.children.ToArray())
                Destroy(child.gameObject);
            go.destroyed = true;
            foreach (Component c in go.components)
                c.destroyed = true;
            objects.Remove(go);
            if (go.transform.parent != null)
                go.transform.parent.children.Remove(go.transform);
        }

        /// <summary>Clones the hierarchy; references inside it point at the clone.</summary>
        internal static GameObject Clone(GameObject source, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasBuilding = building;
            building = true;
            GameObject root;
            try
            {
                root = CopyTree(source, null, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                    if (pair.Key is Component)
                        foreach (FieldInfo f in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                            if (!f.IsInitOnly)
                                f.SetValue(pair.Value, Map(f.GetValue(pair.Key), map));
            }
            finally { building = wasBuilding; }
            root.name = source.name + "(Clone)";
            root.transform.position = position;
            root.transform.rotation = rotation;
            if (root.activeInHierarchy && !building)
                Activate(root);
            return root;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, isActive = source.isActive };
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent != null)
                copy.transform.SetParent(parent);
            foreach (Component c in source.components)
                if (!(c is Transform))
                {
                    Component cc = copy.Attach(c.GetType());
                    if (c is Behaviour)
                        ((Behaviour)cc).enabled = ((Behaviour)c).enabled;
                    map[c] = cc;
                }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            Object mapped;
            if (value is Object && map.TryGetValue((Object)value, out mapped))
                return mapped;
            if (value is Array)
            {
                Array copy = (Array)((Array)value).Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Map(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value)
                    copy.Add(Map(item, map));
                return copy;
            }
            return value;
        }

        static List<MethodInfo> Methods(Type type, string name)
        {
            List<MethodInfo> found;
            if (methods.TryGetValue((type, name), out found))
                return found;
            found = new List<MethodInfo>();
            for (Type t = type; t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1)
                        found.Add(m);
            return methods[(type, name)] = found;
        }

        /// <summary>The form that takes the argument when there is one, else the form without.</summary>
        static MethodInfo Find(Type type, string name, object value)
        {
            MethodInfo none = null, one = null;
            foreach (MethodInfo m in Methods(type, name))
                if (m.GetParameters().Length == 0)
                    none = none ?? m;
                else if (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
                    one = one ?? m;
            return value != null ? one ?? none : none ?? one;
        }

        /// <summary>Exceptions are logged, as the engine does, and the game goes on.</summary>
        static object Invoke(Component c, MethodInfo m, object value)
        {
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1 && value == null && ps[0].ParameterType.IsValueType)
                value = Activator.CreateInstance(ps[0].ParameterType);
            try { return m.Invoke(c, ps.Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        static void Call(Component c, string name)
        {
            MethodInfo m = Find(c.GetType(), name, null);
            if (m != null)
                Invoke(c, m, null);
        }

        internal static bool Send(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                MethodInfo m = Find(c.GetType(), name, value);
                if (m != null && !c.destroyed)
                {
                    received = true;
                    Invoke(c, m, value);
                }
            }
            return received;
        }

        /// <summary>A UI or engine event: the method on every active object that has it, the text argument converted to its parameter.</summary>
        public static int Dispatch(string name, string arg)
        {
            int count = 0;
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components.ToArray())
                    foreach (MethodInfo m in Methods(c.GetType(), name))
                    {
                        ParameterInfo[] ps = m.GetParameters();
                        if (!go.activeInHierarchy || (ps.Length == 1) != (arg != null))
                            continue;
                        Type t = ps.Length == 1 ? ps[0].ParameterType : null;
                        Invoke(c, m, t == null ? null : t.IsEnum ? Enum.Parse(t, arg) : Convert.ChangeType(arg, t, CultureInfo.InvariantCulture));
                        count++;
                        break;
                    }
            return count;
        }

        internal static void StartRoutine(MonoBehaviour owner, string name, object value)
        {
            MethodInfo m = Find(owner.GetType(), name, value);
            IEnumerator iterator = m == null ? null : Invoke(owner, m, value) as IEnumerator;
            if (iterator == null)
                Debug.LogError("Coroutine '" + name + "' couldn't be started!");
            else
                Step(new Routine { owner = owner, name = name, iterator = iterator });
        }

        /// <summary>Runs to the next yield: null waits a frame, WaitForSeconds scaled time.</summary>
        static void Step(Routine r)
        {
            bool more;
            try { more = r.iterator.MoveNext(); }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            routines.Remove(r);
            if (!more || !r.owner.gameObject.activeInHierarchy)
                return;
            WaitForSeconds wait = r.iterator.Current as WaitForSeconds;
            r.frame = frame;
            r.due = time + (wait == null ? 0 : wait.seconds);
            routines.Add(r);
        }
    }
}
