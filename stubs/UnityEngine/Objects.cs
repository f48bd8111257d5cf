// A plain stand-in of the Unity engine, so that the game's scripts run here: the scene's objects and
// their components, with only the members that the scripts and the start call.
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static void Destroy(Object obj, float t = 0) => Engine.Destroys.Add((obj, Engine.GameTime + t));

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var source = (GameObject)original;
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.components.Clear();
            copy.components.AddRange(source.components.Select(c => c.CopyTo(copy)));
            copy.transform.position = position;
            return copy;
        }
    }

    // A new GameObject stands in the loaded scene until it is destroyed or another scene loads.
    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public Transform transform => GetComponent<Transform>();

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public AudioSource audio => GetComponent<AudioSource>();

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        internal Component CopyTo(GameObject copy)
        {
            var component = (Component)MemberwiseClone();
            component.gameObject = copy;
            return component;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        // The engine finds Start, Update, OnGUI and the others by name, private as they are.
        internal void Call(string method, params object[] args) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 eulerAngles;
        public Transform parent;

        public int childCount => Engine.Objects.Count(o => o.transform.parent == this);

        public void Rotate(Vector3 eulers) => eulerAngles = new Vector3(Turn(eulerAngles.x + eulers.x), Turn(eulerAngles.y + eulers.y), Turn(eulerAngles.z + eulers.z));

        static float Turn(float degrees) => (degrees % 360 + 360) % 360;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        // Its mass is 1.
        public void AddForce(Vector3 force) => velocity += force * Time.deltaTime;
    }

    // A sphere around the object's position.
    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public class Collision
    {
        public Transform transform;
    }

    public class Material
    {
        public Color color;
    }

    public class MeshRenderer : Component
    {
        public Material material = new();
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;

        public void Play() => Console.WriteLine("sound: " + clip.name);
    }
}
