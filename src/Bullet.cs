using UnityEngine;

/// <summary>
/// A shot. Obstacles read its damage, owner side and weapon type, and spend it through Destroy.
/// </summary>
public class Bullet : MonoBehaviour
{
	public int damage = 1;
	public bool isEnemyShot = false;
	public PlayerWeapon.WeaponType weaponType = PlayerWeapon.WeaponType.Revolver;
	public float speed = 10f;
	
	public void SetVelocity(float angle)
	{
		Vector2 direction = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
		GetComponent<Rigidbody2D>().velocity = direction * speed;
	}
	
	/// <summary>
	/// Leaves a pooled shoot impact where the bullet is, then removes the bullet.
	/// </summary>
	public void Destroy()
	{
		GameObject shootImpact = PoolShootImpact.Instance.getPooledObject();
		if (shootImpact != null)
		{
			shootImpact.transform.position = transform.position;
			shootImpact.SetActive(true);
		}
		Destroy(gameObject);
	}
}
