/*
 * Plays stage 1 through the Game host, mostly started by InStage. The tests check movement,
 * shooting, spawning, enemy patterns, damage, items, skills, the charge shot, fuel and clock, game
 * over, the boss clear, the HUD, messages and the F1 to F9 debug keys. Spawn places enemies
 * relative to the player, and Resources.Load with Instantiate drops items or enemy bullets on the
 * ship to trigger pickups and hits. The clock moves only through wait and hold steps; the fuel
 * test expects 150 steps to equal 3 s, which is 0.02 s a step.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

public class StageTests
{
    [Fact]
    public void ArrowsMoveTheShipAndTheEdgesStopIt()
    {
        using Game game = InStage();
        Transform ship = GM.PlayerTr;
        // Ten steps move the ship to x = 4, which is 0.4 per step if it started at 0.
        game.Run("hold RightArrow 10");
        Assert.Equal(4, ship.position.x, 2);

        game.Run("hold RightArrow 200");
        Assert.InRange(ship.position.x, 37.5f, 38f);
        // At the right edge, ten steps left and five right net five steps left, 2 units at 0.4 a
        // step. The ship lands near 35.5, so the edge stored no extra travel.
        game.Run("hold LeftArrow 10", "hold RightArrow 5");
        Assert.InRange(ship.position.x, 35.5f, 36f);

        game.Run("hold UpArrow 200");
        // The top limit is measured from the Rig object, not as a world z.
        Assert.InRange(ship.position.z - GameObject.Find("Rig").transform.position.z, 57.5f, 58f);
    }

    [Fact]
    public void ZFiresBurstsOfThreeAtTheAttackLevel()
    {
        using Game game = InStage();
        // At attack level 0, one Z press fires three BulletLv1 shots; after 14 steps the first
        // shot is over 10 units ahead.
        Assert.Contains("BulletLv1(Clone) x3", game.Run("hold Z 1", "wait 14"));
        Assert.True(GM.BulletMap[0].transform.position.z > GM.PlayerTr.position.z + 10);

        // F2 sets the attack level to 3, whose bursts use BulletLv4; after 80 more steps every
        // bullet has left.
        Assert.Contains("BulletLv4(Clone) x3", game.Run("hold F2 1", "hold Z 1", "wait 14"));
        Assert.DoesNotContain("BulletLv", game.Run("wait 80"));
    }

    [Fact]
    public void SpawnersMakeEnemiesMeteorsAndTheBossThenVanish()
    {
        using Game game = InStage();
        // Takes the enemy spawner with cnt 1, which has made an Enemy1 by step 60.
        Spawner first = Object.FindObjectsOfType<Spawner>().First(s => s.type == Spawner.EnemyType.Enemy && s.cnt == 1);
        Assert.Contains("Enemy1(Clone)", game.Run("wait 60"));
        Assert.Equal(130, first.transform.position.z);

        game.Run("wait 150");
        // By step 210 a meteor spawner has produced at least one meteor.
        Assert.Contains(GM.EnemyMap, e => e.Etype == Enemy.EnemyType.Meteor);

        string screen = null;
        for (int i = 0; i < 3; i++)
        {
            // Three rounds of 500 steps are expected to bring Boss1 and remove every spawner.
            screen = game.Run("wait 500", "hold F4 1");
        }
        Assert.Contains("Boss1(Clone)", screen);
        Assert.DoesNotContain("Spawner", screen);
    }

    [Fact]
    public void EnemiesFireTheirPatternsAndMove()
    {
        using Game game = InStage();
        Spawn("Enemy3", -25, 40);
        game.Run("wait 78");
        // Enemy3, placed left of the player, fires one aimed shot by step 78, so the shot's
        // forward points right, toward the ship.
        Bullet aimed = Assert.Single(GM.BulletMap);
        Assert.True(aimed.transform.forward.x > 0.3f);
        // The child's rotation is kept to show later that the bullet spins in flight.
        Quaternion spin = aimed.transform.GetChild(0).localRotation;

        Enemy fan = Spawn("Enemy4", 25, 40);
        game.Run("wait 104");
        // Bullets within 4 units of Enemy4's muzzle make up its fan; five distinct x directions,
        // rounded to 2 places, mean five spread angles.
        var volley = GM.BulletMap.Where(b => Vector3.Distance(b.transform.position, fan.Bulletpos.position) < 4);
        Assert.Equal(5, volley.Select(b => System.MathF.Round(b.transform.forward.x, 2)).Distinct().Count());
        Assert.NotEqual(spin.eulerAngles.z, aimed.transform.GetChild(0).localRotation.eulerAngles.z);

        Enemy mover = Spawn("Enemy2", -30, 50);
        Enemy boss = Spawn("Boss2", 0, 45);
        Enemy rock = Spawn("Meteor1", 30, 55, 180);
        game.Run("wait 1");
        float moverX = mover.transform.position.x, bossX = boss.transform.position.x;
        Vector3 tumble = rock.transform.GetChild(0).localEulerAngles;
        game.Run("wait 2");
        // The meteor's child tumbles, so its Euler angles change between steps.
        Assert.NotEqual(tumble, rock.transform.GetChild(0).localEulerAngles);
        var before = GM.BulletMap.ToList();
        // Steps one at a time, for at most 150 steps, until the boss's AutoMove turns on. The list
        // from just before each step is kept, so the bullets made in the step that turned it on
        // can be picked out.
        for (int i = 0; i < 150 && !boss.GetComponent<AutoMove>().enabled; i++)
        {
            before = GM.BulletMap.ToList();
            game.Run("wait 1");
        }
        // At least one of those new bullets lies within 8 units of the boss, so it fires as it
        // starts moving.
        Assert.Contains(GM.BulletMap.Except(before), b => Vector3.Distance(b.transform.position, boss.transform.position) < 8);
        game.Run("wait 50");
        Assert.True(mover.GetComponent<AutoMove>().enabled);
        Assert.NotEqual(moverX, mover.transform.position.x);
        Assert.NotEqual(bossX, boss.transform.position.x);
    }

    [Fact]
    public void ShotEnemiesBlinkLoseHpDieScoreAndDropItems()
    {
        using Game game = InStage();
        // Enemy1 is placed 20 units ahead; after 14 steps it is at Hp 30 and shows the hit
        // material, so the first hits landed and it blinks.
        Enemy target = Spawn("Enemy1", 0, 20);
        game.Run("hold Z 1", "wait 14");
        Assert.Equal(30, target.Hp);
        Assert.Same(GM.HitMat, target.rd.material);

        // Twenty steps later the rest of the burst kills it: it leaves EnemyMap, counts one kill,
        // adds 100 score and leaves an explosion.
        string screen = game.Run("wait 20");
        Assert.DoesNotContain(target, GM.EnemyMap);
        Assert.Equal(1, GM.EnemyDeathCnt);
        Assert.Equal(100, GM.Score);
        Assert.Contains("Explosion(Clone)", screen);

        // Seeding the generator fixes the drop rolls; F1 then kills twelve enemies and at least
        // one item drops.
        Random.InitState(1);
        for (int i = 0; i < 12; i++)
        {
            Spawn("Enemy1", 30, 10 * i);
        }
        game.Run("wait 1", "hold F1 1");
        Assert.NotEmpty(Object.FindObjectsOfType<Item>());
    }

    [Fact]
    public void AnEnemyLeavingThroughTheBottomEdgeIsRemoved()
    {
        using Game game = InStage();
        // An enemy level with the ship passes the bottom edge within 50 steps. It leaves EnemyMap
        // at once but is destroyed later, so it still compares unequal to null until that happens.
        Enemy passed = Spawn("Enemy1", 30, 0);
        game.Run("wait 50");
        Assert.DoesNotContain(passed, GM.EnemyMap);
        Assert.True(passed != null);
        game.Run("wait 100");
        Assert.True(passed == null);
    }

    [Fact]
    public void ItemsDoWhatTheySayAndCount()
    {
        using Game game = InStage();
        // Durability and fuel start below their caps so the pickups can raise them.
        GM.Durability = 50;
        GM.Fuel = 60;
        string screen = null;
        foreach (string item in new[] { "ATKUP", "Invincibility", "Durability", "Fuel", "Score" })
        {
            Object.Instantiate(Resources.Load(item), GM.PlayerTr.position, Quaternion.identity);
            screen = game.Run("wait 1");
        }
        Assert.Equal(1, GM.AttackLevel);
        Assert.True(Shown("Shield"));
        // Durability 50 + 20 = 70. Fuel is about 60 + 12 less the burn of 1 per second over five
        // steps, just under 72.
        Assert.Equal(70, GM.Durability);
        Assert.InRange(GM.Fuel, 71.8f, 72f);
        Assert.Equal(2900, GM.Score);
        // GettingItem[0] counts all five pickups.
        Assert.Equal(5, GM.GettingItem[0]);
        Assert.Contains("MessageText: 무적 2초", screen);
        Assert.Empty(Object.FindObjectsOfType<Item>());
    }

    [Fact]
    public void DurabilityAndFuelStopAtTheirCaps()
    {
        using Game game = InStage();
        GM.Durability = 90;
        GM.Fuel = 115;
        Object.Instantiate(Resources.Load("Durability"), GM.PlayerTr.position, Quaternion.identity);
        Object.Instantiate(Resources.Load("Fuel"), GM.PlayerTr.position, Quaternion.identity);
        game.Run("wait 1");
        // 90 + 20 and 115 plus the fuel pickup both pass the caps, which hold at 100 and 120.
        Assert.Equal(100, GM.Durability);
        Assert.Equal(120, GM.Fuel);
    }

    [Fact]
    public void AttackLevelStaysWithin0And3()
    {
        using Game game = InStage();
        Spawn("Enemy1", 0, 0);
        game.Run("wait 1");
        // Touching an enemy at level 0 leaves the level at 0 with no message, so it never goes
        // negative.
        Assert.Equal(0, GM.AttackLevel);
        Assert.Equal("", GM.Mes.text);

        game.Run("hold F2 1");
        Object.Instantiate(Resources.Load("ATKUP"), GM.PlayerTr.position, Quaternion.identity);
        // At level 3, ATKUP gives 300 score and the score message instead.
        Assert.Contains("MessageText: 스코어", game.Run("wait 1"));
        Assert.Equal(3, GM.AttackLevel);
        Assert.Equal(300, GM.Score);
    }

    [Fact]
    public void HitsCostDurabilityShakeBlinkAndTouchLowersTheAttackLevel()
    {
        using Game game = InStage();
        GM.CreatBullet("EnemyBullet1", GM.PlayerTr.position, Quaternion.identity);
        game.Run("wait 1");
        // An enemy bullet on the ship costs 10 durability, shows HitOutline, blinks the model and
        // tilts the camera 3 degrees about z.
        Assert.Equal(90, GM.Durability);
        Assert.True(Shown("HitOutline"));
        Assert.Same(GM.HitMat, GM.PlayerTr.GetChild(0).GetComponent<MeshRenderer>().material);
        Assert.Equal(3, GameObject.Find("Main Camera").transform.localEulerAngles.z, 2);

        GM.CreatBullet("EnemyBullet1", GM.PlayerTr.position, Quaternion.identity);
        game.Run("wait 1");
        // A hit in the very next step costs nothing, because the ship is briefly immune; after 25
        // steps a hit costs 10 again.
        Assert.Equal(90, GM.Durability);
        game.Run("wait 25");
        GM.CreatBullet("EnemyBullet1", GM.PlayerTr.position, Quaternion.identity);
        game.Run("wait 1");
        Assert.Equal(80, GM.Durability);

        game.Run("hold F2 1", "wait 25");
        Spawn("Enemy1", 0, 0);
        game.Run("wait 1");
        // After F2, touching an enemy drops the attack level from 3 to 2 and shows the level-down
        // message.
        Assert.Equal(2, GM.AttackLevel);
        Assert.Equal("\"공격 레벨 다운\"", GM.Mes.text);
    }

    [Fact]
    public void BombSlowsThenClearsBulletsAndEnemies()
    {
        using Game game = InStage();
        Enemy first = Spawn("Enemy1", 20, 30), second = Spawn("Enemy3", -20, 30);
        // The bullet is placed 20 units off the ship so it cannot hit the player before the bomb
        // clears it.
        GM.CreatBullet("EnemyBullet1", GM.PlayerTr.position + new Vector3(20, 0, 20), Quaternion.identity);
        Assert.Contains("PlayerBomb(Clone)", game.Run("hold X 1"));
        Assert.Equal(2, GM.SkillCnt[0]);
        // The bomb shell flies slower than 30 at first, and 60 steps later it explodes and removes
        // every enemy and bullet.
        Assert.True(Object.FindObjectsOfType<Bomb>()[0].GetComponent<Bullet>().speed < 30);

        Assert.Contains("Explosion1(Clone)", game.Run("wait 60"));
        Assert.Empty(GM.EnemyMap);
        Assert.Empty(GM.BulletMap);
        Assert.True(first == null && second == null);
    }

    [Fact]
    public void BombSparesTheBoss()
    {
        using Game game = InStage();
        Enemy boss = Spawn("Boss1", 0, 40);
        Spawn("Enemy1", 20, 30);
        Spawn("Enemy3", -20, 30);
        game.Run("wait 1", "hold X 1", "wait 60");
        // The bomb removes the two enemies but leaves the boss, so the stage is not cleared.
        Assert.Equal(new[] { boss }, GM.EnemyMap);
        Assert.False(GM.StageClear);
    }

    [Fact]
    public void SkillsRefuseWithoutUsesOrDuringCooldown()
    {
        using Game game = InStage();
        // Bomb and repair are each used once, then the bomb is tried at step 100 during its
        // cooldown: the count stays 2 and the refusal shows. Repair is then refused the same way.
        game.Run("hold X 1", "hold C 1", "wait 100", "hold X 1");
        Assert.Equal(2, GM.SkillCnt[0]);
        Assert.Equal("\"사용 불가\"", GM.Mes.text);
        game.Run("wait 100", "hold C 1");
        Assert.Equal(2, GM.SkillCnt[1]);
        Assert.Equal("\"사용 불가\"", GM.Mes.text);

        // Zeroed counts and cooldowns isolate the no-uses case: no shell appears and the counts
        // stay at 0.
        GM.SkillCnt = new int[2];
        GM.SkillCool = new float[2];
        Assert.DoesNotContain("PlayerBomb", game.Run("wait 100", "hold X 1"));
        Assert.Equal(0, GM.SkillCnt[0]);
        Assert.Equal("\"사용 불가\"", GM.Mes.text);
        game.Run("wait 100", "hold C 1");
        Assert.Equal(0, GM.SkillCnt[1]);
        Assert.Equal("\"사용 불가\"", GM.Mes.text);
    }

    [Fact]
    public void RepairRestoresDurability()
    {
        using Game game = InStage();
        GM.Durability = 40;
        string screen = game.Run("hold C 1");
        Assert.Equal(100, GM.Durability);
        Assert.Equal(2, GM.SkillCnt[1]);
        // The cooldown is stored as the time it ends, 30 s after use.
        Assert.Equal(Time.time + 30, GM.SkillCool[1], 1);
        Assert.Contains("Mes: \"체력회복\"", screen);
        Assert.Contains("heal(Clone)", screen);
    }

    [Fact]
    public void HeldSpaceLocksTargetsAndReleaseFiresHomingShots()
    {
        using Game game = InStage();
        game.Run("wait 510");
        // 510 steps, 10.2 s, earn two charges.
        Assert.Equal(2, GM.ChargeCnt);
        game.Run("hold F1 1");
        // F1 clears enemies and the spawners are destroyed, so only the two new targets can be
        // locked.
        foreach (Spawner spawner in Object.FindObjectsOfType<Spawner>())
            Object.Destroy(spawner.gameObject);
        var targets = new[] { Spawn("Enemy1", -10, 30), Spawn("Enemy1", 10, 30) };

        // The key stays down across the commands that follow, until it is set false.
        Input.SetKey(KeyCode.Space, true);
        game.Run("wait 25");
        Assert.Equal(2, GM.ChargeShotTargetcnt);
        // Child 2 of an enemy is the lock marker; while locked it turns and pulses every step.
        Transform marker = targets[1].transform.GetChild(2);
        Assert.True(marker.gameObject.activeSelf);
        Vector3 turn = marker.localEulerAngles, pulse = marker.localScale;
        game.Run("wait 1");
        Assert.NotEqual(turn, marker.localEulerAngles);
        Assert.NotEqual(pulse, marker.localScale);

        Input.SetKey(KeyCode.Space, false);
        // Release fires one homing Bullet3 per locked target, spends the charges and hides the
        // markers; 150 steps later both targets are below 60 Hp.
        Assert.Contains("Bullet3(Clone) x2", game.Run("wait 5"));
        Assert.False(marker.gameObject.activeSelf);
        Assert.Equal(0, GM.ChargeCnt);
        game.Run("wait 150");
        Assert.All(targets, t => Assert.True(t.Hp < 60));
    }

    [Fact]
    public void FuelBurnsAndTheClockRunsOnlyInAStage()
    {
        using Game game = new Game();
        game.Run("wait 50");
        // On the menu, 50 steps burn no fuel.
        Assert.Equal(120, GM.Fuel);

        string screen = game.Run("click ButtonPlay", "click ButtonStart", "wait 150");
        // In the stage, 150 steps are 3 s: fuel drops by 3 from 120 and the clock reads 3.
        Assert.Equal(117, GM.Fuel, 1);
        Assert.Equal(3, GM.time[1], 1);
        Assert.Contains("Timer: 00:03", screen);
    }

    [Fact]
    public void GameOverAtNoFuelOrNoDurability()
    {
        using (Game game = InStage())
        {
            // 0.1 fuel lasts five steps at 1 per second, so game over comes within ten steps.
            GM.Fuel = 0.1f;
            game.Run("wait 10");
            Assert.True(GM.GameOver);
            Assert.False(GameObject.Find("Music").GetComponent<AudioSource>().isPlaying);
            // At game over the music stops, the ship's AutoMove runs at speed 5 and the stage
            // clock freezes.
            Assert.Equal(5, GM.PlayerTr.GetComponent<AutoMove>().speed);
            float clock = GM.time[1];
            game.Run("wait 10");
            Assert.Equal(clock, GM.time[1]);
        }
        using (Game game = InStage())
        {
            // Durability 5 is below one hit of 10.
            GM.Durability = 5;
            GM.CreatBullet("EnemyBullet1", GM.PlayerTr.position, Quaternion.identity);
            game.Run("wait 2");
            Assert.True(GM.GameOver);
        }
    }

    [Fact]
    public void BossBarGroundScrollAndBossDeathClearTheStage()
    {
        using Game game = InStage();
        Enemy boss = Spawn("Boss1", 0, 30);
        game.Run("wait 2");
        Transform ground = GameObject.Find("Ground").transform;
        float groundZ = ground.position.z;
        boss.Hp = 2500;
        // 2500 Hp showing as half a bar means the boss's full Hp is 5000; the ground scrolls
        // during the fight.
        Assert.Contains("i_BossHp: 0.50", game.Run("wait 2"));
        Assert.True(ground.position.z < groundZ);

        boss.Hp = 10;
        GM.Durability = 80;
        game.Run("hold Z 1", "wait 20");
        Assert.True(GM.StageClear);
        Assert.False(GM.isBoss);
        // With 10 Hp one burst kills the boss; the bonus is 100 per durability point plus 5000,
        // which is 13000 here.
        Assert.Equal(100 * 80 + 5000, GM.Score);
        Assert.False(Shown("BossHp"));
        groundZ = ground.position.z;
        game.Run("wait 1");
        // Once the stage is cleared, the ground stops scrolling.
        Assert.Equal(groundZ, ground.position.z);
    }

    [Fact]
    public void HudShowsTheStageState()
    {
        using Game game = InStage();
        Object.Instantiate(Resources.Load("Score"), GM.PlayerTr.position, Quaternion.identity);
        GM.Durability = 90;
        string screen = game.Run("wait 10", "hold X 1");
        // The Score item raises Score at once, while VisalScore counts up and is still between 1
        // and 1999 after 10 steps.
        Assert.InRange(GM.VisalScore, 1, 1999);
        Assert.Contains("Stage: Stage 1", screen);
        Assert.Contains("Laser: 1", screen);
        // HUD bars are fractions: 90 of 100 durability is 0.90. Right after use, the bomb icon is
        // empty and its cooldown reads 30.
        Assert.Contains("Durability: 0.90", screen);
        Assert.Contains("Fuel: 1.00", screen);
        Assert.Contains("BombCnt: 2", screen);
        Assert.Contains("BombCool: 30.0", screen);
        Assert.Contains("BombIcon: 0.00", screen);
        Assert.Contains("RepairIcon: 1.00", screen);

        screen = game.Run("wait 50");
        // By step 60 the shown score has caught up, the clock reads 1 s and fuel shows 0.99.
        Assert.Contains("Score: Score 2,000", screen);
        Assert.Contains("Timer: 00:01", screen);
        Assert.Contains("BombCool: 29.0", screen);
        Assert.Contains("Fuel: 0.99", screen);
    }

    [Fact]
    public void GameOverPageOpensGrowsSoundsAndTypesItsSummary()
    {
        using Game game = InStage();
        GM.Fuel = 0.05f;
        game.Run("wait 45");
        Assert.False(Shown("GameOverPage"));
        // 0.05 fuel runs out within a few steps, and the game-over page opens between steps 45 and
        // 55 with a lose sound, still small.
        Assert.Contains("LoseSound(Clone)", game.Run("wait 10"));
        Transform page = GameObject.Find("GameOverPage").transform;
        Assert.InRange(page.localScale.x, 0.01f, 0.5f);

        string screen = game.Run("wait 60");
        // Sixty steps later the page has grown to scale 1 and its summary is being typed, with a
        // typing sound.
        Assert.Equal(1, page.localScale.x, 1);
        Assert.Contains("GameOverContents: S", screen);
        Assert.Contains("typing(Clone)", screen);
        Assert.False(Shown("ButtonMenu"));

        Assert.Contains("GameOverContents: Stage 1 / 걸린 시간 : 0:00 / 점수 : 0", game.Run("wait 150"));
        // The menu button appears only after the summary is fully typed.
        Assert.True(Shown("ButtonMenu"));
    }

    [Fact]
    public void MessagesStackForTwoSeconds()
    {
        using Game game = InStage();
        string screen = game.Run("hold F2 1", "hold F3 1");
        Assert.Contains("MessageText: 공격 레벨업", screen);
        Assert.Contains("MessageText: 스킬 초기화", screen);
        // Two messages stack 100 units apart on the canvas, at 240 and 340.
        Assert.Equal(new[] { 240f, 340f }, GM.MessageMap.Select(m => m.transform.position.y));
        Assert.Same(GM.canvasTr, GM.MessageMap[0].transform.parent);

        game.Run("wait 105");
        // Both expire after about 2 s, which is 105 steps.
        Assert.Empty(GM.MessageMap);
        Assert.Contains("Mes: \"체력회복\"", game.Run("hold C 1"));
        Assert.DoesNotContain("MessageText", game.Run("wait 100"));
        // Mes keeps the last message text until it expires, then it is cleared.
        Assert.Equal("", GM.Mes.text);
    }

    [Fact]
    public void DebugKeysF1ToF9()
    {
        using Game game = InStage();
        Spawn("Enemy1", 20, 30);
        GM.CreatBullet("EnemyBullet1", GM.PlayerTr.position + new Vector3(20, 0, 20), Quaternion.identity);
        game.Run("wait 1", "hold F1 1");
        // F1 clears every enemy and bullet.
        Assert.Empty(GM.EnemyMap);
        Assert.Empty(GM.BulletMap);

        GM.SkillCnt[0] = 0;
        GM.Durability = 10;
        GM.Fuel = 10;
        game.Run("hold F2 1", "hold F3 1", "hold F4 1", "hold F5 1", "hold F9 1");
        Assert.Equal(3, GM.AttackLevel);
        Assert.Equal(new[] { 3, 3 }, GM.SkillCnt);
        Assert.Equal(100, GM.Durability);
        Assert.Equal(120, GM.Fuel, 0);
        // F2 to F5 and F9 raise the attack level to 3, skill counts to 3, durability to 100, fuel
        // to 120 and charges to 101.
        Assert.Equal(101, GM.ChargeCnt);

        game.Run("hold F8 1");
        float paused = Time.time;
        Assert.Equal("\"일시 정지\"", GM.Mes.text);
        Assert.False(GameObject.Find("Music").GetComponent<AudioSource>().isPlaying);
        game.Run("wait 10");
        // F8 pauses: the clock stops, the pause message shows and the music stops; a second F8
        // restores timeScale 1 and the music.
        Assert.Equal(paused, Time.time);
        game.Run("hold F8 1");
        Assert.Equal(1, Time.timeScale);
        Assert.True(GameObject.Find("Music").GetComponent<AudioSource>().isPlaying);

        Assert.Contains("Stage: Stage 2", game.Run("hold F6 1", "wait 1"));
        // F6 switches between stage 1 and stage 2, and F7 returns to the menu at stage 0.
        Assert.Contains("Stage: Stage 1", game.Run("hold F6 1", "wait 1"));
        game.Run("hold F7 1");
        Assert.Equal(0, GM.Stage);
        Assert.True(Shown("ButtonPlay"));
    }

    [Fact]
    public void SoundsAndEffectsRemoveThemselvesAndSoundsAreSpaced()
    {
        using Game game = InStage();
        Assert.Same(GameObject.Find("Music"), GM.BgmPlayer);
        Spawn("Enemy1", 20, 30);
        Spawn("Enemy1", -20, 30);
        string screen = game.Run("wait 1", "hold F1 1");
        Assert.Contains("Explosion(Clone) x2", screen);
        Assert.Contains("ExplosionSound(Clone)", screen);
        // Two kills in one step make two explosions but only one explosion sound, so sounds are
        // spaced apart.
        Assert.DoesNotContain("ExplosionSound(Clone) x", screen);

        screen = game.Run("wait 120");
        // After 120 steps every explosion and sound object has removed itself.
        Assert.DoesNotContain("Explosion", screen);
    }
}
