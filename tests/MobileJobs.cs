/*
 * Runs the game's mobile controls through the Play harness. Each test starts a seeded mobile
 * session through PlayMobile and drives the move stick, the attack stick and the tap zones with
 * text commands. It then checks scene object counts, the player's and weapon's angles and the
 * weapon's state. FacingFront reads the player controller's non-public facingFront field by
 * reflection.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The mobile jobs: --mobile, Play Offline, then the touch sticks and zone.
/// </summary>
public class MobileJobs
{
	private static void PlayMobile(params string[] commands)
	{
		Play.Start("--seed 1 --mobile", "click BtnPlayOffline", "wait 3");
		Play.Do(commands);
	}

	private static bool FacingFront()
	{
		// GetField returns null if the field is renamed, and GetValue then throws
		// NullReferenceException.
		return (bool)typeof(PlayerController).GetField("facingFront", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Play.Player);
	}

	[Fact]
	public void TheJoystickReplacesTheCrosshair()
	{
		PlayMobile();
		Assert.Equal(1, Play.Count("Joystick"));
		Assert.Equal(0, Play.Count("Crosshair"));
	}

	[Fact]
	public void TheMoveStickMovesAtOnePointTwoTimesSpeedAndSetsFacing()
	{
		// Stick 0 is held at (1, 0) for 50 waits and must carry the player to x 4.8. It is zeroed
		// before the last wait, so the checks read a player at rest.
		PlayMobile("stick 0 1 0", "wait 50", "stick 0 0 0", "wait 1");
		Assert.Equal(4.8f, Play.Player.transform.position.x, 2);
		Assert.Equal(0f, Play.Player.transform.eulerAngles.y, 1);
		Assert.False(FacingFront());
		// The input (-0.6, -0.8) has length 1 and points left and down, and it must turn the yaw
		// to 180 and set facingFront.
		Play.Do("stick 0 -0.6 -0.8", "wait 1");
		Assert.Equal(180f, Play.Player.transform.eulerAngles.y, 1);
		Assert.True(FacingFront());
	}

	[Fact]
	public void TheAttackStickAimsAndFiresWithCooldownAndAmmo()
	{
		PlayMobile("stick 1 0 1", "wait 1");
		Assert.Equal(90f, Play.Weapon.transform.eulerAngles.z, 1);
		Assert.Equal(1, Play.Count("BulletRevolverLevel01"));
		Play.Do("wait 24", "stick 1 0 0", "wait 1");
		Assert.Equal(10, Play.Weapon.currentAmmo);
	}

	[Fact]
	public void ATapOnZoneZeroDropsTheWeapon()
	{
		PlayMobile("tap 0", "wait 1");
		Assert.Equal(PlayerWeapon.WeaponType.Disarmed, Play.Weapon.weaponType);
		Assert.Equal(1, Play.Count("PickupWeaponRevolver"));
	}

	[Fact]
	public void StandingInAPickupTakesItAfterOneSecondAndTheNextWaitsItsOwn()
	{
		PlayMobile();
		Play.Spawn("PickupWeaponMachineGun", 0f, 0f);
		// Thirty waits still leave the revolver, while 55 in all take the machine gun, so the
		// pickup delay lies between those counts. After the tap drops the weapon, the same 30 and
		// 25 waits are needed again before it is taken back.
		Play.Do("wait 30");
		Assert.Equal(PlayerWeapon.WeaponType.Revolver, Play.Weapon.weaponType);
		string taken = Play.Do("wait 25");
		Assert.Contains("audio: PickupMachineGun", taken);
		Assert.Equal(PlayerWeapon.WeaponType.MachineGun, Play.Weapon.weaponType);
		Play.Do("tap 0", "wait 30");
		Assert.Equal(PlayerWeapon.WeaponType.Disarmed, Play.Weapon.weaponType);
		Play.Do("wait 25");
		Assert.Equal(PlayerWeapon.WeaponType.MachineGun, Play.Weapon.weaponType);
	}
}
