/*
 * Builds the game's prefabs and its three scenes in code, with no editor data. BuildPrefabs runs
 * first, while Host.buildingPrefabs is true, and registers each named prefab with Host through
 * Prefab. After that, one builder is registered per scene name. The level builders fetch prefabs
 * by name through Load, so every name they pass matches a Prefab call in BuildPrefabs. Both levels
 * share the camera, audio, pools and HUD made by LevelBasics. Each level then adds its own map
 * script.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes and prefabs the editor would hold, built in code with only the objects the scripts
/// look up or need. Art and sounds are blank placeholders.
/// </summary>
public static class Content
{
	public static void Build()
	{
		// The flag is true only for the BuildPrefabs call, so objects that scene builders create
		// later are made with it false.
		Host.buildingPrefabs = true;
		BuildPrefabs();
		Host.buildingPrefabs = false;
		// The MainMenu builder makes only the GameManager and the menu script; Program.Start loads
		// this scene by name right after Build.
		Host.AddScene("MainMenu", () =>
		{
			new GameObject("GameManager").AddComponent<GameManager>();
			new GameObject("SceneMainMenu").AddComponent<SceneMainMenu>();
		});
		Host.AddScene("LevelMain", () =>
		{
			LevelBasics();
			// The map's settings are set here, right after AddComponent, so any Awake on the map
			// runs before they are assigned.
			MapCreateAllTilesAndChangeTopDownNewSize map = new GameObject("Map").AddComponent<MapCreateAllTilesAndChangeTopDownNewSize>();
			map.numberOfGroundTilesToSpawn = 150;
			// Each tile array holds a single prefab.
			map.tileGround = new GameObject[] { Load("TileGround") };
			map.tileBottom = new GameObject[] { Load("TileBottom") };
			map.tileTop = Load("TileTop");
			map.tileTranspCollider = Load("TileTranspCollider");
			map.totalPickupWeaponsToSpawn = 4;
			// These four pickups are the four armed weapon types that BuildPrefabs makes, and the
			// spawn total is also 4.
			map.pickupWeapons = new GameObject[] { Load("PickupWeaponRevolver"), Load("PickupWeaponMachineGun"), Load("PickupWeaponBazooka"), Load("PickupWeaponBouncingBall") };
			map.enemyProbabillity = 10;
			map.enemies = new GameObject[] { Load("Enemy") };
			map.obstaclesProbabillity = 20;
			map.obstacles = new GameObject[] { Load("Obstacle") };
		});
		// Level01 uses MapIsland, which takes a single ground tile rather than an array, plus its
		// own scene script.
		Host.AddScene("Level01", () =>
		{
			LevelBasics();
			MapIsland island = new GameObject("MapIsland").AddComponent<MapIsland>();
			island.numberOfGroundTilesToSpawn = 30;
			island.tileGround = Load("TileGround");
			new GameObject("SceneLevel01").AddComponent<SceneLevel01>();
		});
	}

	/// <summary>
	/// The cast turns a missing resource into a null GameObject rather than throwing.
	/// </summary>
	private static GameObject Load(string name)
	{
		return (GameObject)Resources.Load(name);
	}

	/// <summary>
	/// Creates the objects that both level scenes need, each found by other scripts through its
	/// static Instance or by tag and name.
	/// </summary>
	private static void LevelBasics()
	{
		GameObject camera = new GameObject("CameraFollow");
		// The MainCamera tag is what Camera.main looks for, and Program's show command reads it.
		// At z -10, the camera sits in front of sprites at z 0. CameraFollow keeps this z.
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 0f, -10f);
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraFollow>();

		GameObject audio = new GameObject("AudioManager");
		// The AudioSource must be added before AudioManager, because AudioManager.Awake fetches it
		// with GetComponent.
		audio.AddComponent<AudioSource>();
		AudioManager audioManager = audio.AddComponent<AudioManager>();
		audioManager.explosion = new AudioClip("Explosion");
		audioManager.playerHitted = new AudioClip("PlayerHitted");
		audioManager.bulletRevolver = new AudioClip("BulletRevolver");
		audioManager.bulletMachineGun = new AudioClip("BulletMachineGun");
		audioManager.pickupRevolver = new AudioClip("PickupRevolver");
		audioManager.pickupMachineGun = new AudioClip("PickupMachineGun");
		audioManager.pickupBazooka = new AudioClip("PickupBazooka");

		new GameObject("FlashingObject").AddComponent<FlashingObject>();
		new GameObject("EnemyManager").AddComponent<EnemyManager>();
		// Bullet.Destroy takes its impact effects from PoolShootImpact.Instance, so this pool
		// needs a prefab in every level.
		new GameObject("PoolExplosion").AddComponent<PoolExplosion>().pooledObject = Load("Explosion");
		new GameObject("PoolShootImpact").AddComponent<PoolShootImpact>().pooledObject = Load("ShootImpact");

		GameObject hud = new GameObject("HUD");
		// The HUD texts and images are children of HUD, all at its origin.
		foreach (string text in new string[] { "HudScoreText0", "HudHealthText0", "HudAmmoText0", "HudPowerUpLevelText0" })
		{
			Child(hud, text, 0f, 0f).AddComponent<Text>();
		}
		Child(hud, "HudHealthPadImage0", 0f, 0f).AddComponent<Image>();
		Child(hud, "HudWeaponPadImage0", 0f, 0f).AddComponent<Image>();
		new GameObject("CanvasText");
	}

	/// <summary>
	/// Returns the registered prefab itself, so callers go on adding components to the object that
	/// scenes will copy.
	/// </summary>
	private static GameObject Prefab(string name, string tag)
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		Host.AddPrefab(go);
		return go;
	}

	/// <summary>
	/// The position is local to the parent, with z 0.
	/// </summary>
	private static GameObject Child(GameObject parent, string name, float x, float y)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.transform.localPosition = new Vector3(x, y, 0f);
		return child;
	}

	/// <summary>
	/// Returns the renderer so callers can store it, for example as a pickup's keyCodeE or the
	/// player's sprite.
	/// </summary>
	private static SpriteRenderer Art(GameObject go, string sprite, float width, float height)
	{
		SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
		renderer.sprite = new Sprite(sprite, width, height);
		return renderer;
	}

	/// <summary>
	/// Bullets and pickups are triggers; tiles, obstacles and the player are solid.
	/// </summary>
	private static Collider2D Box(GameObject go, float width, float height, bool isTrigger)
	{
		Collider2D box = go.AddComponent<Collider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = isTrigger;
		return box;
	}

	private static void BuildPrefabs()
	{
		foreach (string name in new string[] { "TileGround", "TileBottom", "TileTop" })
		{
			Art(Prefab(name, "Untagged"), name, 2.56f, 2.56f);
		}
		// This collider tile has no art, only a solid 2.56 by 2.56 box.
		Box(Prefab("TileTranspCollider", "Untagged"), 2.56f, 2.56f, false);
		Art(Prefab("Explosion", "Untagged"), "Explosion", 2f, 2f);
		Art(Prefab("ShootImpact", "Untagged"), "ShootImpact", 0.5f, 0.5f);
		// These two prefabs are empty objects with no components.
		Prefab("ExplosionPointLight", "Untagged");
		Prefab("ExplosionParticleSystem", "Untagged");
		Prefab("PointLightFollow", "Untagged").AddComponent<PointLightFollow>();

		GameObject enemy = Prefab("Enemy", "Enemy");
		Art(enemy, "Enemy", 1f, 1.28f);
		enemy.AddComponent<EnemyHealth>();

		GameObject obstacle = Prefab("Obstacle", "Untagged");
		Art(obstacle, "Obstacle", 1.5f, 1.5f);
		Box(obstacle, 1.5f, 1.5f, false);
		obstacle.AddComponent<Obstacle>();
		obstacle.AddComponent<EnemyHealth>().currentHP = 3;
		obstacle.AddComponent<SorterOrder>();

		foreach (string name in new string[] { "PlayerNameFollow", "PlayerHealthFollow" })
		{
			GameObject text = Prefab(name, "Untagged");
			text.AddComponent<Text>();
			// The name floats 1.1 above its player and the health text 0.9 below.
			text.AddComponent<PlayerTextFollow>().offsetY = name == "PlayerNameFollow" ? 1.1f : -0.9f;
		}

		GameObject crosshair = Prefab("Crosshair", "Untagged");
		Art(crosshair, "Crosshair", 0.5f, 0.5f);
		crosshair.AddComponent<PlayerCrosshair>();

		GameObject joystick = Prefab("Joystick", "Untagged");
		TouchController touchController = joystick.AddComponent<TouchController>();
		// Index 0 is StickMove, 1 is StickAttack and zone 0 is ZoneDrop; Program's "stick N" and
		// "tap N" commands use these indexes.
		touchController.sticks = new TouchStick[] { Child(joystick, "StickMove", 0f, 0f).AddComponent<TouchStick>(), Child(joystick, "StickAttack", 0f, 0f).AddComponent<TouchStick>() };
		touchController.touchZones = new TouchZone[] { Child(joystick, "ZoneDrop", 0f, 0f).AddComponent<TouchZone>() };

		// These arrays run in parallel, and index i is cast to PlayerWeapon.WeaponType, so their
		// order must follow that enum. For example, i = 3 gives BulletBazookaLevel01 with damage 3
		// and speed 8, and PickupWeaponBazooka with 5 ammo.
		string[] weapons = { "Disarmed", "Revolver", "MachineGun", "Bazooka", "BouncingBall" };
		int[] damage = { 0, 1, 1, 3, 1 };
		float[] speed = { 0f, 10f, 12f, 8f, 8f };
		int[] ammo = { 0, 12, 40, 5, 15 };
		Sprite[] weaponSprites = new Sprite[5];
		Sprite[] flashes = new Sprite[5];
		for (int i = 0; i < 5; i++)
		{
			weaponSprites[i] = new Sprite(weapons[i], 1f, 0.5f);
			flashes[i] = new Sprite("MuzzleFlash" + weapons[i], 0.5f, 0.5f);
			// Disarmed, at index 0, gets a sprite and a muzzle flash but no bullet or pickup
			// prefab.
			if (i == 0)
			{
				continue;
			}
			GameObject bullet = Prefab("Bullet" + weapons[i] + "Level01", "Bullet");
			Art(bullet, "Bullet" + weapons[i], 0.25f, 0.25f);
			bullet.AddComponent<Rigidbody2D>();
			Box(bullet, 0.25f, 0.25f, true);
			Bullet script = bullet.AddComponent<Bullet>();
			script.damage = damage[i];
			script.speed = speed[i];
			script.weaponType = (PlayerWeapon.WeaponType)i;

			GameObject pickup = Prefab("PickupWeapon" + weapons[i], "Pickup");
			Art(pickup, "Pickup" + weapons[i], 1f, 0.5f);
			pickup.AddComponent<Rigidbody2D>();
			Box(pickup, 1f, 1f, true);
			pickup.AddComponent<PhotonView>();
			PickupWeapon pickupWeapon = pickup.AddComponent<PickupWeapon>();
			pickupWeapon.weaponType = (PlayerWeapon.WeaponType)i;
			pickupWeapon.currentAmmoAmount = ammo[i];
			// The KeyCodeE sprite sits 0.8 above the pickup.
			pickupWeapon.keyCodeE = Art(Child(pickup, "KeyCodeE", 0f, 0.8f), "KeyCodeE", 0.5f, 0.5f);
		}

		GameObject player = Prefab("Player", "Player");
		player.AddComponent<Rigidbody2D>();
		Box(player, 0.8f, 1.2f, false);
		player.AddComponent<Animator>();
		PhotonView playerView = player.AddComponent<PhotonView>();
		PlayerController controller = player.AddComponent<PlayerController>();
		// PhotonNetwork.Service sends a view's observed object each serialize step when it is an
		// IPunObservable.
		playerView.observed = controller;
		Score score = player.AddComponent<Score>();
		controller.sprite = Art(Child(player, "PlayerSprite", 0f, 0f), "Player", 1f, 1.28f);
		controller.healthPadImage = new Sprite("HealthPad", 1f, 1f);
		controller.CrosshairPrefab = crosshair;

		GameObject weapon = Child(player, "Weapon", 0f, 0.2f);
		// The weapon has its own PhotonView, so PhotonNetwork.Spawn gives each player two view
		// IDs, one for the root and one for this child.
		weapon.AddComponent<PhotonView>();
		PlayerWeapon playerWeapon = weapon.AddComponent<PlayerWeapon>();
		GameObject weaponSprite = Child(weapon, "WeaponSprite", -0.1f, 0f);
		// The player starts with the revolver: name, 12 ammo, sprite index 1 and muzzle flash
		// index 1.
		playerWeapon.weaponName = "Revolver";
		playerWeapon.currentAmmo = ammo[1];
		playerWeapon.weaponSprites = weaponSprites;
		playerWeapon.muzzleFlashs = flashes;
		playerWeapon.weaponSpriteGO = weaponSprite;
		playerWeapon.weaponSprite = weaponSprite.AddComponent<SpriteRenderer>();
		playerWeapon.weaponSprite.sprite = weaponSprites[1];
		// The muzzle flash and the Head transform sit at the same point, 1 unit along the weapon's
		// x.
		playerWeapon.weaponHead = Child(weapon, "Head", 1f, 0f).transform;
		playerWeapon.muzzleFlash = Art(Child(weapon, "MuzzleFlash", 1f, 0f), flashes[1].name, 0.5f, 0.5f);
		// Controller, weapon and score reference one another directly instead of looking each
		// other up.
		playerWeapon.playerController = controller;
		controller.playerWeapon = playerWeapon;
		score.playerWeapon = playerWeapon;
	}
}
