using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    public JobTests()
    {
        // Seeded so the positions, speeds and delays the game draws repeat from run to run.
        Random.InitState(7);
        Scenes.Start();
        Engine.Events.Clear();
    }

    private static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            // Each command must be known; one that throws fails the test.
            Assert.True(Scenes.Command(command));
        }
    }

    private static GameObject Player => GameObject.Find("Player");
    private static PlayerShoot Shoot => Player.GetComponent<PlayerShoot>();
    private static object Stock => Scenes.Get(Shoot, "bulletStock");
    private static BubbleManager Manager => GameObject.Find("BubbleManager").GetComponent<BubbleManager>();

    /// <summary>
    /// Components of type T on live objects, in scene order; prefabs are excluded.
    /// </summary>
    private static T[] All<T>() => Engine.Live.Select(o => o.GetComponent<T>()).Where(c => c != null).ToArray();

    // Instantiates the manager's power item of a tier.
    private static GameObject Drop(string tier, Vector3 position) =>
        Object.Instantiate((GameObject)Scenes.Get(Manager, "powerItemTier" + tier), position, Quaternion.identity);

    // Drops the manager's power item of a tier onto the player.
    private static GameObject Give(string tier)
    {
        // Spawned at the player, so the frame below puts the two boxes in overlap and the pickup
        // happens.
        GameObject item = Drop(tier, Player.transform.position);
        Run("wait 0.02");
        return item;
    }

    [Fact]
    public void MenuStartsTheGameAndQuits()
    {
        // Enter, return and the start button each load the game, with the menu rebuilt between
        // them. Escape and the quit button each log one quit.
        Run("key enter");
        Assert.Equal(1, Engine.scene);
        Scenes.Start();
        Run("key return");
        Assert.Equal(1, Engine.scene);
        Scenes.Start();
        Run("click start");
        Assert.Equal(1, Engine.scene);
        Scenes.Start();
        Engine.Events.Clear();
        Run("key escape", "click quit");
        Assert.Equal(new[] { "quit", "quit" }, Engine.Events);
    }

    [Fact]
    public void MoveSetsThePlayersVelocity()
    {
        Run("click start", "move 1 -0.5", "wait 1");
        // The move's own frame plus the 50 frames of wait 1 make 1.02 s at (4, -2). So x = 4 ×
        // 1.02 = 4.08 and y = -3.5 - 2 × 1.02 = -5.54.
        Assert.Equal(new Vector2(4, -2), Player.GetComponent<Rigidbody2D>().linearVelocity);
        Assert.Equal(4.08f, Player.transform.position.x, 3);
        Assert.Equal(-5.54f, Player.transform.position.y, 3);
    }

    [Fact]
    public void PlayerBelowTheViewReloadsTheGame()
    {
        Run("click start", "move 0 -1", "wait 1.5");
        // The click frame loaded the game once. After 1.52 s of moving down, no reload has
        // happened; within 0.2 s more one has, with the player back at its start.
        Assert.Equal(1, Engine.Events.Count(e => e == "load scene 1"));
        Run("wait 0.2");
        Assert.Equal(2, Engine.Events.Count(e => e == "load scene 1"));
        Assert.Equal(-3.5f, Player.transform.position.y);
    }

    [Fact]
    public void FireSpendsAmmoOnBulletsFromBulletStart()
    {
        Run("click start", "fire");
        Assert.Empty(All<Bullet>());
        Give("B");
        Run("fire");
        // Tier B gives 4 ammo and shoot type 1. One shot spends 1 of them and fires three bullets,
        // up and to either side, at type 1's speed 8.
        Assert.Equal(3, Stock);
        Assert.Equal(3, Scenes.Count<SpriteRenderer>());
        Bullet[] bullets = All<Bullet>();
        Assert.Equal(new[] { new Vector2(0, 8), new Vector2(8, 8), new Vector2(-8, 8) },
            bullets.Select(b => b.GetComponent<Rigidbody2D>().linearVelocity));
        Assert.Equal(0, bullets[0].transform.position.x, 3);
        // Bullets start at BulletStart, y -3, and have moved one frame: -3 + 8 × 0.02 = -2.84.
        Assert.Equal(-2.84f, bullets[0].transform.position.y, 3);
    }

    [Fact]
    public void BulletsGoOnceOutOfView()
    {
        Run("click start");
        Give("C");
        Run("fire", "wait 0.9");
        // After 46 frames a type-0 bullet at speed 8 is near y 4.4, still inside the view whose
        // top is y 5. Ten frames later it is near y 6 and gone.
        Assert.Single(All<Bullet>());
        Run("wait 0.2");
        Assert.Empty(All<Bullet>());
    }

    [Fact]
    public void BubblesSpawnAboveTheViewWithTheirIndex()
    {
        Run("click start");
        // Polls one frame at a time, for up to 101 frames, until the first bubble exists.
        for (int frame = 0; frame < 101 && All<Bubble>().Length == 0; frame++)
        {
            Run("wait 0.02");
        }
        Bubble bubble = All<Bubble>().Single();
        // In viewport terms, 7.5 to 10 is 1.25 to 1.5, so the bubble starts above the view.
        Assert.InRange(bubble.transform.position.y, 7.5f, 10f);
        Assert.InRange((float)Scenes.Get(bubble, "speed"), 1f, 3f);
        Assert.InRange((float)Scenes.Get(bubble, "lateralSpeed"), -0.5f, 0.5f);
        Assert.Equal(0, Scenes.Get(bubble, "index"));
    }

    [Fact]
    public void BubblesFallAndComeBackAboveTheView()
    {
        Run("click start", "wait 2.5");
        Bubble bubble = All<Bubble>()[0];
        Vector3 start = bubble.transform.position;
        Run("wait 0.5");
        Assert.Equal(start.x + 0.5f * (float)Scenes.Get(bubble, "lateralSpeed"), bubble.transform.position.x, 3);
        Assert.Equal(start.y - 0.5f * (float)Scenes.Get(bubble, "speed"), bubble.transform.position.y, 3);
        // y -9.99 is viewport -0.499, just inside the limit; the next frame's fall takes it below
        // -0.5, and the bubble is put back above the view.
        bubble.transform.position = new Vector3(-8, -9.99f, 0);
        Run("wait 0.1");
        Assert.InRange(bubble.transform.position.y, 7f, 10f);
    }

    [Fact]
    public void ShotBubbleBurstsAndDropsAnItemOfTheBulletsTier()
    {
        Run("click start", "wait 2.5");
        Give("B");
        Bubble bubble = All<Bubble>()[0];
        // Placed straight above BulletStart, so the upward bullet of the tier B shot hits it.
        // Power 4 then drops a tier B item, shoot type 1, at the bubble's x.
        bubble.transform.position = new Vector3(0, -1.5f, 0);
        Run("fire", "wait 0.2");
        Assert.True(bubble.GetComponent<Animator>().GetBool("burst"));
        Assert.Contains(All<FireItem>(), i => i.GetShootType() == 1 && System.Math.Abs(i.transform.position.x) < 0.1f);
        // By now the burstDelay of 0.3 s since the hit has passed, and the bubble is removed.
        Run("wait 0.3");
        Assert.DoesNotContain(bubble.gameObject, Engine.Live);
    }

    [Fact]
    public void PowerItemFallsAndGivesItsAmmoOnContact()
    {
        // With the stock empty, a tier C item has appeared within 0.1 s.
        Run("click start", "wait 0.1");
        FireItem item = All<FireItem>().Single();
        float y = item.transform.position.y;
        Run("wait 0.5");
        // Falls at moveSpeed 1.5: 1.5 × 0.5 s = 0.75.
        Assert.Equal(y - 0.75f, item.transform.position.y, 3);
        item.transform.position = Player.transform.position;
        Run("wait 0.02");
        Assert.Equal(5, Stock);
        Assert.Equal(5, Scenes.Count<SpriteRenderer>());
        Assert.DoesNotContain(item.gameObject, Engine.Live);
        Give("A");
        Assert.Equal(2, Shoot.shootType);
        // A tier A pickup replaces the stock of 5 rather than adding to it: type 2 with 3 ammo.
        Assert.Equal(3, Stock);
        GameObject fallen = Drop("B", new Vector3(-8, -9.99f, 0));
        Run("wait 0.04");
        // Dropped at viewport -0.499, the item is gone within two frames of falling.
        Assert.DoesNotContain(fallen, Engine.Live);
    }

    [Fact]
    public void LowTierItemAppearsWhileTheStockIsEmpty()
    {
        Run("click start", "wait 0.1");
        FireItem item = All<FireItem>().Single();
        Assert.Equal(0, item.GetShootType());
        Assert.InRange(item.transform.position.y, 7.3f, 10f);
        Object.Destroy(item.gameObject);
        Run("wait 0.04");
        // Destroying the item brings a new one while the stock is still empty. Once a tier B
        // pickup gives ammo, none appears.
        Assert.Single(All<FireItem>());
        Give("B");
        Object.Destroy(All<FireItem>().Single().gameObject);
        Run("wait 0.04");
        Assert.Empty(All<FireItem>());
    }

    [Fact]
    public void BubbleCostsTheStockThenTheLife()
    {
        // 3 s is enough for at least the two bubbles used below.
        Run("click start", "wait 3");
        Give("A");
        Bubble[] bubbles = All<Bubble>();
        // A bubble touching a player who has ammo costs the whole stock and the HUD's icons, but
        // not the life.
        bubbles[0].transform.position = Player.transform.position;
        Run("wait 0.02");
        Assert.Equal(0, Stock);
        Assert.Equal(0, Scenes.Count<SpriteRenderer>());
        Assert.False(Shoot.IsDead());
        // A second hit with an empty stock kills, and the animator records that bubble's powerTier
        // 1.
        bubbles[1].transform.position = Player.transform.position;
        Run("wait 0.02");
        Animator animator = Player.GetComponent<Animator>();
        Assert.True(animator.GetBool("death"));
        Assert.Equal(1, animator.GetInteger("killerBubblePowerTier"));
        GameObject item = Give("B");
        Assert.Equal(0, Stock);
        // Once the player is dead, a touched item is still used up while the stock stays 0, and
        // even a direct pickup does not let the player fire.
        Assert.DoesNotContain(item, Engine.Live);
        Shoot.PickupPowerItem(1, 4);
        Run("fire");
        Assert.Empty(All<Bullet>());
        // 167 frames after the fatal one, 3.34 s, there is still no reload; by 3.54 s there is.
        Run("wait 3.3");
        Assert.Equal(1, Engine.Events.Count(e => e == "load scene 1"));
        Run("wait 0.2");
        Assert.Equal(2, Engine.Events.Count(e => e == "load scene 1"));
    }

    [Fact]
    public void ObstaclesSpawnInTheirDelaysFallAndGo()
    {
        Run("click start", "move 2 0", "wait 1.9");
        // In game time this is 1.92 s, before barbele's minimum delay of 2 s. After the wait below
        // it is 8.12 s, past rock's maximum of 8, so every kind has come.
        Assert.Empty(All<Obstacle>());
        Run("wait 6.2");
        Obstacle[] obstacles = All<Obstacle>();
        Assert.Equal(new[] { "barbele(Clone)", "pico(Clone)", "rock(Clone)", "sable(Clone)" }, obstacles.Select(o => o.gameObject.name).Distinct().OrderBy(n => n));
        Assert.All(obstacles, o => Assert.InRange(o.transform.position.y, -10f, 9.99f));
        Assert.All(obstacles.Where(o => o.gameObject.name == "pico(Clone)"), o => Assert.InRange(o.transform.localScale.x, 2, 4));
        Assert.All(obstacles.Where(o => o.gameObject.name == "rock(Clone)"), o => Assert.InRange(o.transform.localScale.y, 0.5f, 1.01f));
        obstacles[0].transform.position = new Vector3(0, -9.99f, 0);
        Run("wait 0.04");
        // Moved to viewport -0.499, the obstacle is removed within two frames.
        Assert.DoesNotContain(obstacles[0].gameObject, Engine.Live);
    }

    [Fact]
    public void BackgroundScrollsUp()
    {
        Run("click start", "wait 1");
        Vector2 offset = GameObject.Find("Background").GetComponent<MeshRenderer>().material.GetTextureOffset("_MainTex");
        Assert.Equal(0, offset.x);
        // The click frame runs in the menu and the game loads at its end, so wait 1 gives 50 game
        // frames: 50 × 0.02 × scrollSpeed 0.1 = 0.1.
        Assert.Equal(0.1f, offset.y, 3);
    }

    [Fact]
    public void MusicPlaysFromTheStartAndSoundsOverIt()
    {
        Run("click start", "wait 0.02", "sfx");
        // The music starts in the game's first frame, before the jump sound.
        Assert.Equal(new[] { "load scene 1", "music: music", "sound: jump" }, Engine.Events);
        Assert.True(GameObject.Find("AudioManager").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void EndGameStopsTheGameThenLoadsTheMenu()
    {
        Run("click start", "key escape");
        // Escape in the game goes back to the menu.
        Assert.Equal(0, Engine.scene);
        Run("click start");
        // Shortened from 60 s to 1 s, so the ending comes well within the 200-frame limit below.
        GameObject.Find("EndGame").GetComponent<EndGame>().With("nbSecondWaitForEnd", 1f);
        Run("move 2 0");
        for (int frame = 0; Player.GetComponent<PlayerController>().enabled; frame++)
        {
            // 200 frames is 4 s.
            Assert.True(frame < 200);
            Run("wait 0.02");
        }
        Assert.False(Shoot.enabled);
        Assert.False(Player.GetComponent<BoxCollider2D>().enabled);
        Assert.Null(Player.GetComponent<Rigidbody2D>());
        Assert.False(Manager.enabled);
        Assert.False(GameObject.Find("ObstacleManager").GetComponent<ObstacleManager>().enabled);
        Assert.False(GameObject.Find("Background").GetComponent<RollingBackground>().enabled);
        Assert.Empty(All<Bubble>());
        Assert.Empty(All<Obstacle>());
        Assert.True(Player.GetComponent<Animator>().GetBool("end"));
        // The game goes on being disabled each frame; the menu still loads 13 s after the first.
        Run("wait 12.96");
        Assert.Equal(1, Engine.scene);
        Run("wait 0.04");
        Assert.Equal(0, Engine.scene);
    }

    [Fact]
    public void BubblesStayCappedAndIndexedAfterADestroy()
    {
        Run("click start");
        // A cap of 3 and a fast spawn fill the list within 2 s.
        Manager.With("maxBubbles", 3, "maxSpawnTime", 0.05f);
        Run("move 2 0", "wait 2");
        Assert.Equal(3, All<Bubble>().Length);
        System.Collections.ArrayList list = (System.Collections.ArrayList)Scenes.Get(Manager, "spawnedBubbles");
        // The bubble leaves the list at once, while its object lasts another second, so the
        // remaining indices must already match their positions.
        Manager.DestroyBubble(0, 1f);
        for (int i = 0; i < list.Count; i++)
        {
            Assert.Equal(i, Scenes.Get(((GameObject)list[i]).GetComponent<Bubble>(), "index"));
        }
        GameObject second = (GameObject)list[1];
        second.transform.position = new Vector3(0, -9.99f, 0);
        Run("wait 0.04");
        // The bubble now at index 1 is recycled through that index, so it goes back above the
        // view.
        Assert.InRange(second.transform.position.y, 7f, 10f);
    }

    [Fact]
    public void PowerPicksTheItemTierAndItsProbability()
    {
        Run("click start", "wait 2.5");
        // Power 6 drops shoot type 2 and power 4 drops type 1. Power 3 drops nothing at tier C's
        // set probability under the seeded Random, but drops type 0 once that probability is 1.
        Assert.Equal(2, Dropped(6));
        Assert.Equal(1, Dropped(4));
        Assert.Equal(-1, Dropped(3));
        Manager.With("powerItemTierCSpawnProbability", 1f);
        Assert.Equal(0, Dropped(3));
    }

    private static int Dropped(float power)
    {
        FireItem[] before = All<FireItem>();
        Manager.TrySpawnPowerItemAtBubblePosition(power, 0);
        FireItem[] added = All<FireItem>().Except(before).ToArray();
        // -1 when nothing was spawned.
        return added.Length == 0 ? -1 : added.Single().GetShootType();
    }

    [Fact]
    public void HudShowsTheLastPickupAndNothingBelowNone()
    {
        Run("click start");
        HUD hud = GameObject.Find("HUD").GetComponent<HUD>();
        // A pickup before the HUD's first frame.
        hud.InitAmmoBagContent(0, 5);
        Give("B");
        Run("fire");
        Give("A");
        // The HUD shows tier A's 3 ammo, the last pickup, whatever it held before.
        Assert.Equal(3, Scenes.Count<SpriteRenderer>());
        for (int i = 0; i < 4; i++)
        {
            // Four uses against three icons: the count stops at zero.
            hud.NotifyAmmoUsed();
        }
        Run("wait 0.02");
        Assert.Equal(0, Scenes.Count<SpriteRenderer>());
    }

    [Fact]
    public void BurstBubbleNeitherMovesNorHurts()
    {
        Run("click start", "wait 2.5");
        Bubble bubble = All<Bubble>()[0];
        // Bursts with a 5 s delay, so the object stays live while the test checks it.
        Manager.DestroyBubble(0, 5f);
        bubble.transform.position = Player.transform.position;
        Run("wait 0.1");
        // Five frames overlapping the player neither moved the bubble nor killed the player.
        Assert.Equal(Player.transform.position, bubble.transform.position);
        Assert.False(Shoot.IsDead());
    }
}
