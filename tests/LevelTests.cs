/*
 * Plays levels of the game scene through the Play helpers. It covers the enemies each level
 * spawns, dragging and clamping the hero, its body and weapon, bullet, melee and weapon damage,
 * coin drops, clearing and losing a level with its rewards, pausing, and effects that expire. Time
 * moves only through frames commands, so each assertion is tied to a frame count.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : Play
{
    /// <summary>
    /// The create script's prefab table; the tests use entry 0 as an enemy that chases and hits by
    /// touch, and entry 1 as one that shoots.
    /// </summary>
    static GameObject[] Enemies => Script<create>().enemyForLevel;
    static playerControl Player => Hero.GetComponent<playerControl>();

    // The enemies that create spawns over the frames, each seen where it appears.
    static string[] Spawned(int frames)
    {
        var seen = new System.Collections.Generic.List<GameObject>();
        for (int i = 0; i < frames; i++)
        {
            Run("frames 1");
            // Only enemies at exactly x = 25 or -25 count, so enemies the tests spawn elsewhere
            // are skipped; the list keeps spawn order, and Contains stops an enemy being counted
            // twice.
            seen.AddRange(Loop.Objects.Where(g => g.GetComponent<enemy>() != null && Math.Abs(g.transform.position.x) == 25 && !seen.Contains(g)));
        }
        return seen.Select(g => g.name).ToArray();
    }

    [Fact]
    public void StartsALevelAndSpawnsItsEnemies()
    {
        PlayerPrefs.SetInt("coin", 7);
        Level(0);
        Assert.Equal("关卡 1", Text("levelText"));
        Assert.Equal("7", Text("coinText"));
        Assert.Equal(2, Script<gameManage>().enemyCount);
        // Frames add up across calls: nothing spawns in the first 45 frames after loading, then
        // both enemies come within the next 60.
        Assert.Empty(Spawned(45));
        Assert.Equal(new[] { "enemy0", "enemy0" }, Spawned(60));
    }

    // Level 3 mixes the weaker enemies and ends on the strongest; levels past the table stay on its last row.
    [Fact]
    public void CreateChoosesEnemiesForTheLevelAndCapsIt()
    {
        Level(3);
        Assert.Equal(4, Script<gameManage>().enemyCount);
        // Names come in spawn order, so the strongest enemy must be the fourth and last.
        string[] names = Spawned(210);
        Assert.Equal(4, names.Length);
        Assert.All(names.Take(3), n => Assert.Contains(n, new[] { "enemy0", "enemy1" }));
        Assert.Equal("enemy2", names[3]);
        Level(9);
        Assert.Equal(4, Script<gameManage>().enemyCount);
    }

    [Fact]
    public void DragMovesTheHeroAndTheNextDragGoesOn()
    {
        Level();
        // A 90-pixel drag moves the hero 5 units. The second drag starts from there, so x stays at
        // 5 and its 90 pixels add y = 5.
        Run("down 640 360", "drag 730 360", "frames 100", "up");
        Assert.Equal(5, Hero.position.x, 1);
        Run("down 640 360", "drag 640 450", "frames 100", "up");
        Assert.Equal(5, Hero.position.x, 1);
        Assert.Equal(5, Hero.position.y, 1);
    }

    [Fact]
    public void EdgesPutTheHeroBackInside()
    {
        Level();
        // Each case puts the hero past one edge: x = 0.9 × 40 = 36 must come back to 35 within a
        // frame, y = 0.68 × 30 = 20.4 to 19, and likewise below zero.
        foreach (var (x, y, back) in new[] { (0, 30, new Vector3(0, 19, 0)), (0, -30, new Vector3(0, -19, 0)), (-40, 0, new Vector3(-35, 0, 0)), (40, 0, new Vector3(35, 0, 0)) })
        {
            Hero.position = new Vector3(x * 0.9f, y * 0.68f, 0);
            Run("frames 1");
            Assert.Equal(back, Hero.position);
        }
    }

    [Fact]
    public void TheHeroIsArmedWithTheBodyAndWeaponInUse()
    {
        PlayerPrefs.SetInt("bodyUse", 2);
        PlayerPrefs.SetInt("wqUse", 1);
        Level();
        Assert.Equal(200, Player.HP);
        Assert.Equal("body2", Hero.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Same(Hero.GetComponent<Rigidbody>(), Find("weapon1").GetComponent<HingeJoint>().connectedBody);
        Hero.position = new Vector3(-2, 0, 0);
        Run("frames 1");
        // With the hero at x = -2, the weapon part sits at 0.6, which is 2.6 units to its right;
        // HP still at 200 shows that the weapon does not hurt its own hero.
        Assert.Equal(0.6f, Find("wq1").transform.position.x, 3);
        Assert.Equal(200, Player.HP);
    }

    [Fact]
    public void EnemiesChaseAndShoot()
    {
        Level();
        GameObject chaser = Spawn(Enemies[0], 20);
        Spawn(Enemies[1], -8);
        Run("frames 1");
        smoothFollow trail = Loop.Objects.Select(g => g.GetComponent<smoothFollow>()).First(f => f != null);
        Assert.Same(Hero, trail.target);
        Assert.Equal(1, Count("bullet"));
        Assert.Equal(1, Count("FX_fire"));
        float bulletX = Find("bullet").transform.position.x;
        Run("frames 20");
        // Twenty frames later there are three bullets, the first has moved right, and the chaser
        // has moved left from x = 20.
        Assert.Equal(3, Count("bullet"));
        Assert.True(Find("bullet").transform.position.x > bulletX);
        Assert.True(chaser.transform.position.x < 19);
        Hero.position = new Vector3(0, 10, 0);
        Run("frames 10");
        // Ten frames after the hero moves to y = 10, the follower is still on its way, between 1
        // and 9.
        Assert.InRange(trail.transform.position.y, 1, 9);
    }

    [Fact]
    public void BulletsAndMeleePartsHurtTheHero()
    {
        Level();
        GameObject bullet = Enemies[1].GetComponent<enemy>().bullet;
        // This bullet deals its atkCount: 100 - 6 = 94.
        Spawn(bullet, -1).GetComponent<bullet>().atkCount = 6;
        Run("frames 1");
        Assert.Equal(94, Player.HP);
        Assert.Equal(0, Count("bullet"));
        Assert.Equal(1, Count("FX_hit"));
        Assert.True(Shown("hitUI"));
        // The hit leaves two entries in Loop.Drawn, and 80 frames clear them.
        Assert.Equal(2, Loop.Drawn.Count);
        Run("frames 80");
        Assert.Empty(Loop.Drawn);
        Spawn(bullet, 3);
        Run("frames 1");
        Assert.Equal(0, Count("bullet"));
        Assert.Equal(94, Player.HP);
        GameObject melee = Spawn(Enemies[0], -2);
        Run("frames 1");
        Assert.Equal(84, Player.HP);
        melee.transform.position = new Vector3(-20, 0, 0);
        Run("frames 1");
        melee.transform.position = new Vector3(-2, 0, 0);
        Run("frames 1");
        // The first touch took 94 to 84; touching again one frame later does nothing, but after 10
        // more frames the same touch costs another 10, giving 74.
        Assert.Equal(84, Player.HP);
        Run("frames 10");
        melee.transform.position = new Vector3(-20, 0, 0);
        Run("frames 1");
        melee.transform.position = new Vector3(-2, 0, 0);
        Run("frames 1");
        Assert.Equal(74, Player.HP);
    }

    // The hero jumps two units in a frame: the weapon part follows at 100 units a second, 100 / 5 + 5.
    [Fact]
    public void WeaponDamageIsSpeedOverFivePlusAttackOnceInAFifthOfASecond()
    {
        Level();
        enemy target = Spawn(Enemies[0], 7).GetComponent<enemy>();
        target.HP = 60;
        foreach (float left in new float[] { 35, 35, 10 })
        {
            Hero.position = Vector3.zero;
            Run("frames 5");
            Hero.position = new Vector3(2, 0, 0);
            Run("frames 1");
            // The first jump gives 60 - 25 = 35. At 0.02 s a frame, the second jump comes 6 frames
            // (0.12 s) after that hit and is ignored; the third comes 0.24 s after it and hits
            // again, 35 - 25 = 10.
            Assert.Equal(left, target.HP, 3);
        }
        Assert.Equal(2, Count("FX_hit"));
    }

    [Fact]
    public void AKilledEnemyDropsCoins()
    {
        PlayerPrefs.SetInt("coin", 4);
        Level();
        Spawn(Enemies[0], 4.6f).GetComponent<enemy>().HP = 5;
        Run("frames 2");
        Assert.Equal(0, Count("enemy0"));
        // The & of the two counts is 1, as it is with one FX_die and one jls.
        Assert.Equal(1, Count("FX_die") & Count("jls"));
        Assert.Equal(2, Count("coin"));
        Assert.Equal(6, PlayerPrefs.GetInt("coin"));
        Assert.Equal("6", Text("coinText"));
        float y = Find("coin").transform.position.y;
        Run("frames 5");
        Assert.NotEqual(y, Find("coin").transform.position.y);
    }

    [Fact]
    public void TheLastDeathClearsTheLevel()
    {
        Level();
        // Level 1 has two enemies, so one death leaves it running; the second, sent as a click,
        // prints the ad line and completes the level.
        Script<gameManage>().enemyDie();
        Assert.False(Shown("levelCompleteUI"));
        Assert.Contains("ad: INSTEREREND", Output("click enemyDie"));
        Assert.True(Shown("levelCompleteUI"));
        // The next level is saved at once; after 102 frames level 2 is running with 3 enemies.
        Assert.Equal(2, PlayerPrefs.GetInt("level"));
        Run("frames 102");
        Assert.Equal("关卡 2", Text("levelText"));
        Assert.Equal(3, Script<gameManage>().enemyCount);
    }

    [Fact]
    public void LosingStopsTimeAndOffersGold()
    {
        Level();
        Player.HPdown(100);
        Assert.True(Shown("gameOverUI"));
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("gameGoldUI"));
        Run("click gameGoldBtn");
        Assert.False(Shown("gameGoldUI"));
        // The offer adds 20 to the 0 of the wiped save.
        Assert.Equal(20, PlayerPrefs.GetInt("coin"));
        Assert.Equal("20", Text("coinText"));
    }

    // Three game-overs show it, the third starts the 24-hour wait; taking it starts the wait too.
    [Fact]
    public void GameOverGoldShowsThreeTimesThenWaits()
    {
        Level();
        for (int i = 0; i < 3; i++)
        {
            Script<gameManage>().gameOver();
            Assert.True(Shown("gameGoldUI"));
            Run("click gameGoldHide");
        }
        Script<gameManage>().gameOver();
        Assert.False(Shown("gameGoldUI"));
        // A ToBinary time one second in the past ends the wait, as CanRewardNow then shows.
        PlayerPrefs.SetString("GAME_NEXT_TIME", DateTime.Now.AddSeconds(-1).ToBinary().ToString());
        Assert.True(Script<gameManage>().CanRewardNow());
        Run("click gameGoldBtn");
        Assert.False(Script<gameManage>().CanRewardNow());
    }

    [Fact]
    public void AnAdRevivesTheHero()
    {
        Level();
        // Even after more damage than the 100 HP, the ad brings back full HP and sets time running
        // again.
        Player.HPdown(120);
        Run("click btnRestart", "frames 1");
        Assert.False(Shown("gameOverUI"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(100, Player.HP);
    }

    [Fact]
    public void PausesResumesAndGoesBackToTheMenu()
    {
        Level();
        Assert.Contains("ad: INSTEREND", Output("click btnPause"));
        float time = Time.time;
        Run("frames 5");
        Assert.Equal(time, Time.time);
        Run("click btnResume", "frames 5");
        Assert.True(Time.time > time);
        Run("click btnPause", "click btnMain", "frames 1");
        // Leaving from pause loads main and puts timeScale back to 1.
        Assert.Equal("main", Scene);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void EffectsVanishAfterTheirTime()
    {
        Level();
        Spawn((GameObject)Resources.Load("FX/FX_hit"), 0);
        Run("frames 20");
        // An FX_hit lasts more than 20 frames but less than 30.
        Assert.Equal(1, Count("FX_hit"));
        Run("frames 10");
        Assert.Equal(0, Count("FX_hit"));
    }
}
