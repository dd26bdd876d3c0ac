// Stand-in for the rest of Unity's API that the game calls (UnityEngine): time, input, screen,
// prefs, application, camera, animator, physics components, rendering, audio, immediate GUI and
// yield instructions. Nothing is drawn or played: device effects are printed through Host.Print.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    public static class Time
    {
        internal static int frameCount;
        public static float time { get; internal set; }
        /// <summary>
        /// Always the fixed step of 1/60 s, unlike Unity, where it is the measured length of the
        /// last frame.
        /// </summary>
        public static float deltaTime { get { return Host.FrameTime; } }
    }

    public enum KeyCode { Space, A }

    public static class Input
    {
        internal static Vector3 pointer;
        internal static bool held, down, up;
        internal static KeyCode? keyUp;

        public static Vector3 mousePosition { get { return pointer; } }
        /// <summary>
        /// Only button 0 is tracked here, so other buttons always read false, unlike Unity, which
        /// reports each mouse button.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetKeyUp(KeyCode key) { return keyUp == key; }
    }

    // The device the example stands for.
    public static class Screen
    {
        /// <summary>
        /// Fixed at 1136 by 640 here, unlike Unity, which reports the real screen or window size.
        /// </summary>
        public static int width { get { return 1136; } }
        public static int height { get { return 640; } }
    }

    // Ints kept in memory and in a small text file, one "key=value" a line.
    public static class PlayerPrefs
    {
        static Dictionary<string, int> _values;

        static string Path { get { return Environment.GetEnvironmentVariable("PLAYER_PREFS") ?? "playerprefs.txt"; } }

        static Dictionary<string, int> Values()
        {
            if (_values != null) return _values;
            _values = new Dictionary<string, int>();
            if (File.Exists(Path)) {
                foreach (string line in File.ReadAllLines(Path)) {
                    string[] parts = line.Split('=');
                    if (parts.Length == 2) _values[parts[0]] = int.Parse(parts[1]);
                }
            }
            return _values;
        }

        internal static void Forget() { _values = null; }

        public static int GetInt(string key)
        {
            int value;
            return Values().TryGetValue(key, out value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in _values) lines.Add(pair.Key + "=" + pair.Value);
            // The whole file is rewritten on every SetInt here, whereas Unity keeps changes in
            // memory until PlayerPrefs.Save or quit.
            File.WriteAllLines(Path, lines);
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }
        public static void LoadLevel(string name) { Host.LoadLevel(name, null); }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation operation = new AsyncOperation();
            Host.LoadLevel(name, operation);
            return operation;
        }

        /// <summary>
        /// Only prints the address here; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Host.Print("open url: " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Print("log: " + message); }
    }

    // Orthographic, looking along +z without rotation.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

        /// <summary>
        /// Ignores camera rotation and supports only the orthographic case here, unlike Unity,
        /// which applies the full view and projection of the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return new Vector3(d.x / UnitsPerPixel + Screen.width / 2f, d.y / UnitsPerPixel + Screen.height / 2f, d.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            return transform.position + new Vector3((p.x - Screen.width / 2f) * UnitsPerPixel, (p.y - Screen.height / 2f) * UnitsPerPixel, p.z);
        }
    }

    // No clips: the triggers set and the playback speed are its state.
    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();
        [SerializeField] float _speed = 1;

        public float speed { get { return _speed; } set { _speed = value; } }
        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public class Rigidbody : Component
    {
        [SerializeField] Vector3 _velocity;
        public Vector3 velocity { get { return _velocity; } set { _velocity = value; } }
    }

    public class Collider : Component
    {
        [SerializeField] bool _enabled = true;
        public bool enabled { get { return _enabled; } set { _enabled = value; } }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent) {
                    Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal virtual bool Overlaps(Collider other) { return false; }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 _center;
        [SerializeField] Vector3 _size = Vector3.one;

        public Vector3 center { get { return _center; } set { _center = value; } }
        public Vector3 size { get { return _size; } set { _size = value; } }

        Vector3 HalfExtents { get { Vector3 s = Vector3.Scale(_size, transform.lossyScale) * 0.5f; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); } }

        /// <summary>
        /// Only box against box is tested here, with axis-aligned extents that ignore rotation,
        /// unlike Unity, which handles every collider shape and rotated boxes.
        /// </summary>
        internal override bool Overlaps(Collider other)
        {
            BoxCollider box = other as BoxCollider;
            if (box == null) return false;
            Vector3 d = transform.TransformPoint(_center) - box.transform.TransformPoint(box._center);
            Vector3 a = HalfExtents, b = box.HalfExtents;
            return Math.Abs(d.x) < a.x + b.x && Math.Abs(d.y) < a.y + b.y && Math.Abs(d.z) < a.z + b.z;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] Material _material;
        public Material material { get { return _material; } set { _material = value; } }
    }

    public class Texture : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();

        public Material(string name) { this.name = name; }

        public Material(Material source) : this(source.name)
        {
            foreach (KeyValuePair<string, Texture> t in source._textures) _textures[t.Key] = t.Value;
            foreach (KeyValuePair<string, Vector2> o in source._offsets) _offsets[o.Key] = o.Value;
        }

        public void SetTexture(string property, Texture texture) { _textures[property] = texture; }
        public Texture GetTexture(string property) { Texture t; return _textures.TryGetValue(property, out t) ? t : null; }
        public void SetTextureOffset(string property, Vector2 offset) { _offsets[property] = offset; }
        public Vector2 GetTextureOffset(string property) { Vector2 o; return _offsets.TryGetValue(property, out o) ? o : new Vector2(); }

        public override string ToString()
        {
            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, Texture> t in _textures) parts.Add(t.Key + " " + t.Value);
            foreach (KeyValuePair<string, Vector2> o in _offsets) parts.Add(o.Key + " offset " + o.Value);
            return name + " [" + string.Join(", ", parts) + "]";
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// No sound is made here and isPlaying stays true until Stop, whereas in Unity it turns
        /// false on its own when a non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = true; Host.Print("audio play: " + clip); }
        public void Stop() { isPlaying = false; Host.Print("audio stop: " + clip); }
    }

    public class GUISkin : Object { }

    // Draws nothing: records what each pass would draw in Host.Gui.
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static GUISkin skin { get; set; }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) { return scrollPosition; }

        public static void EndScrollView() { }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Host.Gui.Add("window \"" + text + "\" " + clientRect);
            func(id);
            return clientRect;
        }

        public static bool Button(Rect position, string text)
        {
            Host.Gui.Add("button \"" + text + "\" " + position);
            // Returns true for every button whose label matches the pressed label in this pass,
            // unlike Unity, which reacts to a real click inside the button's rectangle.
            return Host.pressedLabel == text;
        }

        public static void Box(Rect position, string text) { Host.Gui.Add("box \"" + text + "\" " + position); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction { }
}
