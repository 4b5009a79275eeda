// The start: reads commands from standard input, one a line, and prints what a player would see.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        // Sets the invariant culture so the times and positions printed below use a dot as decimal
        // separator on any machine.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        // Set before Start so each frame run by a wait prints its events at that frame's time; the
        // events from building the first scene are printed by the call after Start.
        Scenes.Report = ShowEvents;
        Scenes.Start();
        ShowEvents();
        Console.WriteLine(Status());
        string line;
        // Stops at the end of input, or once the game has called Application.Quit, which sets
        // Engine.quit.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "look")
            {
                // Lists every live object without running a frame, then falls through to the
                // status line.
                foreach (GameObject o in Engine.Live)
                {
                    Console.WriteLine($"  {o.name} [{o.tag}] {o.transform.position}");
                }
            }
            else
            {
                // A missing argument, a number that does not parse, or a command needing an object
                // the current scene lacks ends up in the catch. GetBaseException unwraps the
                // TargetInvocationException that reflection-invoked messages throw. After an
                // error, continue skips the status line.
                try
                {
                    if (!Scenes.Command(line))
                    {
                        Console.WriteLine("error: unknown command: " + line);
                        continue;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine($"error: {line}: {e.GetBaseException().Message}");
                    continue;
                }
            }
            Console.WriteLine(Status());
        }
    }

    private static void ShowEvents()
    {
        foreach (string happened in Engine.Events)
        {
            Console.WriteLine($"[{Engine.time:0.00}] {happened}");
        }
        Engine.Events.Clear();
    }

    private static string Status()
    {
        string state = "player -";
        // The menu scene has no Player, so the line keeps "player -" there.
        GameObject player = GameObject.Find("Player");
        if (player != null)
        {
            PlayerShoot shoot = player.GetComponent<PlayerShoot>();
            state = $"player {player.transform.position} type {shoot.shootType} stock {Scenes.Get(shoot, "bulletStock")} dead {shoot.IsDead()}";
        }
        // Both lookups give null in the menu scene, which leaves the offset blank and music False.
        MeshRenderer background = GameObject.Find("Background")?.GetComponent<MeshRenderer>();
        AudioSource music = GameObject.Find("AudioManager")?.GetComponent<AudioSource>();
        return $"t {Engine.time:0.00} scene {Engine.scene} {state} hud {Scenes.Count<SpriteRenderer>()} bubbles {Scenes.Count<Bubble>()}"
            + $" items {Scenes.Count<FireItem>()} bullets {Scenes.Count<Bullet>()} obstacles {Scenes.Count<Obstacle>()}"
            + $" offset {background?.material.GetTextureOffset("_MainTex").y:0.00} music {music?.isPlaying ?? false}";
    }
}
