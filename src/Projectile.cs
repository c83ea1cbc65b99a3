/*
 * Base projectile that flies straight. Initialize takes the owner, lock target and per-projectile
 * damage from the weapon and sets the rigidbody velocity along the projectile's facing. Each
 * FixedUpdate raycasts along the path moved since the last step, forward and then backward, and
 * hands the hit to OnHit. OnHit ignores the owner and damages a player that can take damage; on a
 * floor or damaging hit it spawns a colored impact effect, detaches the trail and destroys the
 * projectile.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    [Header("Particle Effects")]
    public GameObject damageFX;
    public GameObject trailFX;

    [Header("Colors")]
    public WeaponColor colorizer;


    [HideInInspector]
    public GameObject playerObject;

    protected float healthDamage;
    protected float stabilityDamage;
    protected float knockback;

    protected Vector3 previousPos;
    protected Transform lockTarget;

    public virtual void Initialize(WeaponLogic weaponLogic, WeaponProjectile projectile)
    {
        lockTarget = weaponLogic.lockTarget;
        playerObject = weaponLogic.playerRoot;

        healthDamage = projectile.healthDamagePerProjectile;
        stabilityDamage = projectile.stabilityDamagePerProjectile;
        knockback = projectile.knockbackPerProjectile;

        previousPos = transform.position;
        // Velocity is set directly, so projectileForce acts as a speed in units per second rather
        // than a force.
        GetComponent<Rigidbody>().velocity = transform.forward * projectile.projectileForce;
    }

    private void FixedUpdate()
    {
        Vector3 velocity = transform.position - previousPos;
        RaycastHit hit;

        if (Physics.Raycast(previousPos, velocity.normalized, out hit, velocity.magnitude))
        {
            OnHit(hit);
        }

        // Reverse hit calculation just in case.
        else if (Physics.Raycast(transform.position, -velocity.normalized, out hit, velocity.magnitude))
        {
            OnHit(hit);
        }

        previousPos = transform.position;
    }

    /// <summary>
    /// Unit vector toward the lock target, or zero when there is none.
    /// </summary>
    private Vector3 GetHomingVector()
    {
        Vector3 vector = Vector3.zero;

        if (lockTarget != null)
        {
            vector = lockTarget.position - transform.position;
            vector.Normalize();
        }

        return vector;
    }

    protected virtual void OnHit(RaycastHit hit)
    {
        if (hit.collider.gameObject == playerObject)
        {
            return;
        }

        // Make sure not a floor.
        if (hit.collider.tag != "Floor")
        {
            PlayerHealth health = hit.collider.gameObject.GetComponent<PlayerHealth>();

            // Make sure this collider has a health component.
            if (health == null)
            {
                // A collider without PlayerHealth is passed through: the projectile is not
                // destroyed and keeps flying.
                return;
            }

            if (!health.CanTakeDamage)
            {
                // A player that cannot take damage is also passed through without an effect.
                return;
            }

            PlayerNetwork playerNetwork = hit.collider.gameObject.GetComponent<PlayerNetwork>();

            if(playerNetwork == null)
            {
                return;
            }

            // Apply hit.
            playerNetwork.Engine.OnRangeAttackConnect(playerObject, hit.collider.gameObject, healthDamage, stabilityDamage, knockback, transform.forward);
        }

        // Floor hits skip the damage block but still reach here, so they spawn the effect and end
        // the projectile.
        GameObject fx = Instantiate(damageFX, hit.point, Quaternion.identity);

        WeaponColor newColor = fx.GetComponent<WeaponColor>();
        if (colorizer != null && newColor != null)
        {
            // The effect copies this projectile's color scheme only when both objects have a
            // WeaponColor.
            newColor.Colorize(colorizer.colorScheme);
        }

        if (trailFX != null)
        {
            trailFX.transform.SetParent(null);
        }


        // Destroy projectile.
        Destroy(gameObject);
    }
}
