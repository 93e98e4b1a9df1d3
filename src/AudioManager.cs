/*
 * Holds the game's sound clips and plays each one once on the AudioSource of the same object.
 * Other scripts reach it through the static Instance, which Awake sets. That AudioSource must
 * already be on the object when Awake runs.
 */
using UnityEngine;

/// <summary>
/// Plays each of the game's sounds once on this object's AudioSource.
/// </summary>
public class AudioManager : MonoBehaviour
{
	/// <summary>
	/// Awake sets this, so the AudioManager that woke last is the one in use.
	/// </summary>
	public static AudioManager Instance;
	public AudioClip explosion;
	public AudioClip playerHitted;
	public AudioClip bulletRevolver;
	public AudioClip bulletMachineGun;
	public AudioClip pickupRevolver;
	public AudioClip pickupMachineGun;
	public AudioClip pickupBazooka;
	private AudioSource audioSource;
	
	private void Awake()
	{
		Instance = this;
		audioSource = GetComponent<AudioSource>();
	}
	
	public void Explosion() { audioSource.PlayOneShot(explosion); }
	public void PlayerHitted() { audioSource.PlayOneShot(playerHitted); }
	public void BulletRevolver() { audioSource.PlayOneShot(bulletRevolver); }
	public void BulletMachineGun() { audioSource.PlayOneShot(bulletMachineGun); }
	public void PickupRevolver() { audioSource.PlayOneShot(pickupRevolver); }
	public void PickupMachineGun() { audioSource.PlayOneShot(pickupMachineGun); }
	public void PickupBazooka() { audioSource.PlayOneShot(pickupBazooka); }
}
