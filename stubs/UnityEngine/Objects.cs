// Stand-in for the Unity engine: its objects, components and scripts, done plainly.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = new GameObject(original.name + "(Clone)") { tag = original.tag };
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components)
            {
                // Only the original's own components are copied here, whereas Unity's Instantiate
                // clones the child objects too.
                clone.Attach(component.Copy());
            }
            foreach (Component component in clone.components.ToArray())
            {
                Engine.Awake(component);
            }
            return clone;
        }

        // Done at the end of the frame once the delay has passed.
        public static void Destroy(Object obj, float delay = 0f)
        {
            if (obj != null)
            {
                Engine.destroys.Add((obj, Engine.time + delay));
            }
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool live;

        // A new object is live in the loaded scene; the host makes prefabs with Engine.Prefab.
        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool live)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            this.live = live;
            if (live)
            {
                Engine.objects.Add(this);
            }
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            if (live && !Engine.building)
            {
                Engine.Awake(component);
            }
            return component;
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name);

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.tag == tag);

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Engine.time + time));
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(this, routine);
        }

        // Calls one of the script's messages (Awake, Update, OnTriggerEnter2D...) if it has it.
        internal void Send(string message, params object[] args)
        {
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
        }
    }

    public class Transform : Component
    {
        private Vector3 localPosition;
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        // A child keeps its offset from its parent, so it moves with it.
        public Vector3 position
        {
            // Parent rotation and scale are ignored in this stub; Unity applies them when
            // converting between local and world positions.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                // Setting null throws here, and the old parent keeps this transform among its
                // children. Unity's setter accepts null to unparent and detaches from the old
                // parent.
                Vector3 world = position;
                parentTransform = value;
                value.children.Add(this);
                position = world;
            }
        }

        public Vector3 up => rotation.Up();

        public Transform GetChild(int index) => children[index];
    }
}
