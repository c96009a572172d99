/*
 * Builds level 0 as a scene of bare game objects: a shared bullet template and four Weapon assets,
 * a normal map tile and a boss tile with their doors, enemies and pickups, a map frame, the game
 * controller with its HUD labels and level spawner, the player with camera and gun, and a friendly
 * unit. Load stores Build in Engine.Levels before loading. Build wires everything through Make,
 * which parents each object and sets its local position, and through small helpers that add
 * colliders and scripts and fill their fields. Order matters: the weapons exist before any enemy,
 * unit or player takes them, and SpawnPoint exists before the player is placed at it.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

//Level 0 as the Unity scene holds it: placeholder objects with no art, the scripts on them and their fields set
public static class Level0
{
    //Registers the level, so that Application.LoadLevel(0) builds it again, and loads it
    public static void Load()
    {
        Engine.Levels[0] = Build;
        Engine.Load(0);
    }

    public static void Build()
    {
        GameObject bullet = Bullet();
        // The arguments after the bullet are ammo class, bullet objects versus raycast, button
        // hold, bullets per tap and spread. The shotgun draws on pool 3 and fires 3 raycast
        // pellets per tap with spread 2, the pistol and SMG fire bullet objects, and only the SMG
        // keeps firing while the button is held.
        Weapon pistol = Gun("Pistol", bullet, 1, true, false, 1, 0);
        Weapon shotgun = Gun("Shotgun", bullet, 3, false, false, 3, 2);
        Weapon smg = Gun("Submachine Gun", bullet, 4, true, true, 1, 1);
        Weapon revolver = Gun("Revolver", bullet, 2, false, false, 1, 0);

        //Map tile: floor, door that wakes the enemies of the tile, enemies and money
        GameObject tile = Engine.Prefab("MapTile");
        tile.tag = "MapTile";
        Floor(tile);
        Door(tile);
        Enemy(tile, new Vector3(-5, 1, 10), 3, pistol);
        // This second enemy is an EnemyController unit built with huntPlayer true, unlike the boss
        // tile's spawned units and the friendly unit, which get false.
        Unit(Make("Enemy Unit", tile, new Vector3(5, 1, 10)), "Enemy", true, pistol);
        Money(tile, new Vector3(0, 1, -15));
        // Only this pickup carries ChanceToDespawn; Money returns the object so the caller can add
        // it.
        Money(tile, new Vector3(10, 1, 0)).AddComponent<ChanceToDespawn>();

        //Boss tile: floor, door, boss, end portal and a spawner of enemy units
        GameObject enemyUnit = Unit(Engine.Prefab("Enemy Unit"), "Enemy", false, pistol);
        GameObject bossTile = Engine.Prefab("BossTile");
        bossTile.tag = "MapTile";
        Floor(bossTile);
        Door(bossTile);
        Enemy(bossTile, new Vector3(0, 1, 5), 10, shotgun);
        GameObject portal = Make("EndPortal", bossTile, new Vector3(0, 1, 15));
        portal.AddComponent<BoxCollider>().isTrigger = true;
        portal.AddComponent<EndPortalScript>();
        // The spawner sits at (-10, 1, 20) inside the boss tile, but its Spawn template is the
        // prefab-based unit built above, which is not a child of the boss tile.
        SpawnScript spawner = Make("Spawner", bossTile, new Vector3(-10, 1, 20)).AddComponent<SpawnScript>();
        spawner.countdown = 20;
        spawner.SpawnAmount = 2;
        spawner.Spawn = enemyUnit;

        GameObject frame = Engine.Prefab("MapFrame_3x3");
        frame.tag = "MapTile";

        //Game controller with the HUD, the menu and the level spawner
        GameObject gameController = Make("GameController", null, Vector3.zero);
        gameController.tag = "GameController";
        GameController game = gameController.AddComponent<GameController>();
        // Each HUD label is a child of the game controller and starts with empty text; Host.Hud
        // prints these texts after every input line.
        game._GameDebug = Label(gameController, "_GameDebug", "");
        game._PlayerSmallBulletsLeft = Label(gameController, "_PlayerSmallBulletsLeft", "");
        game._PlayerLargeBulletsLeft = Label(gameController, "_PlayerLargeBulletsLeft", "");
        game._PlayerShotgunBulletsLeft = Label(gameController, "_PlayerShotgunBulletsLeft", "");
        game._PlayerSMGBulletsLeft = Label(gameController, "_PlayerSMGBulletsLeft", "");
        game._PlayerGold = Label(gameController, "_PlayerGold", "");
        game.MenuScreen = Make("MenuScreen", gameController, Vector3.zero);
        // The menu starts hidden; Host.Hud adds the paused line only while MenuScreen is active.
        game.MenuScreen.SetActive(false);
        // With no parent, its local position (0, 1, -30) is also its world position, which the
        // player reads when it is made below.
        game.SpawnPoint = Make("SpawnPoint", null, new Vector3(0, 1, -30));
        game.LevelSpawner = Make("LevelSpawner", null, Vector3.zero);
        game.levelSpawner = game.LevelSpawner.AddComponent<LevelBuilderSCript>();
        // Each array holds a single entry, so any tile, boss tile or frame the spawner takes from
        // them is that one object.
        game.levelSpawner.TilesToSpawn = 9;
        game.levelSpawner.MapTiles = new[] { tile };
        game.levelSpawner.BossTiles = new[] { bossTile };
        game.levelSpawner.MapFrames_3x3 = new[] { frame };

        //Player with the camera, and the gun under it
        GameObject player = Make("Player", null, game.SpawnPoint.transform.position);
        player.tag = "Player";
        // The CharacterController makes the player a body to the physics, so the door, money and
        // portal triggers are told when the player overlaps them.
        player.AddComponent<CharacterController>();
        PlayerController playerController = player.AddComponent<PlayerController>();
        playerController.MovementSpeed = 5;
        // Unlike the game controller's own labels, _HP starts with "10". It hangs under the game
        // controller even though PlayerController holds it.
        playerController._HP = Label(gameController, "_HP", "10");
        playerController._GameDebug = game._GameDebug;
        playerController.PickupItem = player.AddComponent<AudioSource>();
        playerController.playerGunHolder = player.AddComponent<PlayerGunHolder>();
        playerController.playerGunHolder.PlayerWeapons = new[] { pistol, shotgun, smg, revolver };
        // The camera, gun and attack point are chained children, so they turn with the camera.
        // Unrotated at the spawn point, the camera is at (0, 1.6, -30), the gun at (0, 1.4, -29.5)
        // and the attack point at (0, 1.4, -29).
        GameObject mainCamera = Make("Main Camera", player, new Vector3(0, 0.6f, 0));
        mainCamera.tag = "MainCamera";
        Camera camera = mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<MouseHandler>().Player = player;
        GameObject gunObject = Make("Gun", mainCamera, new Vector3(0, -0.2f, 0.5f));
        GunScript gun = gunObject.AddComponent<GunScript>();
        gun.weapon = pistol;
        gun.GunSound = gunObject.AddComponent<AudioSource>();
        gun.fpsCam = camera;
        gun.attackPoint = Make("AttackPoint", gunObject, new Vector3(0, 0, 0.5f)).transform;
        // The starting ammo per pool (small 30, large 12, shotgun 18, SMG 60) lines up with
        // classes 1 to 4, used by the pistol, revolver, shotgun and SMG.
        gun.bulletsLeft_Small = 30;
        gun.bulletsLeft_Large = 12;
        gun.bulletsLeft_Shotgun = 18;
        gun.bulletsLeft_SMG = 60;
        playerController.PlayerWeaponScript = gun;
        game.Player = player;

        Unit(Make("Friendly Unit", null, new Vector3(10, 1, -30)), "Friendly", false, pistol);
    }

    /// <summary>
    /// Creates a named object and hangs it under parent when one is given; with a null parent,
    /// localPosition is a world position.
    /// </summary>
    static GameObject Make(string name, GameObject parent, Vector3 localPosition)
    {
        var gameObject = new GameObject(name);
        if (parent != null)
        {
            gameObject.transform.SetParent(parent.transform);
        }
        // This is set after SetParent so the value is relative to the new parent, whatever
        // SetParent did to the local position.
        gameObject.transform.localPosition = localPosition;
        return gameObject;
    }

    static Text Label(GameObject canvas, string name, string text)
    {
        Text label = Make(name, canvas, Vector3.zero).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The shared bullet template. Its Rigidbody makes it a body, so its 0.2-unit trigger box
    /// reports overlaps even with colliders that have no body of their own, such as an Enemy's box.
    /// </summary>
    static GameObject Bullet()
    {
        GameObject bullet = Engine.Prefab("Bullet");
        bullet.tag = "Bullet";
        bullet.AddComponent<Rigidbody>();
        BoxCollider collider = bullet.AddComponent<BoxCollider>();
        collider.size = Vector3.one * 0.2f;
        collider.isTrigger = true;
        BulletScript script = bullet.AddComponent<BulletScript>();
        script.lifetime = 100;
        script.usingSound = true;
        script.TingHit = bullet.AddComponent<AudioSource>();
        script.MeatHit = bullet.AddComponent<AudioSource>();
        return bullet;
    }

    /// <summary>
    /// Wraps a new Weapon asset around the varying arguments. Every gun gets the same force 30,
    /// timings 0.3 and 0.1, magazine 30 and reload 1, and an empty sound clip named after the
    /// weapon.
    /// </summary>
    static Weapon Gun(string name, GameObject bullet, int ammoClass, bool bulletObjects, bool hold, int bulletsPerTap, float spread)
    {
        Weapon weapon = ScriptableObject.CreateInstance<Weapon>();
        weapon.name = name;
        weapon.bullet = bullet;
        weapon.GunAmmoClass = ammoClass;
        weapon.ShootsBulletObjects = bulletObjects;
        weapon.allowButtonHold = hold;
        weapon.bulletsPerTap = bulletsPerTap;
        weapon.spread = spread;
        weapon.shootForce = 30;
        weapon.timeBetweenShooting = 0.3f;
        weapon.timeBetweenShots = 0.1f;
        weapon.magazineSize = 30;
        weapon.reloadTime = 1;
        weapon.ShotSound = new AudioClip { name = name };
        return weapon;
    }

    static void Floor(GameObject tile)
    {
        GameObject floor = Make("Floor", tile, Vector3.zero);
        floor.tag = "Floor";
        floor.AddComponent<NavMeshSurface>();
    }

    static void Door(GameObject tile)
    {
        GameObject door = Make("Door", tile, new Vector3(0, 1, -20));
        BoxCollider doorway = door.AddComponent<BoxCollider>();
        doorway.size = new Vector3(6, 2, 1);
        doorway.isTrigger = true;
        DoorScript script = door.AddComponent<DoorScript>();
        script.Door = door;
        // The wake box is a child of the tile, not of the door. At 40 x 4 x 40 centred on (0, 1,
        // 5), it spans x -20 to 20, y -1 to 3 and z -15 to 25 in tile space, so the door at z -20
        // lies outside it.
        script.EnemyWakeBox = Make("EnemyWakeBox", tile, new Vector3(0, 1, 5));
        BoxCollider box = script.EnemyWakeBox.AddComponent<BoxCollider>();
        box.size = new Vector3(40, 4, 40);
        box.isTrigger = true;
        script.EnemyWakeBox.AddComponent<EnemyActivateScript>();
    }

    static void Enemy(GameObject tile, Vector3 position, int health, Weapon weapon)
    {
        GameObject enemy = Make("Enemy", tile, position);
        enemy.tag = "Enemy";
        enemy.layer = 6;
        enemy.AddComponent<NavMeshAgent>().speed = 3;
        // This box has neither a Rigidbody nor a CharacterController beside it, so in this physics
        // it meets triggers only through bodies such as bullets.
        enemy.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        Make("Model", enemy, Vector3.zero).AddComponent<Animator>();
        SimpleEnemyController controller = enemy.AddComponent<SimpleEnemyController>();
        controller.UnitHealth = health;
        controller.AttackRange = 10;
        controller.weapon = weapon;
        controller.MeatHit = enemy.AddComponent<AudioSource>();
        controller.SpitSound = enemy.AddComponent<AudioSource>();
        controller.Groan1Sound = enemy.AddComponent<AudioSource>();
        controller.Groan2Sound = enemy.AddComponent<AudioSource>();
        GameObject eye = Make("Camera", enemy, new Vector3(0, 0.5f, 0));
        controller.fpsCam = eye.AddComponent<Camera>();
        controller.GunTurret = eye.transform;
        controller.attackPoint = Make("AttackPoint", eye, new Vector3(0, 0, 1)).transform;
    }

    //A unit of EnemyController; its body lets the triggers see it
    static GameObject Unit(GameObject unit, string tag, bool huntPlayer, Weapon weapon)
    {
        unit.tag = tag;
        unit.AddComponent<NavMeshAgent>();
        unit.AddComponent<BoxCollider>();
        unit.AddComponent<Rigidbody>();
        EnemyController controller = unit.AddComponent<EnemyController>();
        controller.UnitHealth = 3;
        controller.AttackRange = 10;
        controller.HuntPlayer = huntPlayer;
        controller.weapon = weapon;
        GameObject turret = Make("GunTurret", unit, new Vector3(0, 0.5f, 0));
        controller.GunTurret = turret.transform;
        controller.fpsCam = turret.AddComponent<Camera>();
        controller.attackPoint = Make("AttackPoint", turret, new Vector3(0, 0, 1)).transform;
        return unit;
    }

    static GameObject Money(GameObject tile, Vector3 position)
    {
        GameObject money = Make("Money", tile, position);
        money.AddComponent<BoxCollider>().isTrigger = true;
        money.AddComponent<MoneyScript>();
        return money;
    }
}
