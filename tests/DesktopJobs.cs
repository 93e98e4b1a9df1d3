/*
 * Drives the game through scripted offline runs and checks what each run shows or leaves in the
 * scene. Each test starts a run with `Play.Start`, passing command-line flags and then commands
 * such as clicks, mouse positions, axis input, keys, fire and frame waits. It continues the same
 * run with `Play.Do` or `Play.Capture`. The tests check the printed `show` text and log lines,
 * count scene objects by name, and read component fields directly. Most tests share the `Island`
 * flags, so they start on Level01 with seed 1 and without a server.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The offline desktop jobs, each through the start's scenes, prefabs and commands.
/// </summary>
public class DesktopJobs
{
	/// <summary>
	/// Seed 1 makes the generated map the same on every run, so counts and positions can be
	/// asserted exactly.
	/// </summary>
	private const string Island = "--seed 1 --scene Level01 --offline";

	[Fact]
	public void PlayOfflineBuildsTheMapAndSpawnsThePlayerWithItsHud()
	{
		// This run reaches LevelMain through the menu button rather than the `--scene` flag, so it
		// checks the full start path.
		string shown = Play.Start("--seed 1", "click BtnPlayOffline", "wait 2", "show");
		Assert.Contains("scene: LevelMain", shown);
		Assert.Contains("player Player: mine=true pos=(0.00, 0.00) health=10 weapon=Revolver ammo=12 power=1", shown);
		Assert.Contains("text HudScoreText0: 000000", shown);
		Assert.Contains("text HudHealthText0: 10", shown);
		Assert.Contains("text HudPowerUpLevelText0: 1", shown);
		Assert.Contains("text PlayerNameFollow: Player", shown);
		Assert.Contains("text PlayerHealthFollow: 10", shown);
		Assert.Equal(1, Play.Count("PointLightFollow"));
		Assert.True(Play.Count("TileGround") >= 150);
		Assert.True(Play.Count("TileTop") > 0 && Play.Count("TileBottom") > 0 && Play.Count("Obstacle") > 0);
		Assert.True(Play.Count("Enemy") > 0);
		// Every enemy in the scene is expected to have gone through the enemy manager's creation
		// count.
		Assert.Equal(Play.Count("Enemy"), EnemyManager.Instance.totalCreatedEnemies);
	}

	[Fact]
	public void AxisMovesThePlayerAtItsSpeedAndFacingFollowsTheMouse()
	{
		// The mouse is put on the left edge before the player moves, so the player should face
		// left after the 50 frames.
		Play.Start(Island, "wait 2", "mouse 0 360", "axis 1 -1", "wait 50", "axis 0 0", "wait 1");
		// Fifty frames of diagonal axis input are expected to move exactly 4 units on each axis,
		// so a change to player speed or per-frame movement breaks these two checks.
		Assert.Equal(4f, Play.Player.transform.position.x, 2);
		Assert.Equal(-4f, Play.Player.transform.position.y, 2);
		Assert.Equal(180f, Play.Player.transform.eulerAngles.y, 1);
		// Moving the mouse to the right side flips the facing back to 0 degrees.
		Play.Do("mouse 1280 700", "wait 1");
		Assert.Equal(0f, Play.Player.transform.eulerAngles.y, 1);
	}

	[Fact]
	public void TheMouseMovesTheCrosshairAndTurnsTheWeapon()
	{
		string shown = Play.Start(Island, "wait 2", "mouse 1280 720", "wait 1", "show");
		// The expected 8.89 equals 5 × 1280/720, so the top-right screen corner maps to a world
		// point 5 units up, scaled by the screen's width-to-height ratio.
		Assert.Contains("crosshair: (8.89, 5.00)", shown);
		// The weapon's z angle points at the crosshair: atan2(5, 8.89) is about 29.4 degrees.
		Assert.Equal(Mathf.Atan2(5f, 8.888889f) * Mathf.Rad2Deg, Play.Weapon.transform.eulerAngles.z, 1);
		Assert.Equal(0f, Play.Weapon.weaponSpriteGO.transform.localRotation.x, 3);
		Play.Do("mouse 0 360", "wait 1");
		Assert.Equal(180f, Play.Weapon.transform.eulerAngles.z, 1);
		// When aiming left, the sprite is turned 180 degrees about x, and the quaternion x of that
		// rotation is ±1, so the sprite is flipped rather than drawn upside down.
		Assert.Equal(1f, Mathf.Abs(Play.Weapon.weaponSpriteGO.transform.localRotation.x), 3);
		Play.Do("mouse 1280 0", "wait 1", "mouse 0 0", "wait 1");
		// After the mouse moves to the bottom-left corner (screen y 0 is the bottom), the weapon
		// is expected to sort 10 above the player.
		Assert.Equal(Play.Player.sortingOrderPlayer + 10, Play.Weapon.weaponSprite.sortingOrder);
	}

	[Theory]
	[InlineData(PlayerWeapon.WeaponType.Revolver, "BulletRevolver", 2)]
	[InlineData(PlayerWeapon.WeaponType.MachineGun, "BulletMachineGun", 3)]
	[InlineData(PlayerWeapon.WeaponType.Bazooka, null, 2)]
	[InlineData(PlayerWeapon.WeaponType.BouncingBall, "BulletRevolver", 2)]
	public void FireShootsEachWeaponUntilItsAmmoIsSpent(PlayerWeapon.WeaponType type, string sound, int shotsIn25Frames)
	{
		// The mouse on the right edge at mid-height aims the weapon straight along +x.
		Play.Start(Island, "wait 2", "mouse 1280 360", "wait 1");
		Play.Weapon.PickupWeapon(type, 3, Vector2.zero, false);
		// For example, Revolver gives "BulletRevolverLevel01".
		string bullet = "Bullet" + type + "Level01";
		string fired = Play.Do("fire 1", "wait 1");
		Assert.Equal(1, Play.Count(bullet));
		Assert.Equal(2, Play.Weapon.currentAmmo);
		Assert.True(Play.Weapon.muzzleFlash.enabled);
		Vector2 shake = Camera.main.transform.position - Play.Player.transform.position;
		// Only the Revolver leaves the camera centred on the player; every other weapon is
		// expected to shake it on the first shot.
		Assert.Equal(type != PlayerWeapon.WeaponType.Revolver, shake.magnitude > 0f);
		fired += Play.Do("wait 24");
		// The third InlineData value is the number of shots each weapon fires in its first 25
		// frames, so it encodes that weapon's fire rate.
		Assert.Equal(shotsIn25Frames, Play.Count(bullet));
		fired += Play.Do("wait 45");
		Assert.Equal(3, Play.Count(bullet));
		Assert.Equal(0, Play.Weapon.currentAmmo);
		// When the sound is null (the Bazooka case), both sides are 0 and the audio check is
		// skipped. Otherwise each of the 3 shots must log its sound once.
		Assert.Equal(sound == null ? 0 : 3, sound == null ? 0 : Regex.Matches(fired, "audio: " + sound + "\n").Count);
		// Firing right is expected to push the player back 0.6 units along x.
		Assert.Equal(-0.6f, Play.Player.transform.position.x, 2);
		Play.Do("wait 60");
		// After 60 more frames, every bullet is expected to be gone.
		Assert.Equal(0, Play.Count(bullet));
	}

	[Fact]
	public void SpaceDropsTheWeaponAsAPickupWithItsAmmo()
	{
		Play.Start(Island, "wait 2");
		Play.Weapon.CurrentAmmo = 7;
		string shown = Play.Do("key Space", "wait 1", "show");
		PickupWeapon pickup = Object.FindObjectOfType<PickupWeapon>();
		Assert.Equal("PickupWeaponRevolver(Clone)", pickup.name);
		Assert.Equal(PlayerWeapon.WeaponType.Revolver, pickup.weaponType);
		Assert.Equal(7, pickup.currentAmmoAmount);
		Assert.Contains("weapon=Disarmed ammo=0", shown);
		// With the weapon dropped, the ammo text is expected to be empty rather than 0.
		Assert.Equal("text HudAmmoText0: ", Play.Line(shown, "text HudAmmoText0"));
		Assert.Contains("image HudWeaponPadImage0: Disarmed", shown);
	}

	[Fact]
	public void KeyETakesAPickupOnlyAfterItHasStoodOneSecond()
	{
		Play.Start(Island, "wait 2");
		PickupWeapon pickup = Play.Spawn("PickupWeaponMachineGun", 0f, 0f).GetComponent<PickupWeapon>();
		// Ten frames after the pickup spawns, E must not yet take it.
		Play.Do("wait 10", "key E", "wait 1");
		Assert.Equal(PlayerWeapon.WeaponType.Revolver, Play.Weapon.weaponType);
		Assert.False(pickup.keyCodeE.enabled);
		// 10 + 1 + 50 frames have now passed, and the test treats this as past the one-second
		// wait, after which the E prompt shows.
		Play.Do("wait 50");
		Assert.True(pickup.keyCodeE.enabled);
		string taken = Play.Do("key E", "wait 1", "show");
		Assert.Contains("weapon=MachineGun ammo=40", taken);
		Assert.Contains("audio: PickupMachineGun", taken);
		Assert.Contains("text HudAmmoText0: 40", taken);
		Assert.Contains("image HudWeaponPadImage0: MachineGun", taken);
		// Unity's overloaded `==` makes a destroyed object compare equal to null, so this checks
		// that the pickup was removed.
		Assert.True(pickup == null);
	}

	[Fact]
	public void RevolverShotsFlashAnObstacleAndExplodeItWhenItsHpIsSpent()
	{
		// The mouse just above mid-height aims at the obstacle placed 0.2 units above the player's
		// line.
		Play.Start(Island, "wait 2", "mouse 1280 380");
		GameObject obstacle = Play.Spawn("Obstacle", 3f, 0.2f);
		string log = Play.Do("fire 1", "wait 12");
		// One revolver bullet is expected to cost the obstacle one HP, leaving 2. The bullet is
		// consumed and one impact effect is left.
		Assert.Equal(2, obstacle.GetComponent<EnemyHealth>().currentHP);
		Assert.Equal(0, Play.Count("BulletRevolverLevel01"));
		Assert.Equal(1, Play.Count("ShootImpact"));
		// Holding fire for 48 more frames spends the remaining HP. Then fire is released.
		log += Play.Do("wait 48", "fire 0", "wait 1");
		Assert.True(obstacle == null);
		Assert.Contains("audio: Explosion", log);
		Assert.Equal(1, Play.Count("Explosion"));
		Assert.Equal(1, Play.Count("ExplosionPointLight"));
		Assert.Equal(1, Play.Count("ExplosionParticleSystem"));
	}

	[Fact]
	public void Level01BuildsItsIslandOnJoiningAndOpensTheStorePage()
	{
		string shown = Play.Start(Island, "wait 1", "click BtnGreenlight");
		Assert.Contains("log: generating map", shown);
		Assert.True(Play.Count("TileGround") >= 30);
		// Every ground tile is expected to be a child of MapIsland.
		Assert.Equal(Play.Count("TileGround"), GameObject.Find("MapIsland").transform.childCount);
		Assert.Matches("url: https://\\S+", shown);
	}

	[Fact]
	public void DealDamageUpdatesTheHudFlashesSoundsAndRespawnsWithFullHealth()
	{
		Play.Start(Island, "wait 2");
		// `Capture` collects the output of the direct call so the hit sound can be checked
		// together with the `show` that follows.
		string hit = Play.Capture(() => Play.Player.DealDamage(4)) + Play.Do("wait 2", "show");
		Assert.Contains("audio: PlayerHitted", hit);
		Assert.Contains("health=6", hit);
		Assert.Contains("text HudHealthText0: 6", hit);
		Assert.Contains("text PlayerHealthFollow: 6", hit);
		// Two frames after the hit, the sprite is hidden as part of the flash. By frame 22 it is
		// shown again.
		Assert.False(Play.Player.sprite.enabled);
		Play.Do("wait 20");
		Assert.True(Play.Player.sprite.enabled);
		// `DealDamageFake` plays the hit sound but leaves health at 6.
		string fake = Play.Capture(() => Play.Player.DealDamageFake());
		Assert.Contains("audio: PlayerHitted", fake);
		Assert.Equal(6, Play.Player.health);
		// Damage equal to the remaining health is expected to respawn the player at full health
		// instead of leaving 0.
		string respawn = Play.Capture(() => Play.Player.DealDamage(6)) + Play.Do("wait 1", "show");
		Assert.Contains("health=10", respawn);
		Assert.Contains("text PlayerHealthFollow: 10", respawn);
		Assert.Contains("text HudHealthText0: 10", respawn);
		Vector3 at = Play.Player.transform.position;
		// The respawn point is expected to be a whole-number cell between 0 and 4 on both axes.
		Assert.True(at.x >= 0 && at.x <= 4 && at.y >= 0 && at.y <= 4 && at.x == (int)at.x && at.y == (int)at.y);
	}

	[Fact]
	public void ScoreIsPaddedToSixDigitsRaisesThePowerUpLevelAndClampsAtZero()
	{
		Play.Start(Island, "wait 2");
		Score score = Play.Player.GetComponent<Score>();
		// A score of 10 is shown as 000010 and raises the power-up level from 1 to 2. The total of
		// 30 after the next step raises it to 3.
		score.IncreaseScore(10);
		Assert.Equal("text HudScoreText0: 000010", Play.Line(Play.Do("show"), "text HudScoreText0"));
		Assert.Equal("text HudPowerUpLevelText0: 2", Play.Line(Play.Do("show"), "text HudPowerUpLevelText0"));
		score.IncreaseScore(20);
		Assert.Equal(3, Play.Weapon.powerUpLevel);
		// 30 + 12315 = 12345, which is padded to 012345.
		score.IncreaseScore(12315);
		Assert.Equal("text HudScoreText0: 012345", Play.Line(Play.Do("show"), "text HudScoreText0"));
		// Subtracting more than the score clamps it at 0 rather than going negative.
		score.DecreaseScore(20000);
		Assert.Equal(0, score.CurrentScore);
		Assert.Equal("text HudScoreText0: 000000", Play.Line(Play.Do("show"), "text HudScoreText0"));
	}

	[Fact]
	public void FollowersVisibilityPoolsAndSortingWorkOnTheLevelsObjects()
	{
		Play.Start(Island, "wait 2", "axis 1 0", "wait 25", "axis 0 0", "wait 1");
		Vector3 player = Play.Player.transform.position;
		Assert.Equal(player, Play.All("PointLightFollow")[0].transform.position);
		// The name label follows 1.1 units above the player.
		Assert.Equal(player + new Vector3(0f, 1.1f, 0f), Play.All("PlayerNameFollow")[0].transform.position);

		GameObject near = Play.Spawn("Obstacle", player.x, player.y - 1f);
		GameObject far = Play.Spawn("Obstacle", player.x + 50f, player.y);
		Play.Do("wait 2");
		Assert.True(near.GetComponent<SpriteRenderer>().IsVisibleFrom(Camera.main));
		Assert.False(far.GetComponent<SpriteRenderer>().IsVisibleFrom(Camera.main));
		// Sorting order is expected to be the negated screen y of the sprite's lowest point, so
		// objects lower on screen draw in front.
		int expected = -(int)Camera.main.WorldToScreenPoint(near.GetComponent<SpriteRenderer>().bounds.min).y;
		Assert.Equal(expected, near.GetComponent<SpriteRenderer>().sortingOrder);

		GameObject first = PoolExplosion.Instance.getPooledObject();
		// An inactive pooled object is handed out again until it is activated.
		Assert.Same(first, PoolExplosion.Instance.getPooledObject());
		first.SetActive(true);
		Assert.NotSame(first, PoolExplosion.Instance.getPooledObject());
		for (int i = 0; i < 20; i++)
		{
			PoolShootImpact.Instance.getPooledObject().SetActive(true);
		}
		// After 20 activations, the test expects the pool to return an object that is already
		// active.
		Assert.True(PoolShootImpact.Instance.getPooledObject().activeSelf);
	}
}
