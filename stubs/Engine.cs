// Stand-in of the Unity engine's host side: the running scene, prefabs, Instantiate's cloning and the
// frame loop at 60 frames a second. The host builds the scene, calls Awake, then Frame once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Object> doomed = new List<Object>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float due)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// Unloads the running scene: every object is destroyed, and clock, input and tweens start anew.
        /// </summary>
        public static void Clear()
        {
            foreach (Component component in components)
            {
                component.destroyed = true;
                component.gameObject.destroyed = true;
            }
            components.Clear();
            doomed.Clear();
            routines.Clear();
            touching.Clear();
            DOTween.tweens.Clear();
            Input.held.Clear();
            Input.before.Clear();
            Time.time = 0;
        }

        /// <summary>
        /// Keeps a hierarchy out of the running scene, to be cloned only, as a prefab asset is.
        /// </summary>
        public static GameObject Prefab(GameObject gameObject)
        {
            gameObject.prefab = true;
            return gameObject;
        }

        /// <summary>
        /// Awake, once, on each scene component that has not had it, in the order they were created.
        /// </summary>
        public static void Awake()
        {
            foreach (MonoBehaviour behaviour in components.Where(InScene).OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
                Wake(behaviour);
        }

        /// <summary>
        /// One frame with these keys held: physics and triggers, Update, coroutines, tweens,
        /// LateUpdate, then the frame's Destroy calls.
        /// </summary>
        public static void Frame(params KeyCode[] held)
        {
            Time.time += Time.deltaTime;
            Input.before = Input.held;
            Input.held = new HashSet<KeyCode>(held);
            Awake();
            Physics();
            SendAll("Update");
            foreach (var waiting in routines.Where(r => Time.time + 1e-4f >= r.due).ToList())
            {
                routines.Remove(waiting);
                if (waiting.owner != null) Resume(waiting.owner, waiting.routine);
            }
            DOTween.Update(Time.deltaTime);
            SendAll("LateUpdate");
            foreach (Object obj in doomed.ToList()) Kill(obj);
            doomed.Clear();
            components.RemoveAll(c => c.destroyed);
        }

        internal static bool InScene(Component component) => !component.destroyed && !component.gameObject.InPrefab;

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((owner, routine, Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0)));
        }

        /// <summary>
        /// Clones the whole hierarchy: fields that the engine serialises (public or [SerializeField])
        /// are copied, lists anew, and references into the original point at the clone's own parts.
        /// </summary>
        internal static GameObject Clone(GameObject original)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(original, null, copies);
            foreach (var pair in copies)
                if (pair.Key is Component component) CopyFields(component, (Component)pair.Value, copies);
            foreach (MonoBehaviour behaviour in copies.Values.OfType<MonoBehaviour>().ToList())
                Wake(behaviour);
            return clone;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            var clone = new GameObject(original.name, original.transform.GetType());
            clone.SetActive(original.activeSelf);
            clone.transform.parent = parent;
            parent?.children.Add(clone.transform);
            copies[original] = clone;
            copies[original.transform] = clone.transform;
            foreach (Component component in original.components.Skip(1))
                copies[component] = clone.AddComponent(component.GetType());
            foreach (Transform child in original.transform.children)
                CloneTree(child.gameObject, clone.transform, copies);
            return clone;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> copies)
        {
            for (Type type = from.GetType(); type != typeof(object); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                        field.SetValue(to, Copy(field.GetValue(from), copies));
        }

        static object Copy(object value, Dictionary<Object, Object> copies)
        {
            if (value is Object obj && copies.TryGetValue(obj, out Object clone)) return clone;
            if (!(value is IList list)) return value;
            var fresh = (IList)Activator.CreateInstance(value.GetType());
            foreach (object item in list) fresh.Add(Copy(item, copies));
            return fresh;
        }

        static void Wake(MonoBehaviour behaviour)
        {
            behaviour.awoken = true;
            Send(behaviour, "Awake");
        }

        /// <summary>
        /// Force changes velocity, drag slows it, velocity moves the body; then OnTriggerEnter2D and
        /// OnTriggerExit2D for pairs of enabled colliders, one a trigger, that start or stop overlapping.
        /// </summary>
        static void Physics()
        {
            float dt = Time.deltaTime;
            foreach (Rigidbody2D body in Live<Rigidbody2D>())
            {
                body.velocity = (body.velocity + body.force * dt) * (1 / (1 + body.drag * dt));
                body.force = Vector2.zero;
                body.transform.position += (Vector3)(body.velocity * dt);
            }

            var now = new HashSet<(Collider2D, Collider2D)>();
            Collider2D[] colliders = Live<Collider2D>().Where(c => c.enabled).ToArray();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    float distance = ((Vector2)(a.transform.position - b.transform.position)).magnitude;
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && distance < a.radius + b.radius)
                        now.Add((a, b));
                }
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList()) Touch(pair, "OnTriggerExit2D");
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList()) Touch(pair, "OnTriggerEnter2D");
            touching = now;
        }

        static IEnumerable<T> Live<T>() where T : Component =>
            components.Where(InScene).OfType<T>().Where(c => c.gameObject.activeInHierarchy).ToList();

        static void Touch((Collider2D a, Collider2D b) pair, string message)
        {
            foreach (Component component in pair.a.gameObject.components.Where(c => !c.destroyed).ToList()) Send(component, message, pair.b);
            foreach (Component component in pair.b.gameObject.components.Where(c => !c.destroyed).ToList()) Send(component, message, pair.a);
        }

        static void SendAll(string message)
        {
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>())
                if (behaviour.enabled) Send(behaviour, message);
        }

        /// <summary>
        /// Calls a message method, private ones too, found by name; as the engine does, an exception
        /// is logged and the frame goes on.
        /// </summary>
        static void Send(Component target, string message, params object[] arguments)
        {
            MethodInfo method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        static void Kill(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject gameObject)
            {
                gameObject.transform.parent?.children.Remove(gameObject.transform);
                foreach (Component component in gameObject.components) component.destroyed = true;
                foreach (Transform child in gameObject.transform.children.ToList()) Kill(child.gameObject);
            }
        }
    }
}
