/*
 * Each test builds the example's scenes in a fresh world, then drives Engine.Frame itself, sets
 * the Input statics, and reads state back through the Find helpers and the shown TextMeshProUGUI
 * text. Reset reseeds Random and every frame is 1/60 s, so frame counts and positions repeat
 * exactly. Quiet prepares player-only tests. Hit drops an overlapping object onto a target, and
 * with step false two hits can be placed so that both land in the same frame.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// Each test loads the example's scenes into an empty world and runs frames of 1/60 s.
public class JobTests
{
    /// <summary>
    /// The Frame is needed because LoadScene only records the index.
    /// </summary>
    static void Load(int scene) { Scenes.Install(); SceneManager.LoadScene(scene); Engine.Frame(); }
    /// <summary>
    /// Rounding turns seconds into whole frames. For example, 0.1 s becomes 6 frames.
    /// </summary>
    static void Run(double seconds) { for (int i = (int)System.Math.Round(seconds * 60); i > 0; i--) Engine.Frame(); }
    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    static List<T> All<T>() => Object.FindObjectsOfType(typeof(T)).Cast<T>().ToList();
    static string Shown<T>() where T : Component => Find<T>().GetComponent<TextMeshProUGUI>().text;
    static void Remove<T>() where T : Component { foreach (var c in All<T>()) Object.Destroy(c.gameObject); }
    /// <summary>
    /// A direction of 1 picks rigidbodies moving up, and -1 picks those moving down. In these
    /// scenes only lasers have rigidbodies.
    /// </summary>
    static List<Rigidbody2D> Lasers(float direction) => All<Rigidbody2D>().Where(r => r.velocity.y * direction > 0).ToList();

    // A game with its ships in place and no enemies coming.
    static Player Quiet()
    {
        Load(1);
        // Objects made in the loading frame start one frame later, so this Frame runs their Start,
        // and anything Start creates exists before it is removed.
        Engine.Frame();
        Remove<EnemySpawner>();
        Remove<Enemy>();
        // Destroy only schedules removal. This Frame's sweep carries it out.
        Engine.Frame();
        return Find<Player>();
    }

    /// <summary>
    /// A layer of 0 is in no ignored pair, so the hit touches ships of either side. Placed at the
    /// target's position, its distance of 0 is below any radius sum. With damage 0 it is a plain
    /// collider with no DamageDealer.
    /// </summary>
    static GameObject Hit(Component at, int damage, int layer = 0, bool step = true)
    {
        var g = new GameObject("Hit") { layer = layer };
        g.transform.position = at.transform.position;
        g.AddComponent<CircleCollider2D>();
        if (damage > 0) Scenes.Set(g.AddComponent<DamageDealer>(), "Damage", damage);
        if (step) Engine.Frame();
        return g;
    }

    [Fact]
    public void BackgroundScrollsDownBySpeedTimesTime()
    {
        Load(1);
        Run(0.1);
        var material = Find<BackgroundScroller>().GetComponent<Renderer>().material;
        var before = material.mainTextureOffset.y;
        Run(1);
        Assert.Equal(before - 0.5f, material.mainTextureOffset.y, 3);
    }

    [Fact]
    public void PlayerMovesWithTheAxesAndStopsAtTheEdgeLessPadding()
    {
        var player = Quiet();
        Input.Horizontal = 1;
        Input.Vertical = -1;
        Run(0.1);
        // One unit in 6 frames means 10 units a second on each axis.
        Assert.Equal(1f, player.transform.position.x, 3);
        Assert.Equal(-7f, player.transform.position.y, 3);
        Run(1);
        // These are the camera's bounds of 4.5 and -8, each less 0.5 of padding.
        Assert.Equal((4f, -7.5f), (player.transform.position.x, player.transform.position.y));
    }

    [Fact]
    public void HoldingFireShootsUpEveryPeriodUntilReleaseAndLasersLastFiveSeconds()
    {
        Quiet();
        Input.Fire1 = true;
        Run(0.5);
        // One laser every 0.1 s, each moving up at 10.
        Assert.Equal(5, Lasers(1).Count);
        Assert.All(Lasers(1), r => Assert.Equal(10f, r.velocity.y));
        Input.Fire1 = false;
        // At 4.8 s all five lasers remain. By 5.5 s each has passed its five seconds and is gone.
        Run(4.3);
        Assert.Equal(5, Lasers(1).Count);
        Run(0.7);
        Assert.Empty(Lasers(1));
    }

    [Fact]
    public void DamageDealerHittingThePlayerLowersHealthShownAndIsUsedUp()
    {
        var player = Quiet();
        var rock = Hit(player, 0);
        var laser = Hit(player, 30);
        Engine.Frame();
        // 200 - 30 = 170. The rock, having no DamageDealer, neither hurts the player nor is used
        // up.
        Assert.Equal("170", Shown<HealthDisplay>());
        Assert.False(laser);
        Assert.True(rock);
    }

    [Fact]
    public void PlayerAtZeroHealthIsGoneAndGameOverLoadsThreeSecondsLater()
    {
        var player = Quiet();
        Hit(player, 100);
        Hit(player, 100, step: false);
        Hit(player, 100);
        // Two 100-point hits land on a player at 100 in one frame, and still only one explosion is
        // made.
        Assert.Single(All<Transform>(), t => t.gameObject.name == "Explosion(Clone)");
        Assert.Equal("0", Shown<HealthDisplay>());
        Assert.Null(Find<Player>());
        Run(2.9);
        Assert.Equal(1, Engine.scene);
        Run(0.2);
        Assert.Equal(2, Engine.scene);
    }

    [Fact]
    public void EnemyFiresDownWithinItsLongestDelayAndAgain()
    {
        Load(1);
        Engine.Frame();
        Remove<EnemySpawner>();
        Remove<Player>();
        var shots = new HashSet<Rigidbody2D>();
        // Collects every downward laser seen over 183 frames, about 3.05 s.
        void Watch() { for (int i = 0; i < 183; i++) { Engine.Frame(); shots.UnionWith(Lasers(-1)); } }
        Watch();
        Assert.InRange(shots.Count, 1, 15);
        Assert.All(shots, r => Assert.Equal(-10f, r.velocity.y));
        var first = shots.Count;
        Watch();
        Assert.True(shots.Count > first);
    }

    [Fact]
    public void PlayerLaserDamagesEnemyAndTheLethalHitScoresItsBonus()
    {
        Load(1);
        Engine.Frame();
        var enemy = Find<Enemy>();
        Hit(enemy, 50, Scenes.PlayerLaserLayer);
        Assert.True(enemy);
        Assert.Equal("0", Shown<Score>());
        Hit(enemy, 50, Scenes.PlayerLaserLayer, step: false);
        // Both hits land in one frame, and the bonus is scored once, 100.
        Hit(enemy, 50, Scenes.PlayerLaserLayer);
        Assert.False(enemy);
        Assert.Equal("100", Shown<Score>());
    }

    [Fact]
    public void EnemyFollowsItsWaypointsAtTheWaveSpeedThenRemovesItself()
    {
        Load(1);
        Engine.Frame();
        Remove<EnemySpawner>();
        var enemy = Find<EnemyPath>();
        void At(float x, float y)
        {
            Assert.Equal(x, enemy.transform.position.x, 0.1);
            Assert.Equal(y, enemy.transform.position.y, 0.1);
        }
        // At 2 units a second the enemy goes 7 down in 3.5 s, 6 across in 3 s, and 7 up in 3.5 s.
        // After 1 s it has dropped from 9 to 7.
        At(-3, 9);
        Run(1);
        At(-3, 7);
        Run(2.5);
        At(-3, 2);
        Run(3);
        At(3, 2);
        Run(3.5);
        At(3, 9);
        Assert.True(enemy);
        Run(0.05);
        Assert.False(enemy);
    }

    static List<float> Spawns(double seconds)
    {
        var seen = new HashSet<Enemy>();
        var xs = new List<float>();
        for (int i = 0; i < seconds * 60; i++)
        {
            Engine.Frame();
            // seen.Add is true only the first time an enemy appears, so each spawn records its x
            // once.
            foreach (var e in All<Enemy>().Where(seen.Add)) xs.Add(e.transform.position.x);
        }
        return xs;
    }

    [Fact]
    public void SpawnerRunsWavesFromStartingWaveAndLoopsOnlyWhenLooping()
    {
        Load(1);
        Scenes.Set(Find<EnemySpawner>(), "StartingWave", 1);
        // Starting at index 1 runs the x = 3 wave first, and looping repeats it.
        Assert.Equal(new[] { 3f, 3, 3, 3, 3, 3 }, Spawns(6.5).Take(6));
        Load(1);
        Scenes.Set(Find<EnemySpawner>(), "looping", false);
        // Without looping, the run ends with the x = -3 wave and then the x = 3 wave, and no
        // spawns follow within 12 s.
        Assert.Equal(new[] { -3f, -3, -3, 3, 3, 3 }, Spawns(12));
    }

    [Fact]
    public void ScoreCarriesIntoGameOverAndLoadGameStartsAgainFromZero()
    {
        Load(1);
        Engine.Frame();
        Hit(Find<Enemy>(), 100, Scenes.PlayerLaserLayer);
        // 200 damage meets the player's full health.
        Hit(Find<Player>(), 200);
        Run(3.1);
        Assert.Equal(2, Engine.scene);
        Assert.Equal("100", Shown<Score>());
        Find<Level>().LoadGame(1);
        Run(0.05);
        Assert.Equal(1, Engine.scene);
        // A single Score means the one carried into game over did not survive into the new game.
        Assert.Single(All<Score>());
        Assert.Equal("0", Shown<Score>());
        Hit(Find<Enemy>(), 100, Scenes.PlayerLaserLayer);
        Assert.Equal("100", Shown<Score>());
    }

    [Fact]
    public void OneMusicObjectStaysAcrossSceneLoads()
    {
        Load(0);
        var music = Find<GameMusic>();
        foreach (var scene in new[] { 1, 2 })
        {
            SceneManager.LoadScene(scene);
            Run(0.05);
            // The object found in the menu must be the only one after each load.
            Assert.Same(music, Assert.Single(All<GameMusic>()));
        }
    }

    [Fact]
    public void MenuStartsTheGameAndQuitEndsTheRun()
    {
        Load(0);
        Find<Level>().LoadScene(1);
        Engine.Frame();
        Assert.Equal(1, Engine.scene);
        Assert.NotNull(Find<Player>());
        Find<Level>().Quit();
        Assert.True(Engine.quit);
    }
}
