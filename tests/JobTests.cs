/*
 * Every test rebuilds level 0 through Game.Start with seed 1 and then drives the game with
 * Host.Play lines or direct calls on the scripts, reading back tags, positions, HUD texts and
 * which sounds were set playing. Host.Play runs its frames at Host.Step, 0.02 s, the same as the
 * engine's fixed step, so at time scale 1 each played frame carries about one FixedUpdate and
 * physics step, and 50 frames make one second. Input.ReleaseAll after every line means a button
 * named on a new line counts as pressed down again in its first frame.
 */
using System.Linq;
using UnityEngine;
using Xunit;

//One test a job of ../shared/jobs.md, played through the example's level 0
public class JobTests
{
    [Fact]
    public void LevelBuildLaysTheTilesOnTheirGridWithOneBossTile()
    {
        Game.Start();
        LevelBuilderSCript builder = Game.Control.levelSpawner;
        // Each size is a square grid 50 units apart, with x starting at -50 and z at 0; for 16
        // tiles the floors sit at x -50, 0, 50, 100 and z 0, 50, 100, 150.
        foreach ((int tiles, int columns, int rows) in new[] { (9, 3, 3), (16, 4, 4), (25, 5, 5) })
        {
            builder.DeleteTiles();
            // Object.Destroy only takes effect in DestroyDoomed at the end of a frame, so one
            // frame must run before the old tiles stop being counted.
            Host.Play("1");
            Assert.Equal(0, Game.Count("MapTile"));
            builder.BuildMap(tiles);
            Vector3[] laid = GameObject.FindGameObjectsWithTag("Floor").Select(f => f.transform.position).ToArray();
            Assert.Equal(tiles, laid.Length);
            Assert.Equal(Enumerable.Range(0, columns).Select(j => j * 50f - 50), laid.Select(p => p.x).Distinct().OrderBy(x => x));
            Assert.Equal(Enumerable.Range(0, rows).Select(i => i * 50f), laid.Select(p => p.z).Distinct().OrderBy(z => z));
            Assert.Single(Object.FindObjectsOfType<EndPortalScript>());
            Assert.Equal(tiles, builder.navMeshSurfaces.Count(s => s != null));
            // For the 9-tile map the test expects one more MapTile-tagged object than floors; the
            // larger maps have exactly one per floor.
            Assert.Equal(tiles == 9 ? tiles + 1 : tiles, Game.Count("MapTile"));
        }
    }

    [Fact]
    public void PlayerMovesAlongItsFacingJumpsAndTeleports()
    {
        Game.Start();
        // From the start at (0, 1, -30), 50 frames of Vertical move the player 5 units along +z,
        // so walking covers 5 units a second.
        Host.Play("50 Vertical=1");
        Game.Near(new Vector3(0, 1, -25), Game.Player.transform.position);
        Host.Play("Mouse X=90");
        Host.Play("20 Vertical=1");
        Host.Play("20 Horizontal=1");
        // After turning to face +x, 20 frames forward add 2 to x, and 20 frames of Horizontal take
        // 2 from z, so strafing right while facing +x goes toward -z.
        Game.Near(new Vector3(2, 1, -27), Game.Player.transform.position);
        Host.Play("10 Jump");
        Assert.True(Game.Player.transform.position.y > 2);
        Host.Play("100");
        // 100 idle frames, two seconds, are enough to land back on the ground at height 1.
        Assert.Equal(1, Game.Player.transform.position.y, 3);
        Game.MovePlayer(new Vector3(7, 1, 7));
        Game.Near(new Vector3(7, 1, 7), Game.Player.transform.position);
    }

    [Fact]
    public void MouseTurnsCameraAndPlayerAndTiltsTheCameraWithinNinetyDegrees()
    {
        Game.Start();
        // Mouse X=90 turns the player to face +x, and Mouse Y=30 pitches the camera up 30 degrees:
        // (cos 30, sin 30, 0) is (0.866, 0.5, 0).
        Host.Play("Mouse X=90, Mouse Y=30");
        Host.Play("1");
        Game.Near(new Vector3(1, 0, 0), Game.Player.transform.forward);
        Game.Near(new Vector3(0.866f, 0.5f, 0), Camera.main.transform.forward);
        Host.Play("Mouse Y=200");
        Host.Play("Mouse Y=-100");
        // The tilt of 30 + 200 is held at 90, and -100 then leaves -10, giving (cos 10, -sin 10,
        // 0), about (0.985, -0.174, 0); the clamp therefore acts on each change, not on the sum.
        Game.Near(new Vector3(0.985f, -0.174f, 0), Camera.main.transform.forward);
        Game.Near(new Vector3(1, 0, 0), Game.Player.transform.forward);
    }

    [Fact]
    public void WeaponKeysPutThatWeaponIntoTheGun()
    {
        Game.Start();
        string[] names = { " Pistol Selected", " Shotgun Selected", " Submachine Gun Selected", " Revolver Selected" };
        Weapon[] weapons = Game.PlayerController.playerGunHolder.PlayerWeapons;
        // Counting down means each key after the first picks a weapon other than the one just
        // held. The expected debug texts begin with a space.
        for (int i = 3; i >= 0; i--)
        {
            Host.Play("Weapon" + (i + 1));
            Assert.Equal(names[i], Game.Control._GameDebug.text);
            Assert.Same(weapons[i], Game.Gun.weapon);
            Assert.Same(weapons[i].ShotSound, Game.Gun.GunSound.clip);
        }
        //A key pressed in a frame that has no fixed step is not missed
        Input.Hold("Weapon2", 1);
        // Half a step moves the clock only 0.01 s, less than the fixed step, so no FixedUpdate
        // runs in this frame; GetButtonDown is true just here, because EndFrame then records
        // Weapon2 as held.
        Engine.Frame(Host.Step / 2);
        Input.ReleaseAll();
        Assert.Same(weapons[1], Game.Gun.weapon);
    }

    [Fact]
    public void FireShootsABulletFromTheAttackPointOncePerShootingTimeWhileAmmoLasts()
    {
        Game.Start();
        GunScript gun = Game.Gun;
        Host.Play("Fire1");
        // One frame of Fire1 takes one round from the small pool, which starts at 30.
        Assert.Equal(29, gun.bulletsLeft_Small);
        Assert.True(gun.GunSound.isPlaying);
        GameObject bullet = GameObject.FindGameObjectWithTag("Bullet");
        Game.Near(gun.attackPoint.position, bullet.transform.position);
        Host.Play("10");
        // In 10 frames, 0.2 s, the bullet has moved more than 5 units ahead of the attack point.
        Assert.True(bullet.transform.position.z > gun.attackPoint.position.z + 5);
        Host.Play("Fire1");
        // This press comes 11 frames after the first shot and does not fire; the press 11 frames
        // after it does, so the gun waits longer than 0.22 s and at most 0.44 s between shots.
        Assert.Equal(29, gun.bulletsLeft_Small);
        Host.Play("10");
        Host.Play("Fire1");
        Assert.Equal(28, gun.bulletsLeft_Small);
        gun.bulletsLeft_Small = 0;
        Host.Play("20");
        int bullets = Game.Count("Bullet");
        Host.Play("Fire1");
        Assert.Equal(0, gun.bulletsLeft_Small);
        // With no small rounds left, Fire1 neither spends ammo nor adds a bullet; the 20 frames
        // before let earlier shots run their course before bullets are counted.
        Assert.Equal(bullets, Game.Count("Bullet"));
    }

    [Fact]
    public void GunUpgradesShortenTheTimeBetweenShotsAndAddBulletsPerTap()
    {
        Game.Start();
        GunScript gun = Game.Gun;
        Host.Play("Weapon2");
        // The stat codes go in as they stand; the test only checks their joint effect on the
        // shotgun.
        gun.IncreaseGunStat(1);
        gun.IncreaseGunStat(0);
        gun.IncreaseGunStat(0);
        gun.IncreaseGunStat(7);
        gun.IncreaseGunStat(7);
        Host.Play("Fire1");
        Host.Play("8");
        // Weapon2 is the shotgun, whose pool starts at 18 as the HUD test shows; one press plus 8
        // frames must spend 4 rounds after the upgrades.
        Assert.Equal(18 - 4, gun.bulletsLeft_Shotgun);
    }

    [Fact]
    public void BulletsHurtWhatTheyEnterAndLastTheirLifetime()
    {
        Game.Start();
        SimpleEnemyController enemy = Object.FindObjectsOfType<SimpleEnemyController>()[0];
        // The enemy stands 6 units in front of the player, who starts at z -30 facing +z.
        enemy.transform.position = new Vector3(0, 1, -24);
        Host.Play("Fire1");
        GameObject bullet = GameObject.FindGameObjectWithTag("Bullet");
        Host.Play("20");
        Assert.True(enemy.MeatHit.isPlaying);
        Assert.True(bullet.GetComponent<BulletScript>().MeatHit.isPlaying);
        // A destroyed bullet compares equal to null, which is how these tests check that an object
        // is gone.
        Assert.True(bullet == null);

        GameObject shot = Object.Instantiate(Game.Gun.weapon.bullet, new Vector3(0, 1, -26), Quaternion.identity);
        // A bullet at z -26 thrown toward -z reaches the player at z -30; HP goes from 10 to 9 and
        // the bullet is destroyed.
        shot.GetComponent<Rigidbody>().AddForce(new Vector3(0, 0, -30), ForceMode.Impulse);
        Host.Play("10");
        Assert.Equal(9, Game.PlayerController.PlayerHP);
        Assert.True(shot == null);

        Host.Play("Mouse X=180");
        Host.Play("Fire1");
        bullet = GameObject.FindGameObjectWithTag("Bullet");
        Host.Play("95");
        Assert.True(bullet != null);
        Host.Play("10");
        // Shot away from everything, the bullet still exists 96 frames after firing and is gone 10
        // frames later, so it lasts between about 1.92 s and 2.12 s.
        Assert.True(bullet == null);
    }

    [Fact]
    public void DoorWakesTheEnemiesInItsBoxAndNoOthers()
    {
        Game.Start();
        // The door on the tile whose origin is at x 0, z 0, the one the player starts next to.
        DoorScript door = Object.FindObjectsOfType<DoorScript>().Single(d => d.transform.parent.position.x == 0 && d.transform.parent.position.z == 0);
        float closed = door.transform.position.y;
        Host.Play("100 Vertical=1");
        Assert.Equal(closed + 6, door.transform.position.y, 3);
        foreach (SimpleEnemyController enemy in Object.FindObjectsOfType<SimpleEnemyController>())
        {
            // Only enemies parented to the door's own tile are woken; those under other tiles stay
            // asleep.
            Assert.Equal(enemy.transform.parent == door.transform.parent, enemy.Activated);
        }
        foreach (EnemyController unit in Object.FindObjectsOfType<EnemyController>())
        {
            Assert.Equal(unit.transform.parent == door.transform.parent, unit.Activated);
        }
    }

    [Fact]
    public void ActivatedSimpleEnemyWalksUpShootsGroansAndDies()
    {
        Game.Start();
        SimpleEnemyController enemy = Object.FindObjectsOfType<SimpleEnemyController>()[0];
        Animator model = enemy.GetComponentInChildren<Animator>();
        // The player is put 20 units south of the enemy so that it has to walk before shooting.
        Game.MovePlayer(enemy.transform.position + new Vector3(0, 0, -20));
        enemy.Activated = true;
        Host.Play("50");
        Assert.True(model.GetBool("IsWalking"));
        Host.Play("200");
        float distance = Vector3.Distance(enemy.transform.position, Game.Player.transform.position);
        // The enemy stops between 9 and 10 units away, leaves its walking state and spits, costing
        // the player health.
        Assert.InRange(distance, 9, 10);
        Assert.False(model.GetBool("IsWalking"));
        Assert.True(enemy.SpitSound.isPlaying);
        Assert.True(Game.PlayerController.PlayerHP < 10);
        // Up to 3000 frames, 60 s, are allowed for one of the two groans to play.
        for (int i = 0; i < 3000 && !enemy.Groan1Sound.isPlaying && !enemy.Groan2Sound.isPlaying; i++)
        {
            Host.Play("1");
        }
        Assert.True(enemy.Groan1Sound.isPlaying || enemy.Groan2Sound.isPlaying);

        enemy.TakeDamage(1);
        Assert.True(enemy.MeatHit.isPlaying);
        enemy.TakeDamage(enemy.UnitHealth);
        Vector3 at = enemy.transform.position;
        Host.Play("50");
        Assert.True(model.GetBool("Died"));
        Assert.Empty(enemy.GetComponentsInChildren<Collider>());
        // The dead enemy keeps its place and loses all its colliders.
        Game.Near(at, enemy.transform.position);
    }

    [Fact]
    public void UnitsHuntTheirClosestFoesShootAndFindANewTargetWhenOneIsLost()
    {
        Game.Start();
        EnemyController friendly = GameObject.FindGameObjectWithTag("Friendly").GetComponent<EnemyController>();
        // The friendly unit's target must be its nearest Enemy-tagged object.
        Transform closest = GameObject.FindGameObjectsWithTag("Enemy").Select(e => e.transform)
            .OrderBy(e => Vector3.Distance(e.position, friendly.transform.position)).First();
        Assert.Same(closest, friendly.target);
        float distance = Vector3.Distance(closest.position, friendly.transform.position);
        Host.Play("20");
        Assert.True(Vector3.Distance(closest.position, friendly.transform.position) < distance - 1);
        Game.Near((closest.position - friendly.GunTurret.position).normalized, friendly.GunTurret.forward);

        Object.Destroy(closest.gameObject);
        Host.Play("3");
        // The unit's missing target is reported in the debug text, and within 3 frames it has
        // picked another one.
        Assert.Contains("HIT MISSING REFERENCE EXCEPTION", Game.Control._GameDebug.text);
        Assert.True(friendly.target != null);

        EnemyController hunter = Object.FindObjectsOfType<EnemyController>().First(u => u.HuntPlayer);
        // A player-hunting unit has no target until activated; 8 units away, 2 frames are enough
        // for it to target the player and fire.
        Assert.True(hunter.target == null);
        Game.MovePlayer(hunter.transform.position + new Vector3(0, 0, -8));
        int bullets = Game.Count("Bullet");
        hunter.Activated = true;
        Host.Play("2");
        Assert.Same(Game.Player.transform, hunter.target);
        Assert.True(Game.Count("Bullet") > bullets);
        hunter.TakeDamage(hunter.UnitHealth);
        Host.Play("1");
        // Damage equal to its health removes the unit within one frame.
        Assert.True(hunter == null);

        SpawnScript spawner = Object.FindObjectsOfType<SpawnScript>().Single();
        EnemyController spawned = Object.Instantiate(spawner.Spawn, Vector3.zero, Quaternion.identity).GetComponent<EnemyController>();
        Host.Play("2");
        // A unit spawned from the spawner's prefab at the origin takes the friendly unit as its
        // target within 2 frames.
        Assert.Same(friendly.transform, spawned.target);
    }

    [Fact]
    public void PlayerPicksUpMoneyThatUnitsLeave()
    {
        Game.Start();
        // Money with no ChanceToDespawn is chosen so that it can't vanish on its own.
        MoneyScript money = Object.FindObjectsOfType<MoneyScript>().First(m => m.GetComponent<ChanceToDespawn>() == null);
        Vector3 spot = money.transform.position;
        GameObject.FindGameObjectWithTag("Friendly").transform.position = spot;
        Object.FindObjectsOfType<EnemyController>().First(u => u.tag == "Enemy").transform.position = spot;
        Host.Play("1");
        // Units standing on money do not take it; only the player does.
        Assert.True(money != null);
        Game.MovePlayer(spot);
        Assert.Equal(1, Game.PlayerController.PlayerMoney);
        Assert.True(Game.PlayerController.PickupItem.isPlaying);
        Assert.True(money == null);
    }

    [Fact]
    public void MarkedObjectsDespawnThreeTimesInFive()
    {
        Game.Start();
        LevelBuilderSCript builder = Game.Control.levelSpawner;
        int marked = 0, left = 0;
        for (int i = 0; i < 4; i++)
        {
            builder.DeleteTiles();
            Host.Play("1");
            builder.BuildMap(25);
            marked += Object.FindObjectsOfType<ChanceToDespawn>().Length;
            Host.Play("1");
            left += Object.FindObjectsOfType<ChanceToDespawn>().Length;
        }
        // Over four 25-tile builds, the share of marked objects removed in one frame must lie
        // between 0.5 and 0.7, around three in five.
        Assert.InRange((marked - left) / (float)marked, 0.5f, 0.7f);
    }

    [Fact]
    public void SpawnerSpawnsAfterFiveSecondsThenEveryCountdown()
    {
        Game.Start();
        SpawnScript spawner = Object.FindObjectsOfType<SpawnScript>().Single();
        float start = Time.time;
        for (int wave = 1; wave <= 2; wave++)
        {
            EnemyController[] before = Object.FindObjectsOfType<EnemyController>(), spawned = { };
            // Up to 1500 frames, 30 s, are waited for each wave.
            for (int frame = 0; frame < 1500 && spawned.Length == 0; frame++)
            {
                Host.Play("1");
                spawned = Object.FindObjectsOfType<EnemyController>().Except(before).ToArray();
            }
            // Times are counted from after Game.Start's two frames; the first wave comes at 5 s
            // and the next one countdown later, compared to one decimal.
            Assert.Equal(5 + (wave - 1) * spawner.countdown, Time.time - start, 1);
            Assert.Equal(spawner.SpawnAmount, spawned.Length);
            for (int i = 0; i < spawned.Length; i++)
            {
                // Units of a wave are laid out 2 units apart along +x from the spawner, in the
                // order the scene lists them.
                Game.Near(spawner.transform.position + new Vector3(i * 2, 0, 0), spawned[i].transform.position);
            }
        }
    }

    [Fact]
    public void PortalLeadsToTheNextAndLargerLevel()
    {
        Game.Start();
        // Levels 1 to 3 keep 9 tiles, level 4 has 16 and level 5 has 25.
        int[] sizes = { 9, 9, 9, 16, 25 };
        for (int level = 1; level <= sizes.Length; level++)
        {
            Game.MovePlayer(Object.FindObjectsOfType<EndPortalScript>().Single().transform.position);
            Host.Play("1");
            Assert.Contains(" \n Entering Level " + level + " \n Map Size: " + sizes[level - 1], Game.Control._GameDebug.text);
            Assert.Equal(sizes[level - 1], Game.Count("Floor"));
            Game.Near(Game.Control.SpawnPoint.transform.position, Game.Player.transform.position);
        }
    }

    [Fact]
    public void HudShowsAmmoGoldAndHealth()
    {
        Game.Start();
        GameController game = Game.Control;
        Host.Play("Fire1");
        Host.Play("1");
        // After one shot only the small pool drops; the others show their full 12, 18 and 60.
        Assert.Equal(new[] { "29", "12", "18", "60" }, new[] { game._PlayerSmallBulletsLeft.text, game._PlayerLargeBulletsLeft.text, game._PlayerShotgunBulletsLeft.text, game._PlayerSMGBulletsLeft.text });
        Game.MovePlayer(Object.FindObjectsOfType<MoneyScript>().First(m => m.GetComponent<ChanceToDespawn>() == null).transform.position);
        Host.Play("1");
        Assert.Equal("1", game._PlayerGold.text);
        Game.PlayerController.TakeDamage(2);
        // Taking 2 from the starting 10 leaves 8 on the HUD.
        Assert.Equal("8", Game.PlayerController._HP.text);
    }

    [Fact]
    public void PauseStopsMovingLookingAndShootingUntilCancelledAgain()
    {
        Game.Start();
        GameController game = Game.Control;
        Transform player = Game.Player.transform;
        Host.Play("Cancel");
        Assert.True(game.MenuScreen.activeSelf);
        // At time scale 0 Engine.Frame gives a deltaTime of 0 and the clock stands still, so no
        // fixed steps run; the player stays at (0, 1, -30), facing +z, with 30 rounds.
        Assert.Equal(0, Time.timeScale);
        Assert.False(Screen.lockCursor);
        Host.Play("20 Vertical=1, Mouse X=2, Fire1");
        Game.Near(new Vector3(0, 1, -30), player.position);
        Game.Near(Vector3.forward, player.forward);
        Assert.Equal(30, Game.Gun.bulletsLeft_Small);
        Host.Play("Cancel");
        Assert.False(game.MenuScreen.activeSelf);
        Assert.True(Screen.lockCursor);
        Host.Play("20 Vertical=1, Mouse X=2, Fire1");
        Assert.True(player.position.z > -29);
        Assert.True(player.forward.x > 0.4f);
        Assert.Equal(29, Game.Gun.bulletsLeft_Small);
    }

    [Fact]
    public void MenuRestartsTheLevelClearsTheDebugTextAndQuits()
    {
        Game.Start();
        GameObject player = Game.Player;
        Host.Play("50 Vertical=1");
        Host.Play("restart");
        // Restart rebuilds the level, so the old player object is destroyed and a new one stands
        // at the spawn.
        Assert.True(player == null);
        Game.Near(new Vector3(0, 1, -30), Game.Player.transform.position);
        Host.Play("5 Weapon2");
        Host.Play("clear");
        // Weapon2 first writes a selection message, so clear has text to remove.
        Assert.Equal("", Game.Control._GameDebug.text);
        Host.Play("quit");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void PlayerLosesHealthAndAtZeroCanNeitherMoveNorShoot()
    {
        Game.Start();
        PlayerController player = Game.PlayerController;
        player.TakeDamage(4);
        Assert.Equal("6", player._HP.text);
        player.TakeDamage(6);
        // 4 damage and then 6 bring HP from 10 to 0, after which walking, jumping and firing do
        // nothing.
        Assert.Equal("You have Died!!       You have Died!!", player._GameDebug.text);
        Host.Play("20 Vertical=1, Jump, Fire1");
        Game.Near(new Vector3(0, 1, -30), player.transform.position);
        Assert.Equal(30, Game.Gun.bulletsLeft_Small);
    }
}
