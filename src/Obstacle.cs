/*
 * Destructible obstacle that takes damage from player bullets through an EnemyHealth component and
 * explodes when its health runs out. OnTriggerEnter2D filters the bullets and removes most of
 * them, Hit applies damage and flashes the sprite, and Dead plays the explosion effects and
 * destroys the object.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour {

    float hitTimeReset = 0.1f;
    float hitTime = 0.1f;

    SpriteRenderer spriteRenderer;
    /// <summary>
    /// Guards Dead, so a second hit before the deferred Destroy takes effect does not repeat the
    /// explosion.
    /// </summary>
    bool isDead=false;
    bool hited;

    // Use this for initialization
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.tag.Equals("Bullet"))
        {
            Bullet bullet = coll.gameObject.GetComponent<Bullet>();

            // tiros de inimigo não devem acertar obstaculo
            if (!bullet.isEnemyShot)
            {
                Hit(bullet.damage);    
            }

            // Bullets of these three weapon types are removed whether or not they dealt damage, so
            // enemy shots are stopped too; BouncingBall bullets and any other type are left alone.
            switch (bullet.weaponType)
            {
                case PlayerWeapon.WeaponType.Revolver:
                    bullet.Destroy();
                    break;
                case PlayerWeapon.WeaponType.MachineGun:
                    bullet.Destroy();
                    break;
                case PlayerWeapon.WeaponType.Bazooka:
                    bullet.Destroy();
                    break;
                case PlayerWeapon.WeaponType.BouncingBall:
                    break;
            }
            
                
            
            
        }
    }

    public void Hit(int damage)
    {
        FlashingObject.Instance.MakeObjectFlashSprite(spriteRenderer,6,0.025f,0);            
        // Get the script to manage health
        EnemyHealth enemyHealth = GetComponentInParent<EnemyHealth>();

        // Damage the obstacle's health
        if (enemyHealth != null)
        {
            // GetComponentInParent also searches this object itself; without an EnemyHealth the
            // obstacle flashes but never takes damage or dies.
            enemyHealth.Damage(damage);
        }


        // hit
        hited = true;
        
        hitTime = hitTimeReset;

        // ~~~ death animation ~~~
        if (enemyHealth != null && enemyHealth.currentHP <= 0 && !isDead)
        {
            Dead();
        }
    }

    public void Dead()
    {
        isDead = true;

        AudioManager.Instance.Explosion();
        // particle effects

        GameObject enemyExplosion = PoolExplosion.Instance.getPooledObject();
        // The pooled explosion is moved here before it is activated, and the light and particle
        // prefabs are loaded from Resources by name.
        enemyExplosion.transform.position = transform.position;
        enemyExplosion.SetActive(true);

        Instantiate(Resources.Load("ExplosionPointLight"), transform.position, Quaternion.identity);
        Instantiate(Resources.Load("ExplosionParticleSystem"), transform.position, Quaternion.identity);
        // camera shake

        CameraFollow.Instance.ShakeCameraExplosion(0.4f,CameraFollow.Instance.shakeAmountDeadEnemy);

        // remove the obstacle
        Destroy(gameObject);
    }

}
