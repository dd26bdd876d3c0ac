// Stand-in for Unity's object model (UnityEngine): Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform, with Unity's names and meaning. The world itself (frames, loads,
// copies) lives in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { if (obj != null) Host.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
        /// <summary>
        /// Passing a child marks its whole root as kept in this stub, whereas Unity accepts only
        /// root objects and warns for others.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { GameObject go = Host.GameObjectOf(obj); if (go != null) go.transform.root.gameObject.kept = true; }
        /// <summary>
        /// Only a GameObject can be copied here, and any other Object fails the cast; Unity also
        /// copies components.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Host.Instantiate((GameObject)original, position, rotation); }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Host.Live()) found.AddRange(go.components.FindAll(c => type.IsInstanceOfType(c) && !c.destroyed));
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, prefab;
        internal readonly long serial = Host.nextSerial++;
        bool _activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            tag = "Untagged";
            AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public string tag { get; set; }
        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }
        internal bool activeFlag { set { _activeSelf = value; } }
        public bool activeInHierarchy { get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public void SetActive(bool value)
        {
            _activeSelf = value;
            if (activeInHierarchy) Host.AwakeAll(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            Host.FillSerializedCollections(c);
            components.Add(c);
            if (Host.building == 0 && activeInHierarchy && !prefab) Host.AwakeOne(c as MonoBehaviour);
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components) if (c is T && !c.destroyed) return c as T;
            return null;
        }

        public T[] GetComponents<T>() where T : class
        {
            return components.FindAll(c => c is T).ConvertAll(c => c as T).ToArray();
        }

        public T[] GetComponentsInChildren<T>() where T : class
        {
            List<T> found = new List<T>();
            if (activeInHierarchy) Collect(transform, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, List<T> found) where T : class
        {
            if (!t.gameObject.activeSelf) return;
            foreach (Component c in t.gameObject.components) if (c is T && !c.destroyed) found.Add(c as T);
            foreach (Transform child in t.children) Collect(child, found);
        }

        public void SendMessage(string methodName)
        {
            foreach (Component c in components.ToArray()) if (c is MonoBehaviour) Host.Call((MonoBehaviour)c, methodName);
        }

        public static GameObject Find(string name) { return Host.FindLive(go => go.name == name); }
        public static GameObject FindWithTag(string tag) { return Host.FindLive(go => go.tag == tag); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Host.Live().FindAll(go => go.tag == tag).ToArray(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public Rigidbody rigidbody { get { return gameObject.GetComponent<Rigidbody>(); } }
        public Renderer renderer { get { return gameObject.GetComponent<Renderer>(); } }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() where T : class { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool _enabled = true;
        /// <summary>
        /// Setting enabled only stores the flag in this stub; Unity also calls OnEnable or
        /// OnDisable when it changes.
        /// </summary>
        public bool enabled { get { return _enabled; } set { _enabled = value; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
    }

    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;
        [SerializeField] Vector3 _localPosition;
        [SerializeField] Quaternion _localRotation = Quaternion.identity;
        [SerializeField] Vector3 _localScale = Vector3.one;

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

        // Setting the parent keeps the local values.
        public Transform parent
        {
            get { return _parent; }
            // This differs from Unity, whose parent setter keeps the world position, rotation and
            // scale.
            set
            {
                if (_parent != null) _parent.children.Remove(this);
                _parent = value;
                if (value != null) value.children.Add(this);
            }
        }

        public Transform root { get { return _parent == null ? this : _parent.root; } }
        public Quaternion rotation { get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Vector3 lossyScale { get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); } }

        public Vector3 TransformPoint(Vector3 v)
        {
            Vector3 p = _localPosition + _localRotation * Vector3.Scale(_localScale, v);
            return _parent == null ? p : _parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 p = (_parent == null ? world : _parent.InverseTransformPoint(world)) - _localPosition;
            p = Quaternion.Inverse(_localRotation) * p;
            return new Vector3(p.x / _localScale.x, p.y / _localScale.y, p.z / _localScale.z);
        }

        /// <summary>
        /// This stub searches only direct children with that exact name, while Unity also accepts a
        /// path such as a/b.
        /// </summary>
        public Transform Find(string name) { return children.Find(t => t.name == name); }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            Quaternion parentRotation = _parent == null ? Quaternion.identity : _parent.rotation;
            _localRotation = Quaternion.Inverse(parentRotation) * q * rotation;
        }
    }
}
