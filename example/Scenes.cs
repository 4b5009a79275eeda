// The start plays the Unity engine's part: it builds scene 0 (menu) and scene 1 (game) in code,
// with the serialized values a scene would hold, and routes commands to the input actions and
// buttons that the scenes wire in Unity. Art and sounds are blank placeholders.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.InputSystem;

public static class Scenes
{
    /// <summary>
    /// Length of one simulated frame in seconds; every frame the host runs uses it, so a wait of 1
    /// is 50 frames.
    /// </summary>
    public const float Frame = 0.02f;

    // Runs after each frame, for the host to show what happened.
    public static Action Report = () => { };

    public static void Start()
    {
        // The builder must be set before the load, since LoadScene calls it. Calling Start again
        // discards every live object and rebuilds the menu.
        Engine.build = Build;
        Engine.LoadScene(0);
    }

    // Sets serialized fields by name, as a loaded scene does.
    public static T With<T>(this T component, params object[] fields) where T : Component
    {
        // Fields come as name, value pairs, e.g. With("power", 2f). An unknown name leaves Field
        // null and throws, an odd count throws on fields[i + 1], and SetValue throws when the
        // value's type does not fit the field.
        for (int i = 0; i < fields.Length; i += 2)
        {
            Field(component, (string)fields[i]).SetValue(component, fields[i + 1]);
        }
        return component;
    }

    /// <summary>
    /// Reads a field of any visibility; value types come back boxed, so callers compare them as
    /// objects or cast them.
    /// </summary>
    public static object Get(object owner, string field) => Field(owner, field).GetValue(owner);

    /// <summary>
    /// Finds fields of the runtime type and the public or protected ones it inherits; private
    /// fields declared in a base class are not found.
    /// </summary>
    private static FieldInfo Field(object owner, string name) =>
        owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

    /// <summary>
    /// Counts live objects that have a component of type T; prefabs are not live, so they are never
    /// counted.
    /// </summary>
    public static int Count<T>() => Engine.Live.Count(o => o.GetComponent<T>() != null);

    public static void Wait(float seconds)
    {
        // Frames are rounded to a whole count. 1 s gives 50 and 0.9 s gives 45, but 0.01 s gives
        // Math.Round(0.5), which is 0 under round-half-to-even, so no frame runs.
        for (int frame = 0; frame < Math.Round(seconds / Frame); frame++)
        {
            Engine.Step(Frame);
            // Runs after each frame, so events print with the time of the frame that raised them.
            Report();
        }
    }

    // Carries out one command; input reaches the game during the next frame. False when unknown.
    public static bool Command(string line)
    {
        // An empty or blank line leaves no words, so FirstOrDefault is null, which falls to
        // default and counts as unknown.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Null in the menu scene; move and fire then throw, which the host reports as an error.
        GameObject player = GameObject.Find("Player");
        switch (words.FirstOrDefault())
        {
            // A wait runs its frames and returns at once, without the extra frame or the clearing
            // of keys below.
            case "wait":
                Wait(Number(words[1]));
                return true;
            case "move":
                // The two numbers go in as the context's value, so ReadValue<Vector2> gives back
                // this vector; a missing number throws on words[2].
                player.GetComponent<PlayerController>().Move(new InputAction.CallbackContext(new Vector2(Number(words[1]), Number(words[2])), true));
                break;
            case "fire":
                player.GetComponent<PlayerShoot>().Fire(new InputAction.CallbackContext(null, true));
                break;
            case "key":
                // The key counts as pressed in the frame below, because it was not held the frame
                // before. It is held only during that frame.
                Engine.Keys.Add(words[1]);
                break;
            // The guard reads words[1], so a bare click throws. A click on any other word matches
            // no case and is unknown.
            case "click" when words[1] == "start":
                GameObject.Find("MenuManager").GetComponent<MenuManager>().startGame();
                break;
            case "click" when words[1] == "quit":
                GameObject.Find("MenuManager").GetComponent<MenuManager>().quitGame();
                break;
            case "sfx":
                AudioManager audio = GameObject.Find("AudioManager").GetComponent<AudioManager>();
                // Plays the jump clip through the manager; the stub's PlayOneShot logs it as a
                // sound event.
                audio.PlaySFX(audio.playerJump);
                break;
            default:
                return false;
        }
        // One frame lets the input act. Keys are cleared after it, so repeating a key command
        // presses the key again rather than holding it.
        Wait(Frame);
        Engine.Keys.Clear();
        return true;
    }

    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    private static void Build(int index)
    {
        // Built in both scenes; Camera.main finds it by this tag.
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>().orthographicSize = 5;
        if (index == 0)
        {
            new GameObject("MenuManager").AddComponent<MenuManager>();
            return;
        }
        // One blank sprite stands for every shoot type on the HUD.
        Sprite blank = new Sprite { name = "blank", texture = new Texture2D(32, 32) };

        // Bullet powers 2, 4 and 6 fall in BubbleManager's tiers C, B and A.
        GameObject[] bullets = new GameObject[3];
        for (int type = 0; type < 3; type++)
        {
            bullets[type] = Engine.Prefab("Bullet" + type);
            bullets[type].AddComponent<Bullet>().With("power", 2f + 2 * type);
            bullets[type].AddComponent<Rigidbody2D>();
            bullets[type].AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
        }
        GameObject player = new GameObject("Player") { tag = "Player" };
        player.transform.position = new Vector3(0, -3.5f, 0);
        GameObject bulletStart = new GameObject("BulletStart");
        bulletStart.transform.position = new Vector3(0, -3, 0);
        // The position is set before parenting, and the parent setter keeps world positions.
        // BulletStart therefore sits 0.5 above the player and moves with it.
        bulletStart.transform.parent = player.transform;
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<BoxCollider2D>();
        player.AddComponent<Animator>();
        player.AddComponent<PlayerController>();
        // Bullet prefabs and speeds are indexed by shoot type: types 0 and 1 fire at 8, type 2 at
        // 10.
        player.AddComponent<PlayerShoot>().With("bulletPrefabList", bullets, "bulletSpeedList", new float[] { 8, 8, 10 });
        player.AddComponent<PlayerDamage>();

        // Prefabs are not live, so they neither update nor collide until instantiated.
        GameObject bubble = Engine.Prefab("Bubble", "Bubble");
        bubble.AddComponent<Bubble>().With("powerTier", 1, "burstDelay", 0.3f);
        bubble.AddComponent<BoxCollider2D>();
        bubble.AddComponent<Animator>();
        // Tier A gives shoot type 2 with 3 ammo, tier B type 1 with 4, and tier C type 0 with 5.
        new GameObject("BubbleManager").AddComponent<BubbleManager>().With("bubblePrefab", bubble,
            "powerItemTierA", PowerItem(2, 3), "powerItemTierB", PowerItem(1, 4), "powerItemTierC", PowerItem(0, 5));

        GameObject icon = Engine.Prefab("AmmoIcon");
        icon.AddComponent<SpriteRenderer>();
        new GameObject("HUD") { tag = "HUD" }.AddComponent<HUD>().With("shootTypeSprites", new[] { blank, blank, blank }, "HUDAmmoElementPrefab", icon);

        ObstacleManager obstacles = new GameObject("ObstacleManager").AddComponent<ObstacleManager>();
        string[] kinds = { "barbele", "pico", "sable", "rock" };
        for (int i = 0; i < kinds.Length; i++)
        {
            GameObject obstacle = Engine.Prefab(kinds[i], "Obstacle");
            obstacle.AddComponent<Obstacle>().With("moveSpeed", 2f);
            // Field names are built from the kind, e.g. "picoPrefab", "picoMinDelay". The delays
            // run 2 to 5 for barbele, 3 to 6 for pico, 4 to 7 for sable and 5 to 8 for rock.
            obstacles.With(kinds[i] + "Prefab", obstacle, kinds[i] + "MinDelay", 2 + i, kinds[i] + "MaxDelay", 5 + i);
        }

        GameObject background = new GameObject("Background");
        background.AddComponent<MeshRenderer>();
        background.AddComponent<RollingBackground>().With("scrollSpeed", 0.1f);

        GameObject audio = new GameObject("AudioManager");
        // The first AudioSource added is musicSource. GetComponent returns the first, so the
        // host's music check reads the music source.
        audio.AddComponent<AudioManager>().With("musicSource", audio.AddComponent<AudioSource>(), "sfxSource", audio.AddComponent<AudioSource>(),
            "backgroundMusic", new AudioClip { name = "music" }, "playerJump", new AudioClip { name = "jump" });

        GameObject end = new GameObject("EndGame");
        // y 6 is one unit above the view's top edge, which the camera's size 5 puts at y 5.
        end.transform.position = new Vector3(0, 6, 0);
        end.AddComponent<EndGame>().With("nbSecondWaitForEnd", 60f);
    }

    private static GameObject PowerItem(int shootType, int ammo)
    {
        // Each item prefab is named after its shoot type and tagged "PowerItem".
        GameObject item = Engine.Prefab("PowerItem" + shootType, "PowerItem");
        item.AddComponent<FireItem>().With("shootType", shootType, "ammo", ammo, "moveSpeed", 1.5f);
        item.AddComponent<BoxCollider2D>();
        return item;
    }
}
