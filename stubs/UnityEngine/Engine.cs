// A plain stand-in for the Unity engine: the frame, physics, input, camera, scenes and built-in components.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // The host's side: a new scene and the frames.
    public static class Engine
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Object> pending = new List<Object>();

        public static void Reset(string scene)
        {
            roots.ForEach(Kill);
            roots.Clear();
            pending.Clear();
            Physics.ignored.Clear();
            SceneManagement.SceneManager.scene.name = scene;
        }

        // a frame, with the keys pressed for it
        public static void Frame(params KeyCode[] pressed)
        {
            Input.down = pressed;
            Time.time += Time.deltaTime;
            // FixedUpdate runs exactly once per frame with the same step, while Unity runs it zero
            // or several times a frame depending on elapsed time.
            Each("FixedUpdate");
            Physics.Step();
            Each("Update");
            Input.down = new KeyCode[0];
            foreach (GameObject go in pending.OfType<GameObject>().Where(go => !go.destroyed).ToList())
            {
                go.siblings.Remove(go);
                Kill(go);
            }
            pending.Clear();
        }

        internal static List<T> All<T>() => roots.ToArray().SelectMany(r => r.GetComponentsInChildren<T>()).ToList();

        // Awake when a component first is active in the hierarchy
        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (Component c in go.components.Where(c => !c.awoken).ToList())
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            go.kids.ToList().ForEach(Wake);
        }

        // Start before a behaviour's first update
        static void Each(string message)
        {
            foreach (MonoBehaviour b in All<MonoBehaviour>().Where(b => b.gameObject.activeInHierarchy))
            {
                if (!b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
                Call(b, message);
            }
        }

        internal static void Call(Component c, string message, object value = null)
        {
            MethodInfo m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
        }

        static void Kill(GameObject go)
        {
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            go.kids.ForEach(Kill);
        }
    }

    public static class Physics
    {
        internal static HashSet<(object, object)> ignored = new HashSet<(object, object)>();
        static HashSet<(object, object)> touching = new HashSet<(object, object)>();

        static (object, object) Layers(int layer1, int layer2) => (Math.Min(layer1, layer2), Math.Max(layer1, layer2));

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (ignore)
                ignored.Add(Layers(layer1, layer2));
            else
                ignored.Remove(Layers(layer1, layer2));
        }

        public static void IgnoreCollision(BoxCollider collider1, BoxCollider collider2) => ignored.Add((collider1, collider2));

        // OnCollisionEnter to both, once, when two unit boxes begin to overlap
        internal static void Step()
        {
            List<BoxCollider> boxes = Engine.All<BoxCollider>();
            var now = new HashSet<(object, object)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    Vector3 d = a.transform.position - b.transform.position;
                    bool overlap = Math.Abs(d.x) < 1 && Math.Abs(d.y) < 1 && Math.Abs(d.z) < 1;
                    if (overlap && !ignored.Contains((a, b)) && !ignored.Contains((b, a)) && !ignored.Contains(Layers(a.gameObject.layer, b.gameObject.layer))
                        && now.Add((a, b)) && !touching.Contains((a, b)))
                    {
                        // Here the message needs no Rigidbody, unlike in Unity, and the Collision
                        // carries only the other object.
                        a.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = b.gameObject });
                        b.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = a.gameObject });
                    }
                }
            }
            touching = now;
        }
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public static class Time
    {
        /// <summary>
        /// deltaTime stays 0.02 every frame here. Unity measures it per frame.
        /// </summary>
        public static float deltaTime = 0.02f, fixedDeltaTime = 0.02f, time;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static KeyCode[] down = new KeyCode[0];

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum CursorMode { Auto }

    public static class Cursor
    {
        // what the player sees
        public static Texture2D texture;

        /// <summary>
        /// The hotspot and mode are ignored.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => Cursor.texture = texture;
    }

    public class Camera : Component
    {
        /// <summary>
        /// The first camera found, whatever its tag. Unity looks for the MainCamera tag.
        /// </summary>
        public static Camera main => Engine.All<Camera>().FirstOrDefault();

        // a 60° perspective from the camera's transform: z is the depth in front of it
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Quaternion r = transform.rotation;
            Vector3 p = new Quaternion(-r.x, -r.y, -r.z, r.w) * (position - transform.position);
            float f = Screen.height * 0.866f;
            return new Vector3(Screen.width / 2f + p.x / p.z * f, Screen.height / 2f + p.y / p.z * f, p.z);
        }
    }

    // a unit box at its object's position
    public class BoxCollider : Component { }

    public class Rigidbody : Component
    {
        public Vector3 angularVelocity;

        /// <summary>
        /// Torque is added straight to angularVelocity without mass or inertia, and nothing ever
        /// turns the body by it.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque) => angularVelocity += torque;
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        float startTime;

        void Awake() => startTime = Time.time;

        public bool IsAlive() => Time.time - startTime < duration;
    }

    public class AudioSource : Component
    {
        // what the player hears
        public int playCount;

        /// <summary>
        /// Plays nothing; it only counts the calls.
        /// </summary>
        public void PlayOneShot(AudioClip clip) => playCount++;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class AudioClip : Object { }

    public class Sprite : Object { }

    public class Texture2D : Object { }

    public class HideInInspector : Attribute { }

    public class SerializeField : Attribute { }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        internal static Scene scene;

        public static Scene GetActiveScene() => scene;

        // the new scene is empty: scenes are not written
        public static void LoadScene(string sceneName)
        {
            Engine.roots.Where(r => !r.kept).ToList().ForEach(Object.Destroy);
            scene.name = sceneName;
        }
    }
}
