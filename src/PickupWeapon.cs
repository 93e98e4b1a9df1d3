/*
 * A weapon lying in the scene that a player can pick up. Once a collider tagged Player has stayed
 * in its trigger for at least a second, it shows the E prompt. The local player then collects it
 * automatically on mobile or by pressing E: the weapon type and ammo go to the player's
 * PlayerWeapon, and the pickup is removed locally offline or through Photon online. The knock-back
 * methods push a given pickup with a physics force.
 */
using UnityEngine;
using UnityEngine.UI;

public class PickupWeapon : Photon.MonoBehaviour
{
    public PlayerWeapon.WeaponType weaponType;
    public int currentAmmoAmount;

    public SpriteRenderer keyCodeE;

    /// <summary>
    /// Works as a one-second cooldown: it is zeroed in Start and on each pickup attempt, grows in
    /// Update, and OnTriggerStay2D ignores players until it reaches 1.0.
    /// </summary>
    float elapsedTime;

    float angle;
    int force;

   [HideInInspector]
     public TouchController touchController;
    [HideInInspector]
     public TouchZone zoneFire;

    // Use this for initialization
    void Start () 
    {
        keyCodeE.enabled = false;
        elapsedTime = 0;
    }

    /// <summary>
    /// Offline the object is only destroyed locally; online PhotonNetwork.Destroy removes it on
    /// every client.
    /// </summary>
    public void Destroy()
    {
        if (PhotonNetwork.offlineMode)
            Destroy(gameObject);
        else
            PhotonNetwork.Destroy(gameObject);
    }
    void Update()
    {
        elapsedTime += Time.deltaTime;
        
    }

    public void OnTriggerExit2D(Collider2D coll)
    {
        if (coll.gameObject.CompareTag("Player"))
        {
            keyCodeE.enabled = false;
        }
    }

    public void OnTriggerStay2D(Collider2D coll)
    {
        // The prompt is enabled before the ownership check, so it also shows when a remotely owned
        // player stands in the trigger.
        if (coll.gameObject.CompareTag("Player") && (elapsedTime >= 1.0f))
        {
            keyCodeE.enabled = true;
            
        }

		// Colliders owned by another client stop here, so only the owning client performs the
		// pickup; colliders without a PhotonView pass through.
		if (coll.gameObject.GetComponent<PhotonView>() != null && coll.gameObject.GetComponent<PhotonView>().isMine==false)
			return;

        if (coll.gameObject.CompareTag("Player") && (elapsedTime >= 1.0f))
        {
            if (GameManager.Instance.isMobileVersion)
            {
                // The timer is zeroed before the armed check, so an armed player online waits
                // another second before the next attempt.
                elapsedTime = 0;

                if (PhotonNetwork.offlineMode)
                {
                    PlayerWeapon pw = coll.gameObject.GetComponentInChildren<PlayerWeapon>();
                    pw.PickupWeapon(weaponType, currentAmmoAmount,transform.position, true);
                    Destroy(gameObject);
                }
                else
                {                
                    PlayerWeapon pw = coll.gameObject.GetComponentInChildren<PlayerWeapon>();
					// Online, the pickup only goes ahead while the player is disarmed; any
					// weapon in hand leaves the pickup on the ground.
					if (pw.weaponType == PlayerWeapon.WeaponType.Disarmed)
					{
	                    pw.PickupWeapon(weaponType, currentAmmoAmount,transform.position, true);
	                    PhotonNetwork.Destroy(gameObject);
					}
                }
            }

            if (Input.GetKeyDown(KeyCode.E))
            {
                elapsedTime = 0;
                if (PhotonNetwork.offlineMode)
                {
                    PlayerWeapon pw = coll.gameObject.GetComponentInChildren<PlayerWeapon>();
                    pw.PickupWeapon(weaponType, currentAmmoAmount,transform.position, true);
                    Destroy(gameObject);
                }
                else
                {                
                    PlayerWeapon pw = coll.gameObject.GetComponentInChildren<PlayerWeapon>();
					if (pw.weaponType == PlayerWeapon.WeaponType.Disarmed)
					{
	                    pw.PickupWeapon(weaponType, currentAmmoAmount,transform.position, true);
	                    PhotonNetwork.Destroy(gameObject);
					}
                }
                
            }

        }
    }

    public void KnockBack(GameObject pickupWeapon,float angle,int force)
    {
        // For example, angle 0 gives (-1,0,0), a push to the left; angle 90 rotates it about Z to
        // (0,-1,0), a push downward.
        Vector3 direction = Quaternion.AngleAxis(angle, Vector3.forward) * -Vector3.right;
        pickupWeapon.GetComponent<Rigidbody2D>().AddForce(direction * force);

        this.angle = angle;
        this.force = force;
    }

    public void KnockBackReversi(GameObject pickupWeapon,float angle,int force)
    {
        // This mirrors KnockBack by rotating +right instead, so angle 0 pushes right and any angle
        // gives the opposite direction.
        Vector3 direction = Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.right;
        pickupWeapon.GetComponent<Rigidbody2D>().AddForce(direction * force);

        this.angle = angle;
        this.force = force;
    }
}
