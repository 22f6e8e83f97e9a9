// A plain stand-in for the Unity engine: objects, game objects, components, transforms.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // at the end of the frame, with its children
        public static void Destroy(Object obj) => Engine.pending.Add(obj);

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var copies = new Dictionary<Object, Object>();
            // The copy keeps the original's name. Unity appends "(Clone)".
            GameObject copy = original.Copy(copies);
            // fields that point inside the copy point at the copies
            foreach (Object o in copies.Values)
            {
                foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.GetValue(o) is Object value && copies.TryGetValue(value, out Object c))
                        f.SetValue(o, c);
                }
                if (o is Component component)
                    component.awoken = component.started = false;
            }
            copy.transform.parent = parent;
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject copy = Instantiate(original, parent);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        internal Object Clone(Dictionary<Object, Object> copies)
        {
            Object copy = (Object)MemberwiseClone();
            copies[this] = copy;
            return copy;
        }

        static bool Dead(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        public int layer;
        public bool activeSelf = true;
        public Transform transform;
        internal bool kept;
        internal GameObject up;
        internal List<GameObject> kids = new List<GameObject>();
        internal List<Component> components = new List<Component>();

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.roots.Add(this);
        }

        internal List<GameObject> siblings => up == null ? Engine.roots : up.kids;
        internal bool activeInHierarchy => activeSelf && !destroyed && (up == null || up.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Wake(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            if (c is Transform t)
                components[0] = transform = t; // AddComponent<RectTransform> replaces the transform
            else
                components.Add(c);
            Engine.Wake(this);
            return c;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy)
                return new T[0];
            return components.OfType<T>().Concat(kids.SelectMany(kid => kid.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }

        // calls the method on each component that has it
        public void SendMessage(string methodName, object value = null)
        {
            // A message that no component handles is silently dropped, while Unity's default logs
            // an error.
            foreach (Component c in components.ToArray())
                Engine.Call(c, methodName, value);
        }

        public static GameObject Find(string name) => Engine.All<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);

        internal GameObject Copy(Dictionary<Object, Object> copies)
        {
            GameObject copy = (GameObject)Clone(copies);
            copy.components = components.Select(c => (Component)c.Clone(copies)).ToList();
            copy.kids = kids.Select(k => k.Copy(copies)).ToList();
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awoken, started;

        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        /// <summary>
        /// Not combined with the parent's rotation, unlike Unity's world rotation.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;

        // the local position is kept
        public Transform parent
        {
            get => gameObject.up?.transform;
            set
            {
                // Unity keeps the world position when the parent changes. Here the world position
                // moves by the new parent's position.
                gameObject.siblings.Remove(gameObject);
                gameObject.up = value?.gameObject;
                gameObject.siblings.Add(gameObject);
                Engine.Wake(gameObject);
            }
        }

        public Vector3 position
        {
            // Only the parent's position is added; its rotation and scale are not applied as Unity
            // does.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 eulerAngles
        {
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        /// <summary>
        /// Only direct children are matched by exact name. Unity also accepts a path with slashes.
        /// </summary>
        public Transform Find(string name) => gameObject.kids.FirstOrDefault(k => k.name == name)?.transform;

        public IEnumerator GetEnumerator() => gameObject.kids.Select(k => k.transform).ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
