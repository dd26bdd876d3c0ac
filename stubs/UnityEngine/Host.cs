// Stand-in for the Unity player itself: the world of objects, the frame loop, coroutines, trigger
// physics, scene loads and Instantiate. Host is not Unity API: it is what the host program (the
// example, the tests) calls to build scenes, run frames and hand in input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 60f;
        // A real asynchronous load takes a while; here it finishes this long after it is asked for.
        const float AsyncLoadTime = 0.5f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        internal static long nextSerial;
        internal static int building;
        internal static string pressedLabel;

        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        static readonly List<Routine> _routines = new List<Routine>();
        static HashSet<KeyValuePair<Collider, Collider>> _overlaps = new HashSet<KeyValuePair<Collider, Collider>>();
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> _methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        static string _pendingLoad;
        static float _loadDue;
        static AsyncOperation _loadOperation;

        /// <summary>Every line printed since the last Reset: device effects, logs and errors.</summary>
        public static readonly List<string> Lines = new List<string>();
        /// <summary>What the last OnGUI pass drew, one line a box, button or window.</summary>
        public static readonly List<string> Gui = new List<string>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public float until;
            public int frame;
        }

        public static void Print(string line)
        {
            Lines.Add(line);
            Console.WriteLine(line);
        }

        public static void RegisterScene(string name, Action build) { _scenes[name] = build; }

        public static void LoadFirstScene(string name) { Load(name); }

        public static void MarkPrefab(GameObject go)
        {
            go.prefab = true;
            foreach (Transform child in go.transform.children) MarkPrefab(child.gameObject);
        }

        public static void RunSeconds(float seconds) { RunFrames((int)Math.Round(seconds / FrameTime)); }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        public static void SetPointer(Vector3 position, bool held)
        {
            Input.down |= held && !Input.held;
            Input.up |= !held && Input.held;
            Input.held = held;
            Input.pointer = position;
        }

        public static void ReleaseKey(KeyCode key) { Input.keyUp = key; }

        public static void Click(GameObject go) { go.SendMessage("OnClick"); }

        public static void PressButton(string label) { pressedLabel = label; }

        public static void Quit()
        {
            foreach (MonoBehaviour mb in Behaviours()) Call(mb, "OnApplicationQuit");
        }

        public static void Reset()
        {
            foreach (GameObject go in objects) go.destroyed = true;
            objects.Clear();
            destroys.Clear();
            _routines.Clear();
            _scenes.Clear();
            _overlaps.Clear();
            Lines.Clear();
            Gui.Clear();
            _pendingLoad = pressedLabel = null;
            Time.time = 0;
            Time.frameCount = 0;
            Input.held = Input.down = Input.up = false;
            Input.keyUp = null;
            PlayerPrefs.Forget();
        }

        // An asynchronous load (one with an operation to report to) takes AsyncLoadTime.
        internal static void LoadLevel(string name, AsyncOperation operation)
        {
            _pendingLoad = name;
            _loadDue = Time.time + (operation != null ? AsyncLoadTime : 0);
            _loadOperation = operation;
        }

        static void Load(string name)
        {
            if (!_scenes.ContainsKey(name)) throw new ArgumentException("no scene " + name);
            foreach (GameObject go in objects.ToArray()) {
                if (!go.transform.root.gameObject.kept) DestroyNow(go);
            }
            Print("scene loaded: " + name);
            building++;
            try { _scenes[name](); } finally { building--; }
            foreach (GameObject go in objects.ToArray()) {
                if (go.transform.parent == null && go.activeInHierarchy) AwakeAll(go);
            }
            DestroyDue();
        }

        static void Frame()
        {
            Time.frameCount++;
            Time.time = Time.frameCount * FrameTime;
            foreach (MonoBehaviour mb in Behaviours()) {
                if (mb.awoken && !mb.started && Runs(mb)) {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            // FixedUpdate runs exactly once per frame here, whereas Unity runs it on its own fixed
            // timestep, zero or several times per rendered frame.
            CallAll("FixedUpdate");
            // Physics here only moves rigidbodies by their velocity and sends trigger enter; Unity
            // also applies gravity by default, resolves collisions and sends stay and exit
            // messages.
            Physics();
            CallAll("Update");
            Resume(false);
            Gui.Clear();
            // OnGUI is called once per frame here, whereas Unity calls it once for each GUI event,
            // usually at least twice per frame for layout and repaint.
            CallAll("OnGUI");
            pressedLabel = null;
            Resume(true);
            Input.down = Input.up = false;
            Input.keyUp = null;
            DestroyDue();
            if (_pendingLoad != null && Time.time >= _loadDue - 0.0001f) {
                string name = _pendingLoad;
                _pendingLoad = null;
                Load(name);
                if (_loadOperation != null) _loadOperation.isDone = true;
            }
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        static void CallAll(string method)
        {
            foreach (MonoBehaviour mb in Behaviours()) {
                if (mb.started && Runs(mb)) Call(mb, method);
            }
        }

        internal static List<GameObject> Live()
        {
            return objects.FindAll(go => !go.prefab && !go.destroyed && go.activeInHierarchy);
        }

        /// <summary>The oldest object of that name in the scene, active or not.</summary>
        public static GameObject FindAny(string name)
        {
            return objects.Find(go => !go.prefab && go.name == name);
        }

        internal static GameObject FindLive(Predicate<GameObject> match)
        {
            return objects.Find(go => !go.prefab && !go.destroyed && go.activeInHierarchy && match(go));
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray()) {
                if (go.prefab || go.destroyed) continue;
                foreach (Component c in go.components) if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
            }
            return list;
        }

        internal static GameObject GameObjectOf(Object obj)
        {
            return obj is GameObject ? (GameObject)obj : (obj is Component ? ((Component)obj).gameObject : null);
        }

        // Callbacks are found by name, private or public, on the script's class or a base class.
        internal static void Call(MonoBehaviour mb, string method, params object[] args)
        {
            if (mb.destroyed) return;
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(mb.GetType(), method);
            MethodInfo info;
            if (!_methods.TryGetValue(key, out info)) {
                for (Type t = mb.GetType(); info == null && t != null; t = t.BaseType) {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        if (m.Name == method && m.GetParameters().Length == args.Length) info = m;
                    }
                }
                _methods[key] = info;
            }
            if (info == null) return;
            try {
                object result = info.Invoke(mb, args);
                if (result is IEnumerator) StartCoroutine(mb, (IEnumerator)result);
            }
            catch (TargetInvocationException e) {
                Print("exception: " + e.InnerException);
            }
        }

        internal static void AwakeOne(MonoBehaviour mb)
        {
            if (mb == null || mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake");
        }

        internal static void AwakeAll(GameObject go)
        {
            if (go.prefab || !go.activeSelf) return;
            foreach (Component c in go.components.ToArray()) AwakeOne(c as MonoBehaviour);
            foreach (Transform child in go.transform.children.ToArray()) AwakeAll(child.gameObject);
        }

        // ---- coroutines: run at once to the first yield, die with their object ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            if (Step(r)) _routines.Add(r);
            return new Coroutine();
        }

        static bool Step(Routine r)
        {
            try {
                if (!r.body.MoveNext()) return false;
            }
            catch (Exception e) {
                Print("exception: " + e);
                return false;
            }
            r.wait = r.body.Current;
            r.frame = Time.frameCount;
            WaitForSeconds seconds = r.wait as WaitForSeconds;
            if (seconds != null) r.until = Time.time + seconds.seconds;
            return true;
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Routine r in _routines.ToArray()) {
                if (r.owner.destroyed || r.owner.gameObject.destroyed || !r.owner.gameObject.activeInHierarchy) {
                    _routines.Remove(r);
                    continue;
                }
                bool due = endOfFrame ? r.wait is WaitForEndOfFrame
                    : r.wait is WaitForSeconds ? Time.time >= r.until - 0.0001f
                    : !(r.wait is WaitForEndOfFrame) && r.frame < Time.frameCount;
                if (due && !Step(r)) _routines.Remove(r);
            }
        }

        // ---- destroy ----

        static void DestroyDue()
        {
            foreach (KeyValuePair<Object, float> d in destroys.ToArray()) {
                if (Time.time >= d.Value - 0.0001f) {
                    destroys.Remove(d);
                    DestroyNow(d.Key);
                }
            }
        }

        static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go == null) {
                obj.destroyed = true;
                if (obj is Component) ((Component)obj).gameObject.components.Remove((Component)obj);
                return;
            }
            if (go.transform.parent != null) go.transform.parent = null;
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        // ---- physics: rigidbodies move by their velocity; trigger enter on new box overlaps ----

        static void Physics()
        {
            List<Collider> colliders = new List<Collider>();
            foreach (GameObject go in Live()) {
                Rigidbody rb = go.GetComponent<Rigidbody>();
                // Moves by velocity alone, with no gravity or drag, unlike a default Unity
                // Rigidbody, which falls under gravity.
                if (rb != null && (rb.velocity.x != 0 || rb.velocity.y != 0 || rb.velocity.z != 0)) go.transform.position = go.transform.position + rb.velocity * FrameTime;
                foreach (Component c in go.components) {
                    if (c is Collider && ((Collider)c).enabled) colliders.Add((Collider)c);
                }
            }
            HashSet<KeyValuePair<Collider, Collider>> overlaps = new HashSet<KeyValuePair<Collider, Collider>>();
            List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider a = colliders[i], b = colliders[j];
                    // Any overlapping pair with a rigidbody counts as a trigger here, since there
                    // is no isTrigger flag; in Unity, two solid colliders collide and send
                    // collision messages instead of trigger ones.
                    if (a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
                    if (!a.Overlaps(b)) continue;
                    KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
                    overlaps.Add(pair);
                    if (!_overlaps.Contains(pair)) entered.Add(pair);
                }
            }
            _overlaps = overlaps;
            foreach (KeyValuePair<Collider, Collider> pair in entered) {
                SendTrigger(pair.Key, pair.Value);
                SendTrigger(pair.Value, pair.Key);
            }
        }

        // Goes to the collider's own scripts and to those of the Rigidbody it belongs to.
        static void SendTrigger(Collider self, Collider other)
        {
            List<GameObject> targets = new List<GameObject> { self.gameObject };
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (GameObject go in targets) {
                foreach (Component c in go.components.ToArray()) {
                    if (c is MonoBehaviour) Call((MonoBehaviour)c, "OnTriggerEnter", other);
                }
            }
        }

        // ---- Instantiate: the whole hierarchy, serialized fields copied, inner references remapped ----

        internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original.transform, map).gameObject;
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map) {
                if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;
            if (building == 0 && copy.activeInHierarchy) AwakeAll(copy);
            return copy;
        }

        static Transform CloneTree(Transform source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.tag = source.gameObject.tag;
            go.activeFlag = source.gameObject.activeSelf;
            map[source.gameObject] = go;
            map[source] = go.transform;
            foreach (Component c in source.gameObject.components) {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType());
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.children) CloneTree(child, map).parent = go.transform;
            return go.transform;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != typeof(Object); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    // Fields of any type are copied when public or marked SerializeField,
                    // including dictionaries and other types Unity would not serialize at all.
                    if (!f.IsInitOnly && !(f.FieldType.IsArray && f.FieldType.GetArrayRank() > 1) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) yield return f;
                }
            }
        }

        static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType())) f.SetValue(copy, CopyValue(f.GetValue(source), map));
            FillSerializedCollections(copy);
        }

        // Each copy gets its own material, as Unity gives each renderer its own instance.
        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            Object obj = value as Object;
            if (value is Material) return new Material((Material)value);
            if (!ReferenceEquals(obj, null)) return map.ContainsKey(obj) ? map[obj] : obj;
            Array array = value as Array;
            if (array != null) {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType) {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            // Any other reference, such as an instance of a plain class or a dictionary, ends up
            // shared between original and copy here, whereas Unity deep-copies serializable
            // classes and leaves fields it cannot serialize at their initializer value on the
            // clone.
            return value;
        }

        // Unity's serializer never leaves a serialized list or array null (and skips 2D arrays).
        internal static void FillSerializedCollections(Component c)
        {
            foreach (FieldInfo f in SerializedFields(c.GetType())) {
                if (f.GetValue(c) != null) continue;
                if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
        }
    }
}
