using UnityEngine;

/// <summary>
/// Keeps the camera on the local player, offset at random while a shake lasts.
/// </summary>
public class CameraFollow : MonoBehaviour
{
	public static CameraFollow Instance;
	public PlayerController playerController;
	public float shakeAmountDeadEnemy = 0.3f;
	public float shakeAmountBulletMachineGun = 0.05f;
	private float shakeTime;
	private float shakeAmount;
	
	private void Awake()
	{
		Instance = this;
	}
	
	public void ShakeCameraExplosion(float duration, float amount)
	{
		shakeTime = duration;
		shakeAmount = amount;
	}
	
	/// <summary>
	/// A bullet's shake does not weaken a stronger one that is still running.
	/// </summary>
	public void ShakeCameraBullet(float duration, float amount)
	{
		if (shakeTime <= 0 || amount >= shakeAmount)
		{
			shakeTime = duration;
			shakeAmount = amount;
		}
	}
	
	private void LateUpdate()
	{
		if (playerController == null)
		{
			return;
		}
		
		Vector2 offset = Vector2.zero;
		if (shakeTime > 0)
		{
			shakeTime -= Time.deltaTime;
			offset = Random.insideUnitCircle * shakeAmount;
		}
		
		Vector3 target = playerController.transform.position;
		transform.position = new Vector3(target.x + offset.x, target.y + offset.y, transform.position.z);
	}
}
