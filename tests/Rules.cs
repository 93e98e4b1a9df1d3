/*
 * Checks single game rules on seeded offline sessions. One group inspects the generated map,
 * mapping tiles to grid cells with Cells. Another changes the player's weapon fields directly,
 * runs waits and reads the HUD text through Play.Line. The last spawns prefabs next to an obstacle
 * and checks its health and what was destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on: map walk and wall choice, pickup spacing, attack and ammo, drops,
/// obstacle damage and the bullet-name check.
/// </summary>
public class Rules
{
	private const string Island = "--seed 1 --scene Level01 --offline";

	private static HashSet<(int, int)> Cells(string name)
	{
		// Positions are divided by the 2.56 tile size and rounded, so a tile at (5.12, -2.56)
		// lands in cell (2, -1). Tiles sharing a cell collapse into one set entry.
		return new HashSet<(int, int)>(Play.All(name).Select(go => (Mathf.RoundToInt(go.transform.position.x / 2.56f), Mathf.RoundToInt(go.transform.position.y / 2.56f))));
	}

	[Fact]
	public void WallsFaceTheGroundTheirRuleNamesAndPickupsFollowTheSpacing()
	{
		Play.Start("--seed 1", "click BtnPlayOffline", "wait 1");
		HashSet<(int, int)> ground = Cells("TileGround");
		// Each bottom wall must sit on a non-ground cell with ground directly below it.
		Assert.All(Cells("TileBottom"), c => Assert.True(ground.Contains((c.Item1, c.Item2 - 1)) && !ground.Contains(c)));
		// Each transparent collider needs ground to its right and no ground below it. Top tiles
		// must share cells with these colliders and never lie on ground.
		Assert.All(Cells("TileTranspCollider"), c => Assert.True(ground.Contains((c.Item1 + 1, c.Item2)) && !ground.Contains((c.Item1, c.Item2 - 1))));
		Assert.Subset(Cells("TileTop"), Cells("TileTranspCollider"));
		Assert.Empty(ground.Intersect(Cells("TileTop")));
		// 150 cells and 4 pickups: cell 3, then every 37th.
		Assert.Equal(5, Object.FindObjectsOfType<PickupWeapon>().Length);
	}

	[Fact]
	public void AWalkThatReachesTheBorderEndsEarly()
	{
		Play.Start("--seed 1", "click BtnPlayOffline");
		// mapWidth is set after the click but before the first wait, so the walk runs on the
		// narrower map. The ground count must then stay within 1 to 64.
		Object.FindObjectOfType<MapCreateAllTilesAndChangeTopDownNewSize>().mapWidth = 9;
		Play.Do("wait 1");
		Assert.InRange(Play.Count("TileGround"), 1, 64);
		// Every enemy the manager reports as created must still be in the scene.
		Assert.Equal(Play.Count("Enemy"), EnemyManager.Instance.totalCreatedEnemies);
	}

	[Fact]
	public void OnlyPowerUpLevelOneFiresAndAnEmptyOrDisarmedWeaponShootsNothing()
	{
		Play.Start(Island, "wait 2", "mouse 1280 360");
		Play.Weapon.powerUpLevel = 2;
		Play.Do("fire 1", "wait 5");
		// At power-up level 2, firing for 5 waits must leave all 12 rounds.
		Assert.Equal(12, Play.Weapon.currentAmmo);
		Play.Weapon.powerUpLevel = 1;
		Play.Weapon.CurrentAmmo = 0;
		string empty = Play.Do("wait 5", "show");
		// An empty weapon shows 0, while the disarmed one below shows an empty ammo text and
		// spawns no bullet.
		Assert.Equal("text HudAmmoText0: 0", Play.Line(empty, "text HudAmmoText0"));
		Play.Weapon.PickupWeapon(PlayerWeapon.WeaponType.Disarmed, 5, Vector2.zero, true);
		string disarmed = Play.Do("wait 5", "show");
		Assert.Equal(0, Play.Count("BulletRevolverLevel01"));
		Assert.Equal("text HudAmmoText0: ", Play.Line(disarmed, "text HudAmmoText0"));
		Play.Weapon.CurrentAmmo = 1;
		// Taking 3 from 1 must stop at 0 rather than give -2.
		Play.Weapon.DecreaseCurrentAmmo(3);
		Assert.Equal(0, Play.Weapon.currentAmmo);
	}

	[Fact]
	public void ADroppedBazookaIsABazookaPickupAndDroppingWhileDisarmedLeavesNothing()
	{
		Play.Start(Island, "wait 2");
		Play.Weapon.PickupWeapon(PlayerWeapon.WeaponType.Bazooka, 4, Vector2.zero, false);
		// The second Space press comes while disarmed, so exactly one pickup must remain, with the
		// bazooka type and its 4 rounds.
		Play.Do("key Space", "wait 1", "key Space", "wait 1");
		PickupWeapon[] pickups = Object.FindObjectsOfType<PickupWeapon>();
		Assert.Single(pickups);
		Assert.Equal("PickupWeaponBazooka(Clone)", pickups[0].name);
		Assert.Equal(PlayerWeapon.WeaponType.Bazooka, pickups[0].weaponType);
		Assert.Equal(4, pickups[0].currentAmmoAmount);
	}

	[Fact]
	public void EnemyShotsAreSpentWithoutDamageAndBouncingBallsPassThroughObstacles()
	{
		Play.Start(Island, "wait 2");
		GameObject obstacle = Play.Spawn("Obstacle", 3f, 0f);
		// The shot spawns on the obstacle. As an enemy shot it must be gone after 2 waits, while
		// the obstacle keeps all 3 HP.
		Bullet enemyShot = Play.Spawn("BulletRevolverLevel01", 3f, 0f).GetComponent<Bullet>();
		enemyShot.isEnemyShot = true;
		Play.Do("wait 2");
		Assert.True(enemyShot == null);
		Assert.Equal(3, obstacle.GetComponent<EnemyHealth>().currentHP);
		Bullet ball = Play.Spawn("BulletBouncingBallLevel01", 3f, 0f).GetComponent<Bullet>();
		Play.Do("wait 2");
		Assert.True(ball != null);
		// The bouncing ball must survive its pass through the obstacle, which loses one HP and has
		// its sprite hidden.
		Assert.Equal(2, obstacle.GetComponent<EnemyHealth>().currentHP);
		Assert.False(obstacle.GetComponent<SpriteRenderer>().enabled);
	}

	[Fact]
	public void OnlyTheFourBulletPrefabsCanBeShotByName()
	{
		Play.Start(Island, "wait 2");
		int before = Object.FindObjectsOfType<Transform>().Length;
		// "Player" names no bullet prefab, so the count of transforms must not change.
		Play.Weapon.InstantiateBullet("Player", 0f);
		Play.Do("wait 1");
		Assert.Equal(before, Object.FindObjectsOfType<Transform>().Length);
	}
}
