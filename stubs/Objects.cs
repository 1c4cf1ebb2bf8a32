// A plain stand-in for the Unity engine's objects and components, not Unity: only the members that
// the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a, b) || (IsGone(a) && IsGone(b));
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => base.GetHashCode();

        private static bool IsGone(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag, layer = original.layer };
            copy.components.Clear();
            foreach (Component component in original.components)
            {
                copy.components.Add(component.CopyFor(copy));
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.SetActive(original.activeSelf);
            return copy;
        }

        /// <summary>
        /// Destruction is immediate here: the object leaves the scene and compares equal to null at
        /// once, while Unity waits for the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                Host.scene.Remove(gameObject);
                gameObject.components.ForEach(c => c.destroyed = true);
            }
            obj.destroyed = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get; private set; } = true;
        public Transform transform => GetComponent<Transform>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Host.scene.Add(this);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// No Awake runs here; the next Host.Frame calls it, while Unity calls Awake inside
        /// AddComponent.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        // Calls the named method, private ones too, on each MonoBehaviour of the object.
        public void SendMessage(string methodName, object value = null)
        {
            // A method no behaviour has is skipped silently, unlike Unity, whose default option
            // logs an error when nothing receives the message.
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Call(methodName, value);
            }
        }

        public static GameObject Find(string name)
        {
            return Host.scene.FirstOrDefault(g => g.activeSelf && g.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Host.scene.Where(g => g.activeSelf && g.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // A fresh copy for another object: no array is shared with the original.
        internal Component CopyFor(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            for (Type type = GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.GetValue(this) is Array array)
                    {
                        field.SetValue(copy, array.Clone());
                    }
                }
            }
            if (copy is MonoBehaviour behaviour)
            {
                behaviour.awoken = false;
                behaviour.started = false;
            }
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        internal void Call(string methodName, object value = null)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
        }
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    // The host's part, which Unity itself has no like of: the scene, the frames and the input.
    public static class Host
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();

        // A prefab is an object outside the scene.
        public static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name);
            scene.Remove(prefab);
            return prefab;
        }

        public static void Clear()
        {
            scene.ToList().ForEach(Object.Destroy);
            SetMouse(new Vector3(0f, 0f, 0f), false, false);
        }

        public static void SetMouse(Vector3 position, bool pressed, bool held)
        {
            Input.mousePosition = position;
            Input.mouseDown = pressed;
            Input.mouseHeld = held;
        }

        public static void PressKey(KeyCode key)
        {
            Input.keysDown.Add(key);
        }

        /// <summary>
        /// Awake and Start for new behaviours run at the head of the next frame, and FixedUpdate
        /// once per frame, while Unity runs FixedUpdate on its own fixed timestep.
        /// </summary>
        public static void Frame()
        {
            Each(b => !b.awoken, b => b.awoken = true, "Awake");
            Each(b => !b.started, b => b.started = true, "Start");
            Each(b => true, b => { }, "FixedUpdate");
            Each(b => true, b => { }, "Update");
            Input.mouseDown = false;
            Input.keysDown.Clear();
        }

        private static void Each(Func<MonoBehaviour, bool> due, Action<MonoBehaviour> mark, string methodName)
        {
            foreach (GameObject gameObject in scene.ToList())
            {
                foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    if (gameObject.activeSelf && !gameObject.destroyed && due(behaviour))
                    {
                        mark(behaviour);
                        behaviour.Call(methodName);
                    }
                }
            }
        }
    }
}
