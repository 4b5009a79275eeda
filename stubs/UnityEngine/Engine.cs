// Stand-in for the Unity engine: the frame loop and scene loading that the host drives, and the
// engine's static services (time, screen, input, random, quitting, scenes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        // The host's builder of the scene of a given index.
        public static Action<int> build;
        public static int scene;
        public static float time;
        public static bool quit;
        // Scene loads, quitting and sounds, in the order they happen, for the host to show.
        public static readonly List<string> Events = new List<string>();
        // Keys held down during the next frames.
        public static readonly HashSet<string> Keys = new HashSet<string>();
        // The keys held in the frame before, and those pressed since.
        private static HashSet<string> held = new HashSet<string>();
        internal static HashSet<string> pressed = new HashSet<string>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object target, float due)> destroys = new List<(Object, float)>();
        internal static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly List<(MonoBehaviour owner, IEnumerator routine, float due)> coroutines = new List<(MonoBehaviour, IEnumerator, float)>();
        private static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        internal static bool building;
        internal static int? pendingScene;

        public static IReadOnlyList<GameObject> Live => objects;

        // An object that is not live until it is instantiated.
        public static GameObject Prefab(string name, string tag = "Untagged") => new GameObject(name, false) { tag = tag };

        public static void LoadScene(int index)
        {
            foreach (GameObject o in objects.ToArray())
            {
                Remove(o);
            }
            pendingScene = null;
            scene = index;
            Events.Add("load scene " + index);
            building = true;
            build(index);
            building = false;
            foreach (Component component in objects.SelectMany(o => o.components).ToArray())
            {
                Awake(component);
            }
        }

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            pressed = new HashSet<string>(Keys.Except(held));
            held = new HashSet<string>(Keys);
            foreach (MonoBehaviour script in Scripts().Where(s => s.enabled && !s.started))
            {
                script.started = true;
                script.Send("Start");
            }
            // FixedUpdate runs once per step with the frame's deltaTime here, while Unity runs it
            // zero or more times a frame at its fixed timestep.
            Send("FixedUpdate");
            foreach (Rigidbody2D body in objects.SelectMany(o => o.components.OfType<Rigidbody2D>()).ToArray())
            {
                body.transform.position += body.linearVelocity * deltaTime;
            }
            Collide();
            Send("Update");
            foreach (var call in invokes.Where(i => i.due <= time).ToArray())
            {
                invokes.Remove(call);
                if (call.owner.gameObject.live)
                {
                    call.owner.Send(call.method);
                }
            }
            foreach (var coroutine in coroutines.Where(c => c.due <= time).ToArray())
            {
                coroutines.Remove(coroutine);
                if (coroutine.owner.gameObject.live)
                {
                    Resume(coroutine.owner, coroutine.routine);
                }
            }
            foreach (var destroy in destroys.Where(d => d.due <= time).ToArray())
            {
                destroys.Remove(destroy);
                if (destroy.target is GameObject o)
                {
                    Remove(o);
                }
                else
                {
                    Component component = (Component)destroy.target;
                    component.gameObject.components.Remove(component);
                }
            }
            if (pendingScene is int next)
            {
                LoadScene(next);
            }
        }

        internal static void Awake(Component component)
        {
            (component as MonoBehaviour)?.Send("Awake");
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                coroutines.Add((owner, routine, time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0)));
            }
        }

        private static MonoBehaviour[] Scripts() => objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();

        private static void Send(string message)
        {
            foreach (MonoBehaviour script in Scripts().Where(s => s.enabled && s.started))
            {
                script.Send(message);
            }
        }

        // Sends OnTriggerEnter2D to the scripts of both objects when two enabled boxes begin to overlap.
        private static void Collide()
        {
            // Any two enabled boxes raise triggers in this stub, with no check for a trigger flag,
            // a Rigidbody2D or rotation. Unity needs a Rigidbody2D and a trigger collider in the
            // pair.
            BoxCollider2D[] boxes = objects.SelectMany(o => o.components.OfType<BoxCollider2D>()).Where(b => b.enabled).ToArray();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Length; i++)
            {
                for (int j = i + 1; j < boxes.Length; j++)
                {
                    if (Overlap(boxes[i], boxes[j]))
                    {
                        now.Add((boxes[i], boxes[j]));
                    }
                }
            }
            foreach (var (a, b) in now.Where(pair => !touching.Contains(pair)))
            {
                Trigger(a, b);
                Trigger(b, a);
            }
            touching = now;
        }

        private static void Trigger(Collider2D target, Collider2D other)
        {
            foreach (MonoBehaviour script in target.gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                script.Send("OnTriggerEnter2D", other);
            }
        }

        private static bool Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            Vector3 pa = a.transform.position, pb = b.transform.position;
            Vector3 sa = a.transform.localScale, sb = b.transform.localScale;
            return Math.Abs(pa.x - pb.x) * 2 < a.size.x * sa.x + b.size.x * sb.x
                && Math.Abs(pa.y - pb.y) * 2 < a.size.y * sa.y + b.size.y * sb.y;
        }

        private static void Remove(GameObject o)
        {
            o.live = false;
            objects.Remove(o);
            foreach (Transform child in o.transform.children)
            {
                Remove(child.gameObject);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1920 by 1080 in this stub, while Unity reports the actual window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Input
    {
        /// <summary>
        /// Any string is accepted here, whereas Unity throws an ArgumentException for a key name it
        /// does not know.
        /// </summary>
        public static bool GetKey(string name) => Engine.Keys.Contains(name);

        public static bool GetKeyDown(string name) => Engine.pressed.Contains(name);
    }

    public static class Application
    {
        public static void Quit()
        {
            // Only sets the flag the host loop checks and logs an event. Unity's Quit ends the
            // player and is ignored in the Editor.
            Engine.quit = true;
            Engine.Events.Add("quit");
        }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        // From 0 to 1, both included.
        public static float value => random.Next(0x1000001) / (float)0x1000000;

        public static float Range(float min, float max) => min + (max - min) * value;

        // The maximum is excluded.
        public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene is loaded at the end of the frame.
        public static void LoadSceneAsync(int sceneBuildIndex)
        {
            // Returns nothing in this stub, while Unity's LoadSceneAsync returns an
            // AsyncOperation.
            Engine.pendingScene = sceneBuildIndex;
        }
    }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public struct CallbackContext
        {
            private readonly object value;

            public CallbackContext(object value, bool performed)
            {
                this.value = value;
                this.performed = performed;
            }

            public bool performed { get; }

            public T ReadValue<T>() where T : struct => (T)value;
        }
    }
}
