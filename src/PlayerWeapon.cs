/*
 * Runs a player's gun: aiming, firing, ammo, and swapping or dropping weapons. The owning client
 * makes the changes and other copies follow through RPCs. PlayerController calls Attack with an
 * aim angle. If the cooldown is over and ammo remains, every client spawns a bullet through
 * InstantiateBullet, the owner is knocked back and one round is spent. PickupWeapon and
 * ReleaseWeapon set the type, then ChangeWeaponType swaps sprites, offsets and fire rate, as a
 * buffered RPC when online, so players who join later match. The HUD pad and ammo text are
 * refreshed whenever the ammo or weapon changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerWeapon : Photon.MonoBehaviour
{
	/// <summary>
	/// The numeric values match the ints passed to ChangeWeaponType and HandleCurrentWeaponPad, and
	/// index weaponSprites and muzzleFlashs.
	/// </summary>
	public enum WeaponType
	{
		Disarmed = 0,
		Revolver = 1,
		MachineGun = 2,
		Bazooka = 3,
		BouncingBall = 4
	}
	
	public string weaponName;
	public WeaponType weaponType = WeaponType.Revolver;
	/// <summary>
	/// Attack fires only at level 1; with any other value it does nothing.
	/// </summary>
	public int powerUpLevel = 1;
	public int currentAmmo;
	public Transform weaponHead;
	public SpriteRenderer weaponSprite;
	public SpriteRenderer muzzleFlash;
	/// <summary>
	/// Seconds left before the muzzle flash hides. Each bullet resets it to 0.05.
	/// </summary>
	private float elapsedTimeMuzzleFlash = 0.05f;
	public Sprite[] weaponSprites;
	public Sprite[] muzzleFlashs;
	public GameObject weaponSpriteGO;
	public PlayerController playerController;
	/// <summary>
	/// Seconds until the next shot is allowed. Counted down only on the owner.
	/// </summary>
	private float shootCooldown;
	public float shootingRate = 0.4f;
	public bool isAtaccking = false;
	
	//Only for 1 player mode
	public int CurrentAmmo
	{
		get
		{
			return currentAmmo;
		}
		// Every write through the property refreshes the HUD ammo text; writing currentAmmo
		// directly does not.
		set
		{
			currentAmmo = value;
			HandleCurrentAmmoText();
		}
	}
	
	private void Update()
	{		
		// Runs on every copy, so remote players' flashes also go out.
		elapsedTimeMuzzleFlash -= Time.deltaTime;
		
		if (elapsedTimeMuzzleFlash <= 0)
		{
			muzzleFlash.enabled = false;
		}
		
		//Weapon sorting orders
		if (transform.eulerAngles.z >= 0)
		{
			// Aiming with z from 0 to 180 (the upper half) draws the gun 10 orders behind the
			// player; other angles draw it 10 in front. Both are relative to the value
			// PlayerController sets in LateUpdate.
			if (transform.eulerAngles.z <= 180)
			{
				weaponSprite.sortingOrder = playerController.sortingOrderPlayer - 10;
			}
			else
			{
				weaponSprite.sortingOrder = playerController.sortingOrderPlayer + 10;
			}
		}
		else
		{
			weaponSprite.sortingOrder = playerController.sortingOrderPlayer + 10;
		}
		
		//If photonView is not mine, the script has to return here
		if (!photonView.isMine)
		{
			return;
		}
		
		//Rotate the weapon in the right angle
		transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, playerController.angleToShoot));
		
		// The cooldown only ticks here, so CanAttack turns true again once shootingRate seconds
		// pass. For example, the machine gun's 0.2 allows about five shots a second while the
		// button is held.
		if (shootCooldown > 0)
		{
			shootCooldown -= Time.deltaTime;
		}
		
		//Inverted weapon if the angle is between 90 and 270
		if (transform.localEulerAngles.z > 90 && transform.localEulerAngles.z < 270)
		{
			// Between 90 and 270 the gun points left, so the sprite is turned 180 degrees about x
			// to mirror it vertically instead of showing it upside down.
			weaponSpriteGO.transform.localRotation = Quaternion.Euler(new Vector3(180f, 0f, 0f));
		}
		else
		{
			weaponSpriteGO.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
		}
	}
	
	/// <summary>
	/// True once the cooldown has reached zero or below.
	/// </summary>
	public bool CanAttack
	{
		get
		{
			return shootCooldown <= 0f;
		}
	}

	/// <summary>
	/// Disarmed has no case, so it never fires. Each case sets the cooldown, then spawns the
	/// bullet, knocks back the shooter and spends a round, in that order.
	/// </summary>
	public void Attack(float angleToShoot)
	{
		//Check bool CanAttack
		if (CanAttack && currentAmmo > 0)
		{
			//Attack
			switch(weaponType)
			{
				case WeaponType.Revolver:
				
					if (powerUpLevel == 1)
					{
						shootCooldown = shootingRate;
						
						//Instantiate the bullet
						if (PhotonNetwork.offlineMode)
						{
							InstantiateBullet("BulletRevolverLevel01", angleToShoot);
							playerController.KnockBack(angleToShoot, 500);
						}
						else
						{
							// Online, the bullet goes to all clients unbuffered, since bullets are
							// short-lived. Knockback is applied only here, on the shooter.
							photonView.RPC("InstantiateBullet", PhotonTargets.All, "BulletRevolverLevel01", angleToShoot);
							playerController.KnockBack(angleToShoot, 500);
						}
						
						DecreaseCurrentAmmo(1);
					}

					break;
					
				case WeaponType.MachineGun:
				
					if (powerUpLevel == 1)
					{
						shootCooldown = shootingRate;
						
						//Instantiate the bullet
						if (PhotonNetwork.offlineMode)
						{
							InstantiateBullet("BulletMachineGunLevel01", angleToShoot);
							playerController.KnockBack(angleToShoot, 500);
						}
						else
						{
							photonView.RPC("InstantiateBullet", PhotonTargets.All, "BulletMachineGunLevel01", angleToShoot);
							playerController.KnockBack(angleToShoot, 500);
						}
						
						// The machine gun, bazooka and bouncing ball all shake the camera with the
						// machine gun amount; the revolver does not shake it.
						CameraFollow.Instance.ShakeCameraBullet(0.1f, CameraFollow.Instance.shakeAmountBulletMachineGun);	//Only for bullets shot
						DecreaseCurrentAmmo(1);
					}

					break;
					
				case WeaponType.Bazooka:
				
					if (powerUpLevel == 1)
					{
						shootCooldown = shootingRate;
						
						//Instantiate the bullet
						if (PhotonNetwork.offlineMode)
						{
							InstantiateBullet("BulletBazookaLevel01", angleToShoot);
							playerController.KnockBack(angleToShoot, 500);
						}
						else
						{
							photonView.RPC("InstantiateBullet", PhotonTargets.All, "BulletBazookaLevel01", angleToShoot);
							playerController.KnockBack(angleToShoot, 500);
						}
						
						CameraFollow.Instance.ShakeCameraBullet(0.1f, CameraFollow.Instance.shakeAmountBulletMachineGun);
						DecreaseCurrentAmmo(1);
					}

					break;
					
				case WeaponType.BouncingBall:
				
					if (powerUpLevel == 1)
					{
						shootCooldown = shootingRate;
						
						//Instantiate the bullet
						if (PhotonNetwork.offlineMode)
						{
							InstantiateBullet("BulletBouncingBallLevel01", angleToShoot);
							playerController.KnockBack(angleToShoot, 500);
						}
						else
						{
							photonView.RPC("InstantiateBullet", PhotonTargets.All, "BulletBouncingBallLevel01", angleToShoot);
							playerController.KnockBack(angleToShoot, 500);
						}

						CameraFollow.Instance.ShakeCameraBullet(0.1f, CameraFollow.Instance.shakeAmountBulletMachineGun);
						DecreaseCurrentAmmo(1);
					}

					break;
			}
		}
	}
	
	#region Networked Attacks
	
	/// <summary>
	/// Runs on every client for each shot. Unknown names are dropped before Resources.Load, so only
	/// the four bullet prefabs can be spawned from a message.
	/// </summary>
	[PunRPC]
	public void InstantiateBullet(string bulletName, float angleToShoot)
	{
		if (!IsBulletName(bulletName))
		{
			return;
		}
		
		muzzleFlash.enabled = true;
		elapsedTimeMuzzleFlash = 0.05f;
		
		// Spawned at the weapon head and rotated to the aim angle; Bullet.SetVelocity gets the
		// same angle.
		GameObject bullet = (GameObject)Instantiate(Resources.Load (bulletName), weaponHead.transform.position, Quaternion.Euler(new Vector3(0f, 0f, angleToShoot))); // Create the bullet from its prefab
		Bullet bulletScript = bullet.GetComponent<Bullet>();
		
		bulletScript.SetVelocity(angleToShoot);

		//Bullet Audio
		switch(bulletName)
		{
			// The bazooka has no sound here, and the bouncing ball reuses the revolver sound.
			case "BulletRevolverLevel01":
				AudioManager.Instance.BulletRevolver();
			break;
			case "BulletMachineGunLevel01":
				AudioManager.Instance.BulletMachineGun();
			break;
			case "BulletBouncingBallLevel01":
				AudioManager.Instance.BulletRevolver();
			break;
		}

		Destroy(bullet, 1.5f); // Destroy the bullet after 1.5 seconds
	}
	
	private static bool IsBulletName(string bulletName)
	{
		switch(bulletName)
		{
			case "BulletRevolverLevel01":
			case "BulletMachineGunLevel01":
			case "BulletBazookaLevel01":
			case "BulletBouncingBallLevel01":
				return true;
			default:
				return false;
		}
	}
	
	#endregion	
	
	#region PickupWeapons
	
	/// <summary>
	/// Sets the type and ammo first (ammo through the property, which updates the HUD), then the
	/// visuals. Offline this happens directly; online only the owner sends the buffered RPC.
	/// Non-owner copies only keep the fields.
	/// </summary>
	public void PickupWeapon(WeaponType weaponType, int ammoAmount, Vector2 position, bool showPopupMessage)
	{
		this.weaponType = weaponType;
		CurrentAmmo = ammoAmount;
		
		switch(weaponType)
		{
			case WeaponType.Disarmed:
				// Disarmed clears ammo to 0 inside ChangeWeaponType, overriding ammoAmount.
				if (PhotonNetwork.offlineMode)
				{
					ChangeWeaponType(0);
					HandleCurrentWeaponPad(0);
				}
				else
				{
					if (photonView.isMine)
					{
						photonView.RPC("ChangeWeaponType", PhotonTargets.AllBufferedViaServer, 0);
						HandleCurrentWeaponPad(0);
					}
				}
				break;
			
			case WeaponType.Revolver:
				if (PhotonNetwork.offlineMode)
				{
					ChangeWeaponType(1);
					HandleCurrentWeaponPad(1);
				}
				else
				{
					if (photonView.isMine)
					{
						photonView.RPC("ChangeWeaponType", PhotonTargets.AllBufferedViaServer, 1);
						HandleCurrentWeaponPad(1);
					}
				}
				break;
			
			case WeaponType.MachineGun:
				if (PhotonNetwork.offlineMode)
				{
					ChangeWeaponType(2);
					HandleCurrentWeaponPad(2);
				}
				else
				{
					if (photonView.isMine)
					{
						photonView.RPC("ChangeWeaponType", PhotonTargets.AllBufferedViaServer, 2);
						HandleCurrentWeaponPad(2);
					}
				}
				break;
				
			case WeaponType.Bazooka:
				if (PhotonNetwork.offlineMode)
				{
					ChangeWeaponType(3);
					HandleCurrentWeaponPad(3);
				}
				else
				{
					if (photonView.isMine)
					{
						photonView.RPC("ChangeWeaponType", PhotonTargets.AllBufferedViaServer, 3);
						HandleCurrentWeaponPad(3);
					}
				}
				break;
			
			case WeaponType.BouncingBall:
				if (PhotonNetwork.offlineMode)
				{
					ChangeWeaponType(4);
					HandleCurrentWeaponPad(4);
				}
				else
				{
					if (photonView.isMine)
					{
						photonView.RPC("ChangeWeaponType", PhotonTargets.AllBufferedViaServer, 4);
						HandleCurrentWeaponPad(4);
					}
				}
				break;
		}

		// The sound only plays when asked for. Disarmed plays none, and the bouncing ball reuses
		// the bazooka pickup sound.
		if (showPopupMessage)
		{
			switch(weaponType)
			{
				case WeaponType.Revolver:			
						AudioManager.Instance.PickupRevolver();
				break;
				
				case WeaponType.MachineGun:			
						AudioManager.Instance.PickupMachineGun();				
				break;
				
				case WeaponType.Bazooka:			
						AudioManager.Instance.PickupBazooka();			
				break;
				
				case WeaponType.BouncingBall:
						AudioManager.Instance.PickupBazooka();
				break;
			}
		}
	}
	
	/// <summary>
	/// The release must run before ChangeWeaponType(0), because ReleaseWeaponRpc reads the current
	/// type and ammo that the disarm then clears. Online, only the owner acts, and both RPCs are
	/// buffered.
	/// </summary>
	public void ReleaseWeapon(Vector3 positionToRelease, float angle)
	{
		if (PhotonNetwork.offlineMode)
		{			
			ReleaseWeaponRpc();	//Release weapon before the disarmed
			ChangeWeaponType(0);
			HandleCurrentWeaponPad(0);
		}
		else
		{
			if (photonView.isMine)
				{
				photonView.RPC("ReleaseWeaponRpc", PhotonTargets.AllBufferedViaServer);	//Release weapon before the disarmed
				photonView.RPC("ChangeWeaponType", PhotonTargets.AllBufferedViaServer, 0);
				HandleCurrentWeaponPad(0);
				}
		}
	}
	
	[PunRPC]
	public void ReleaseWeaponRpc()
	{
		// Stays null when disarmed, so no pickup is configured.
		GameObject pickupWeapon = null;
		
		switch(weaponType)
		{
			case WeaponType.Disarmed:
				//nothing to do
			break;
			
			case WeaponType.Revolver:
				pickupWeapon = PhotonNetwork.InstantiateSceneObject("PickupWeaponRevolver", transform.position, Quaternion.identity, 0, null);
			break;
			
			case WeaponType.MachineGun:
				pickupWeapon = PhotonNetwork.InstantiateSceneObject("PickupWeaponMachineGun", transform.position, Quaternion.identity, 0, null);
			break;
			
			case WeaponType.Bazooka:
				pickupWeapon = PhotonNetwork.InstantiateSceneObject("PickupWeaponBazooka", transform.position, Quaternion.identity, 0, null);
			break;
			
			case WeaponType.BouncingBall:
				pickupWeapon = PhotonNetwork.InstantiateSceneObject("PickupWeaponBouncingBall", transform.position, Quaternion.identity, 0, null);
			break;
		}
		
		if (pickupWeapon != null)
		{
			PickupWeapon pickupWeaponScript = pickupWeapon.GetComponent<PickupWeapon>();
			if (pickupWeaponScript != null)
			{
				//Setting weapon type based in the current disarmed mode
				pickupWeaponScript.currentAmmoAmount = currentAmmo;
				pickupWeaponScript.weaponType = weaponType;
				pickupWeaponScript.KnockBackReversi(pickupWeapon, 0, 0);
			}
		}
	}
	
	#endregion
	
	#region Networked Weapons
	
	[PunRPC]
	public void ChangeWeaponType(int weaponType)
	{
		// Ints outside 0 to 4 change nothing. Each case sets the local offsets of the gun and
		// sprite, picks sprites by index and sets the fire rate; for example, 2 gives the machine
		// gun a 0.2 second rate.
		switch(weaponType)
		{
			case 0:
				this.weaponType = WeaponType.Disarmed;
				// Set through the property, so the HUD ammo text goes blank for the disarmed
				// state.
				CurrentAmmo = 0;
				transform.localPosition = new Vector2(0, 0);
				weaponSprite.transform.localPosition = new Vector2(0, 0);
				weaponSprite.sprite = weaponSprites[0];
				muzzleFlash.sprite = muzzleFlashs[0];
				this.shootingRate = 0.4f;
				break;
			
			case 1:
				this.weaponType = WeaponType.Revolver;
				transform.localPosition = new Vector2(0, 0.2f);
				weaponSprite.transform.localPosition = new Vector2(-0.1f, 0);
				weaponSprite.sprite = weaponSprites[1];
				muzzleFlash.transform.localPosition = new Vector2(1f, 0f);
				muzzleFlash.sprite = muzzleFlashs[1];
				this.shootingRate = 0.4f;
				break;
			
			case 2:
				this.weaponType = WeaponType.MachineGun;
				transform.localPosition = new Vector2(0, -0.3f);
				weaponSprite.transform.localPosition = new Vector2(-0.3f, 0);
				weaponSprite.sprite = weaponSprites[2];
				muzzleFlash.transform.localPosition = new Vector2(1.2f, 0f);
				muzzleFlash.sprite = muzzleFlashs[2];
				this.shootingRate = 0.2f;
				break;
				
			case 3:
				this.weaponType = WeaponType.Bazooka;
				transform.localPosition = new Vector2(0, 0);
				weaponSprite.transform.localPosition = new Vector2(-0.3f, 0);
				weaponSprite.sprite = weaponSprites[3];
				muzzleFlash.transform.localPosition = new Vector2(1.2f, 0f);
				muzzleFlash.sprite = muzzleFlashs[3];
				this.shootingRate = 0.4f;
				break;
				
			case 4:
				this.weaponType = WeaponType.BouncingBall;
				transform.localPosition = new Vector2(0, 0.2f);
				weaponSprite.transform.localPosition = new Vector2(-0.5f, 0);
				weaponSprite.sprite = weaponSprites[4];
				muzzleFlash.transform.localPosition = new Vector2(1.2f, 0f);
				muzzleFlash.sprite = muzzleFlashs[4];
				this.shootingRate = 0.3f;
				break;
		}
	}
	
	#endregion
	#region Single player mode
	
	/// <summary>
	/// Shows weaponSprites at this index on the HUD pad, if the pad exists. The array needs one
	/// entry per weapon type.
	/// </summary>
	public void HandleCurrentWeaponPad(int weaponType)
	{
		if (GameObject.Find("HudWeaponPadImage0") != null)
		{
			Image hudImage = GameObject.Find("HudWeaponPadImage0").GetComponent<Image>();
			if (hudImage != null)
			{
				hudImage.sprite = weaponSprites[weaponType];
			}
		}
	}
	
	public void HandleCurrentAmmoText()
	{
		if (GameObject.Find("HudAmmoText0") != null)
			{
				Text hudAmmoText = GameObject.Find("HudAmmoText0").GetComponent<Text>();
				if (hudAmmoText != null)
				{
					// The text is blank only for a disarmed weapon with no ammo; a revolver with 0
					// rounds still shows 0.
					if (CurrentAmmo == 0 && weaponType == WeaponType.Disarmed)
					{
						hudAmmoText.text = string.Empty;
					}
					else
					{
						hudAmmoText.text = currentAmmo.ToString();
					}
				}
		}
	}
	
	/// <summary>
	/// Clamps at zero: 1 round minus 3 gives 0, not -2. Both writes go through the property and
	/// update the HUD.
	/// </summary>
	public void DecreaseCurrentAmmo(int ammoAmmount)
	{
		if (CurrentAmmo - ammoAmmount < 0)
		{
			CurrentAmmo = 0;
		}
		else
		{
			CurrentAmmo -= ammoAmmount;
		}
	}
	#endregion
}
