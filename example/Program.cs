// The engine's part: the build's scenes (0 menu, 1 game, 2 game over), made in code as the editor
// would save them, and the start, which plays an input script from standard input.
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

/// <summary>
/// Builds each scene in code. Install puts the scene builders into Engine.scenes, so a scene's
/// objects are made only when a Frame carries out the load that LoadScene asked for.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Install pairs each side's ships with that side's own lasers, so a ship never touches the
    /// lasers it fires, while it still touches the other side's lasers.
    /// </summary>
    public const int PlayerLayer = 8, PlayerLaserLayer = 9, EnemyLayer = 10, EnemyLaserLayer = 11;

    // The build's scene list and layer matrix, in an empty world.
    public static void Install()
    {
        // Reset clears the world, including the ignored layer pairs, so the IgnoreLayerCollision
        // calls must come after it.
        Engine.Reset();
        // Indexes 0 and 2 share the Buttons builder, which reads Engine.scene to tell them apart;
        // Frame sets that before it calls the builder.
        Engine.scenes = new Action[] { Buttons, Game, Buttons };
        Physics2D.IgnoreLayerCollision(PlayerLayer, PlayerLaserLayer);
        Physics2D.IgnoreLayerCollision(EnemyLayer, EnemyLaserLayer);
    }

    // Sets serialized fields, name and value in turn, as the inspector does.
    public static T Set<T>(T target, params object[] fields)
    {
        // Fields come in name/value pairs. For example, ("Damage", 50) sets Damage to 50. GetField
        // returns null for a name the runtime type lacks, and calling SetValue on that null
        // throws, so a misspelled name stops the build. The value must also be assignable to the
        // field's type.
        for (int i = 0; i < fields.Length; i += 2)
            target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, fields[i + 1]);
        return target;
    }

    /// <summary>
    /// A clip carries only its name, which is what the engine prints when the clip is played.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>
    /// With asset true, the object is a prefab part that stays out of the scene. The collider keeps
    /// the engine's default radius of 0.5.
    /// </summary>
    static GameObject Body(string name, int layer, bool asset, float x, float y)
    {
        var g = new GameObject(name, asset) { layer = layer };
        g.transform.position = new Vector3(x, y);
        g.AddComponent<CircleCollider2D>();
        return g;
    }

    /// <summary>
    /// The Rigidbody2D is what lets Frame move the copies by their velocity. The smaller 0.2 radius
    /// means a laser must come closer than a ship before it touches anything.
    /// </summary>
    static GameObject Laser(string name, int layer, int damage)
    {
        var g = Body(name, layer, true, 0, 0);
        g.GetComponent<CircleCollider2D>().radius = 0.2f;
        g.AddComponent<Rigidbody2D>();
        Set(g.AddComponent<DamageDealer>(), "Damage", damage);
        return g;
    }

    /// <summary>
    /// The camera stays at the origin. In ViewportToWorldPoint, these values map viewport x from 0
    /// to 1 onto -4.5 to 4.5, since 0.5·2·8·9/16 = 4.5, and viewport y onto -8 to 8. Every scene
    /// builds these two objects.
    /// </summary>
    static void Common()
    {
        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.orthographicSize = 8f;
        camera.aspect = 9 / 16f;
        new GameObject("Game Music").AddComponent<GameMusic>();
    }

    // A behaviour with its text on the same object.
    static void Display<T>(string name, string textField) where T : MonoBehaviour, new()
    {
        var g = new GameObject(name);
        Set(g.AddComponent<T>(), textField, g.AddComponent<TextMeshProUGUI>());
    }

    // Scenes 0 and 2: the menu and game over, with the buttons' Level.
    static void Buttons()
    {
        Console.WriteLine(Engine.scene == 0 ? "scene 0: menu" : "scene 2: game over");
        Common();
        new GameObject("Buttons").AddComponent<Level>();
    }

    // An enemy wave down from above x, across to -x and out at the top.
    static WaveConfig Wave(float x)
    {
        var path = new GameObject("Path", true);
        foreach (var (px, py) in new[] { (x, 9f), (x, 2f), (-x, 2f), (-x, 9f) })
        {
            var point = new GameObject("Waypoint", true);
            point.transform.position = new Vector3(px, py);
            point.transform.SetParent(path.transform);
        }
        var enemy = Body("Enemy", EnemyLayer, true, 0, 0);
        enemy.AddComponent<EnemyPath>();
        Set(enemy.AddComponent<Enemy>(), "Explosion", new GameObject("Explosion", true), "DeathSound", Clip("enemy-death"),
            "DeathVolume", 0.7f, "BonusPerDeath", 100, "Projectile", Laser("Enemy Laser", EnemyLaserLayer, 100),
            "FireSound", Clip("enemy-laser"), "FireVolume", 0.2f, "projectilefireperiod", 10f);
        // Each wave is three enemies spawned one second apart, moving at 2 units a second.
        return Set(new WaveConfig(), "enemyPrefab", enemy, "pathPrefab", path, "timeBetweenSpawns", 1f, "NumberOfEnemys", 3, "moveSpeed", 2f);
    }

    public static void Game()
    {
        Console.WriteLine("scene 1: game");
        Common();
        var background = new GameObject("Background");
        background.AddComponent<Renderer>();
        background.AddComponent<BackgroundScroller>();
        // The player is the one live ship at load, at (0,-6), on the player layer.
        Set(Body("Player", PlayerLayer, false, 0, -6).AddComponent<Player>(), "shoot", Laser("Player Laser", PlayerLaserLayer, 50),
            "Explosion", new GameObject("Explosion", true), "DeathSound", Clip("player-death"), "FireSound", Clip("player-laser"),
            "DeathVolume", 1f, "FireVolume", 0.2f);
        // The list order sets the run order, the wave at x = -3 first and then the wave at x = 3.
        // With looping set, the tests see the list start over.
        Set(new GameObject("Enemy Spawner").AddComponent<EnemySpawner>(), "waveConfigs", new List<WaveConfig> { Wave(-3), Wave(3) }, "looping", true);
        new GameObject("Level").AddComponent<Level>();
        Display<Score>("Score", "scoreText");
        Display<HealthDisplay>("Health", "PlayerHealth");
    }
}

public static class Program
{
    // Input lines: "<frames> <horizontal> <vertical> <fire>", or "click <LoadScene|LoadGame|Quit> [index]".
    public static void Main()
    {
        // LoadScene only records the index. The Frame that follows builds scene 0 before any input
        // is read.
        Scenes.Install();
        SceneManager.LoadScene(0);
        Engine.Frame();
        // The loop ends at end of input or once Quit has set Engine.quit, whichever comes first.
        for (string line; !Engine.quit && (line = Console.ReadLine()) != null;)
        {
            var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            if (w[0] == "click")
            {
                // The method is found by name on Level and invoked on the first live Level. A
                // third word is parsed as its int argument; without one, the method is called with
                // no arguments. The frame after it carries out any load the method asked for.
                typeof(Level).GetMethod(w[1]).Invoke(Object.FindObjectOfType<Level>(), w.Length > 2 ? new object[] { int.Parse(w[2]) } : null);
                Engine.Frame();
            }
            else
            {
                // The values stay held for every frame of this line and for later lines until
                // another movement line changes them. For example, "30 1 0 1" runs 30 frames, half
                // a second, holding right and fire.
                Input.Horizontal = float.Parse(w[1]);
                Input.Vertical = float.Parse(w[2]);
                Input.Fire1 = w[3] == "1";
                for (int i = int.Parse(w[0]); i > 0 && !Engine.quit; i--) Engine.Frame();
            }
            var player = Object.FindObjectOfType<Player>();
            var background = Object.FindObjectOfType<BackgroundScroller>();
            // A status line follows every command, including clicks.
            Console.WriteLine($"t={Engine.time:0.00} scene={Engine.scene} player={(player ? $"{player.transform.position.x:0.00},{player.transform.position.y:0.00}" : "none")}" +
                $" health={Text<HealthDisplay>()} score={Text<Score>()} enemies={Count<Enemy>()} lasers={Count<DamageDealer>()}" +
                $" background={(background ? background.GetComponent<Renderer>().material.mainTextureOffset.y : 0):0.00} music={Count<GameMusic>()}");
        }
        if (Engine.quit) Console.WriteLine("quit");
    }

    /// <summary>
    /// Gives "-" when no such object is live, as for the score and health in the menu.
    /// </summary>
    static string Text<T>() where T : Component => Object.FindObjectOfType<T>()?.GetComponent<TextMeshProUGUI>().text ?? "-";
    /// <summary>
    /// Only objects in the live scene count; prefabs and destroyed objects do not.
    /// </summary>
    static int Count<T>() => Object.FindObjectsOfType(typeof(T)).Length;
}
