// Stand-in of the Unity engine (UnityEngine, UnityEngine.Events): a plain replacement of the engine's
// types, with only the members that the game's scripts and the example host call. It is not the
// engine; Engine.cs holds its scene and frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool IsNull(Object obj) => ReferenceEquals(obj, null) || obj.destroyed;

        /// <summary>
        /// As in the engine, a destroyed object equals null.
        /// </summary>
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj) => Engine.doomed.Add(obj);

        public static GameObject Instantiate(GameObject original) => Engine.Clone(original);

        /// <summary>
        /// Unlike Unity, which by default leaves out objects that are inactive, this stub also
        /// returns components on inactive GameObjects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.components.Where(Engine.InScene).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab;
        bool active = true;

        /// <summary>
        /// A RectTransform among the component types makes a UI object.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Unlike Unity, which adds every listed component type, this stub adds only the
            // Transform or RectTransform and ignores the other types.
            transform = (Transform)AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool InPrefab => prefab || transform.parent != null && transform.parent.gameObject.InPrefab;

        /// <summary>
        /// This stub only sets the flag; Unity also calls OnEnable or OnDisable on the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            // Unity calls Awake inside AddComponent on an active object; here Awake waits for
            // Engine.Awake or the next frame.
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            component.name = name;
            components.Add(component);
            Engine.components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;

        /// <summary>
        /// Runs the routine to its first yield now; the frame loop resumes it.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
    }

    /// <summary>
    /// Position and turn in the parent's space; a child follows its parent's position and turn.
    /// </summary>
    public class Transform : Component
    {
        [SerializeField] Vector3 local;
        [SerializeField] Vector3 localRight = new Vector3(1, 0, 0);
        [SerializeField] Vector3 localUp = new Vector3(0, 1, 0);
        [SerializeField] Vector3 localForward = new Vector3(0, 0, 1);
        /// <summary>
        /// Unlike Unity, where a parent's scale also scales its children's world positions, this
        /// stub never uses localScale in position maths.
        /// </summary>
        public Vector3 localScale = Vector3.one;
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get => parent == null ? local : parent.position + parent.Rotate(local);
            set => local = parent == null ? value : parent.Unrotate(value - parent.position);
        }

        public Vector3 right => Rotate(new Vector3(1, 0, 0));
        public Vector3 up => Rotate(new Vector3(0, 1, 0));
        Vector3 forward => Rotate(new Vector3(0, 0, 1));

        /// <summary>
        /// Keeps the world position and turn, as the engine does.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 at = position, r = right, u = up, f = forward;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = at;
            Turn(r, u, f);
        }

        /// <summary>
        /// Turns the forward (z) axis to the target; a zero direction leaves the turn as it is.
        /// </summary>
        public void LookAt(Vector3 target, Vector3 worldUp)
        {
            Vector3 f = (target - position).normalized;
            if (f.magnitude == 0) return;
            Vector3 r = Vector3.Cross(worldUp, f);
            if (r.magnitude < 1e-5f) r = Vector3.Cross(new Vector3(f.y, f.z, f.x), f);
            r = r.normalized;
            Turn(r, Vector3.Cross(f, r), f);
        }

        /// <summary>
        /// A direction in this transform's space, in the world's.
        /// </summary>
        Vector3 Rotate(Vector3 v)
        {
            Vector3 inParent = localRight * v.x + localUp * v.y + localForward * v.z;
            return parent == null ? inParent : parent.Rotate(inParent);
        }

        /// <summary>
        /// A direction in the world's space, in this transform's.
        /// </summary>
        Vector3 Unrotate(Vector3 v)
        {
            Vector3 inParent = parent == null ? v : parent.Unrotate(v);
            return new Vector3(Vector3.Dot(inParent, localRight), Vector3.Dot(inParent, localUp), Vector3.Dot(inParent, localForward));
        }

        void Turn(Vector3 worldRight, Vector3 worldUp, Vector3 worldForward)
        {
            localRight = parent == null ? worldRight : parent.Unrotate(worldRight);
            localUp = parent == null ? worldUp : parent.Unrotate(worldUp);
            localForward = parent == null ? worldForward : parent.Unrotate(worldForward);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude == 0 ? this : this * (1 / magnitude);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float k) => new Vector2(a.x * k, a.y * k);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 right => new Vector3(1, 0, 0);
        public float magnitude => MathF.Sqrt(Dot(this, this));
        public Vector3 normalized => magnitude == 0 ? this : this * (1 / magnitude);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
        public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f);
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public int sortingOrder;
    }

    /// <summary>
    /// Plays nothing; keeps what it was last told, so that the screen can be printed.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public string lastTrigger;

        public void SetTrigger(string name) => lastTrigger = name;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    /// <summary>
    /// A circle of this radius for overlaps; nothing is pushed apart.
    /// </summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public float radius = 0.5f;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float drag;
        internal Vector2 force;

        public void AddForce(Vector2 force) => this.force += force;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize;

        /// <summary>
        /// Unity's main camera is the first enabled camera tagged MainCamera; this stub takes the
        /// first Camera in the scene, with no tag and no enabled check.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault();

        /// <summary>
        /// Pixels of a 1920x1080 screen, (0, 0) at the bottom left.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 offset = position - transform.position;
            float pixelsPerUnit = 1080 / (2 * orthographicSize);
            return new Vector3(960 + offset.x * pixelsPerUnit, 540 + offset.y * pixelsPerUnit, offset.z);
        }
    }

    public enum KeyCode { A, D, E, I, J, K, L, O, P, S, U, W, UpArrow, DownArrow, LeftArrow, RightArrow }

    /// <summary>
    /// The keys that the host says are held this frame; a key is down on the frame it starts being held.
    /// </summary>
    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();

        public static bool anyKeyDown => held.Any(key => !before.Contains(key));

        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);

        /// <summary>
        /// Only "Interact", read from E, is known here; any other name gives false, where Unity
        /// reports a button that is not set up.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => buttonName == "Interact" && GetKeyDown(KeyCode.E);

        /// <summary>
        /// Any name other than "Horizontal" reads the vertical keys in this stub.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axisName == "Horizontal"
            ? Axis(KeyCode.RightArrow, KeyCode.D) - Axis(KeyCode.LeftArrow, KeyCode.A)
            : Axis(KeyCode.UpArrow, KeyCode.W) - Axis(KeyCode.DownArrow, KeyCode.S);

        static float Axis(KeyCode arrow, KeyCode letter) => held.Contains(arrow) || held.Contains(letter) ? 1 : 0;
    }

    public static class Time
    {
        /// <summary>
        /// A fixed 1/60 of a second; in Unity deltaTime varies from frame to frame.
        /// </summary>
        public static float deltaTime => 1f / 60;
        internal static float time;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> calls = new List<Action>();

        public void AddListener(Action call) => calls.Add(call);

        public void Invoke()
        {
            foreach (Action call in calls.ToArray()) call();
        }
    }
}
