// Stand-in for the Unity engine: the built-in components, assets and attributes, done plainly.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        // An orthographic view: 0 to 1 across it.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            float height = 2 * orthographicSize;
            float width = height * Screen.width / Screen.height;
            return new Vector3((position.x - centre.x) / width + 0.5f, (position.y - centre.y) / height + 0.5f, position.z - centre.z);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;

        public void Sleep()
        {
            linearVelocity = new Vector2(0, 0);
        }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Animator : Behaviour
    {
        private Dictionary<string, int> integers = new Dictionary<string, int>();
        private Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetInteger(string name, int value) => integers[name] = value;
        public int GetInteger(string name) => integers.GetValueOrDefault(name);
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.GetValueOrDefault(name);

        internal override Component Copy()
        {
            Animator copy = (Animator)base.Copy();
            copy.integers = new Dictionary<string, int>(integers);
            copy.bools = new Dictionary<string, bool>(bools);
            return copy;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true from here on in this stub, while Unity's turns false when a clip
        /// that does not loop ends.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
            Engine.Events.Add("music: " + clip?.name);
        }

        public void PlayOneShot(AudioClip clip)
        {
            Engine.Events.Add("sound: " + clip?.name);
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material() { }

        public Material(Material source)
        {
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => offsets.GetValueOrDefault(name);
    }

    public class MeshRenderer : Component
    {
        public Material sharedMaterial = new Material();
        private Material own;

        // The renderer's own copy of the shared material, made on first use.
        public Material material => own ??= new Material(sharedMaterial);
    }

    public class Texture2D : Object
    {
        public int width;

        /// <summary>
        /// The height is ignored in this stub, unlike Unity's Texture2D, which keeps it as its
        /// height.
        /// </summary>
        public Texture2D(int width, int height)
        {
            this.width = width;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text here, and the range at 450, are dropped in this stub; Unity's attributes
        /// keep them in fields.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    public class SerializeField : Attribute { }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}
