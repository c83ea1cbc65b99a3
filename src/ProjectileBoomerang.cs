/*
 * A boomerang projectile. Initialize cancels the base velocity and makes the lock target its
 * anchor; every Update then turns it to face its current target and moves it forward at
 * projectileForce units per second. Trigger contacts and the base class raycast sweep both feed
 * one OnHit. Reaching the anchor or the floor turns it back toward the owner, or destroys it.
 * Other players take damage once per leg, and touching the owner on the way back reports the
 * return and destroys the boomerang with its anchor.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProjectileBoomerang : Projectile
{
    [HideInInspector]
    public Transform anchorPoint;
    private bool isReturning;
    /// <summary>
    /// Objects damaged on the current leg, used so each object is damaged at most once per leg.
    /// </summary>
    private List<GameObject> targetsHit;

    private Collider anchorCollider;
    private WeaponProjectileBoomerang weaponProjectile;

    [Header("Boomerang")]
    public bool returnOnCollision = true;
    public bool returnOnAnchor = true;

    public override void Initialize(WeaponLogic weaponLogic, WeaponProjectile projectile)
    {
        base.Initialize(weaponLogic, projectile);

        weaponProjectile = projectile as WeaponProjectileBoomerang;

        anchorPoint = lockTarget;
        // The lock target must be set and carry a Collider, because reaching that collider is what
        // turns the boomerang around.
        anchorCollider = lockTarget.gameObject.GetComponent<Collider>();

        // Cancel out forward velocity.
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        targetsHit = new List<GameObject>();
    }

    private void Update()
    {
        // Moves the transform directly in Update, while the base FixedUpdate still sweeps raycasts
        // along the moved path.
        UpdateStraightMovement();
    }

    private void OnTriggerEnter(Collider otherCollider)
    {
        OnHit(otherCollider, otherCollider.transform.position);
    }

    protected override void OnHit(RaycastHit hit)
    {
        OnHit(hit.collider, hit.point);
    }

    private void OnHit(Collider otherCollider, Vector3 collisionPoint)
    {
        if (otherCollider.gameObject == playerObject)
        {
            // Touching the owner on the outward leg is ignored.
            if (isReturning)
            {
                weaponProjectile.OnBoomerangReturn();
                ForceDestroy();
            }
        }
        else if (otherCollider == anchorCollider || otherCollider.tag == "Floor") // Floor case accounts for planes where the origin is divinding in half.
        {
            if (returnOnAnchor)
            {
                Return();
            }
            else
            {
                // Destroy projectile.
                ForceDestroy();
            }
        }
        else
        {
            // Returns early for an object already damaged this leg; a trigger and the raycast
            // sweep can both report the same contact.
            if (targetsHit.Contains(otherCollider.gameObject))
            {
                return;
            }

            PlayerHealth health = otherCollider.gameObject.GetComponent<PlayerHealth>();

            // Make sure this collider has a health component.
            if (health == null)
            {
                return;
            }

            PlayerNetwork playerNetwork = otherCollider.gameObject.GetComponent<PlayerNetwork>();
            if (playerNetwork == null)
            {
                return;
            }

            // Apply hit.
            playerNetwork.Engine.OnRangeAttackConnect(playerObject, otherCollider.gameObject, healthDamage, stabilityDamage, knockback, transform.forward);

            GameObject fx = Instantiate(damageFX, collisionPoint, Quaternion.identity);

            WeaponColor newColor = fx.GetComponent<WeaponColor>();
            if (colorizer != null && newColor != null)
            {
                newColor.Colorize(colorizer.colorScheme);
            }

            // With returnOnCollision, Return clears the list first and the hit object is then
            // added. That player therefore stays excluded for the whole return leg.
            if (returnOnCollision)
            {
                Return();
            }

            targetsHit.Add(otherCollider.gameObject);
        }
    }

    private void UpdateStraightMovement()
    {
        // LookAt re-aims every frame, so the boomerang tracks a moving target exactly; after
        // Return it chases the owner's root.
        transform.LookAt(lockTarget);

        Vector3 pos = transform.position;

        pos += transform.forward * weaponProjectile.projectileForce * Time.deltaTime;

        transform.position = pos;
    }

    private void UpdateCurvedMovement()
    {

    }

    private void Return()
    {
        targetsHit.Clear();
        isReturning = true;
        // Retargets to the weapon's playerRoot, while anchorPoint keeps the original target for
        // ForceDestroy.
        lockTarget = weaponProjectile.playerRoot.transform;
    }

    public void ForceDestroy()
    {
        Destroy(gameObject);
        // Destroys the anchor object as well, which is the lock target taken at Initialize.
        Destroy(anchorPoint.gameObject);
    }
}
