/*
 * Drives a physics missile fired by a burst weapon. Initialize records the owner and lock target,
 * then orients the missile and pushes it according to missile type. Each FixedUpdate sweeps a
 * raycast over the path moved since the last step to find hits. It then waits out ignition, after
 * which it steers toward the target until tracking time, max distance or lifetime stops it. A hit
 * on another player or on a Floor-tagged collider deals direct damage and explodes at the hit
 * point; lifetime, proximity timing or losing the target explode in place. Both Explode overloads
 * may deal area damage, spawn the effect, detach the trail and destroy the missile.
 */
using UnityEngine;

public class Missile : MonoBehaviour
{
    [Header("Visuals")]
    public GameObject missileExplosion;
    public GameObject missileParticle;
    public Transform missileTrail;

    /// <summary>
    /// Copied from the weapon logic at Initialize; FixedUpdate explodes the missile as soon as this
    /// becomes null.
    /// </summary>
    private Transform lockTarget;
    private Rigidbody rigidbody;

    /// <summary>
    /// Target position frozen at launch for bombard missiles, so they fly to where the target was
    /// rather than where it is now.
    /// </summary>
    private Vector3 bombardTarget;
    private bool canHoming;
    private bool isIgnited;
    private bool withinProximity;
    private bool isExploded;
    
    /// <summary>
    /// ignitionTime counts up toward ignitionDelay. This class never sets ignitionDelay, so it
    /// stays 0 and ignition happens on the first physics step.
    /// </summary>
    private float ignitionTime;
    private float ignitionDelay;
    /// <summary>
    /// Seconds since ignition, compared against both the tracking time and the life time.
    /// Initialize can add a random offset first, so a positive variance makes the missile stop
    /// tracking and expire earlier.
    /// </summary>
    private float lifeTimer;
    /// <summary>
    /// Initialize seeds this with a random fraction of missileTrackStepTime. For example, variance
    /// (0, 1) with a step time of 0.4 gives 0 to 0.4 s, so missiles in one burst re-aim on
    /// staggered steps.
    /// </summary>
    private float trackStepTimer;
    /// <summary>
    /// Counts from the first step spent within proximity distance and keeps counting even if the
    /// missile later moves out of range.
    /// </summary>
    private float proximityTimer;

    public GameObject playerObject;
    private Collider playerCollider;

    [Header("Settings")]
    public Vector2 lifeTimerVariance = Vector2.zero;
    public Vector2 stepTimerVariance = Vector2.zero;

    private WeaponProjectileBurstMissile missileProjectile;
    private Vector3 previousPos;

    /// <summary>
    /// Must run before the first FixedUpdate, which reads missileProjectile, rigidbody and
    /// lockTarget. For bombard missiles lockTarget must be set here, because its position is read
    /// at once.
    /// </summary>
    public void Initialize(WeaponProjectileBurstMissile projectile, WeaponLogic logic)
    {
        rigidbody = GetComponent<Rigidbody>();

        if (lifeTimerVariance != Vector2.zero)
        {
            lifeTimer += UnityEngine.Random.Range(lifeTimerVariance.x, lifeTimerVariance.y);
        }

        if (stepTimerVariance != Vector2.zero)
        {
            trackStepTimer += UnityEngine.Random.Range(stepTimerVariance.x, stepTimerVariance.y) * projectile.missileTrackStepTime;
        }

        missileProjectile = projectile;
        lockTarget = logic.lockTarget;

        playerObject = logic.playerRoot;
        playerCollider = playerObject.GetComponent<Collider>();

        if (projectile.missileType == WeaponProjectileBurstMissile.MissileType.Arc)
        {
            SetAsArcingMissile();
            // Arc missiles face the owner's up axis and are pushed along it, so they launch
            // upward.
            rigidbody.AddForce(transform.up * projectile.projectileForce);
        }
        else if (projectile.missileType == WeaponProjectileBurstMissile.MissileType.Linear)
        {
            SetAsLinearMissile();
            rigidbody.AddForce(transform.forward * projectile.projectileForce);
        }
        else if (projectile.missileType == WeaponProjectileBurstMissile.MissileType.Hybrid)
        {
            SetAsHybridMissile();
            rigidbody.AddForce((transform.forward + transform.forward).normalized * projectile.projectileForce);
        }

        if (missileProjectile.missileIsBombard)
        {
            bombardTarget = lockTarget.position;
        }

        // Seeds the raycast sweep, so the first FixedUpdate checks only the path moved since
        // launch.
        previousPos = transform.position;
    }

    private void SetAsArcingMissile()
    {
        transform.forward = playerObject.transform.up;
    }

    private void SetAsLinearMissile()
    {
        transform.forward = playerObject.transform.forward;
    }

    private void SetAsHybridMissile()
    {
        transform.forward = (playerObject.transform.forward + playerObject.transform.up).normalized;
    }

    /// <summary>
    /// Returns a unit direction. With a target it points at the frozen bombard point, or at the
    /// intercept point from Utility.GetPredictiveAim at the missile's current speed; with no target
    /// it is the current facing.
    /// </summary>
    private Vector3 GetHomingVector()
    {
        Vector3 vector = Vector3.zero;

        if (lockTarget != null)
        {
            Vector3 target;
            if (missileProjectile.missileIsBombard)
            {
                target = bombardTarget;
            }
            else
            {
                target = Utility.GetPredictiveAim(rigidbody, rigidbody.velocity.magnitude, lockTarget.GetComponent<Rigidbody>());
            }

            vector = target - transform.position;
            vector.Normalize();
        }
        else
        {
            vector = transform.forward;
            vector.Normalize();
        }

        return vector;
    }

    /// <summary>
    /// Reads lockTarget's position for non-bombard missiles, so it is only called after
    /// FixedUpdate's null check.
    /// </summary>
    private float DistanceToTarget
    {
        get
        {
            if (missileProjectile.missileIsBombard)
            {
                return Vector3.Distance(transform.position, bombardTarget);   
            }
            return Vector3.Distance(transform.position, lockTarget.position);
        }
    }

    private void FixedUpdate()
    {
        // Destroy is deferred to the end of the frame, so an exploded missile can still get more
        // physics steps; it does nothing in them.
        if (isExploded)
        {
            return;
        }

        // Displacement over the last physics step; raycasting along it catches colliders a fast
        // missile would skip between steps.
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

        // The rest of this step reads the target, which is gone.
        if (lockTarget == null)
        {
            Explode();
            return;
        }

        if (!isIgnited)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed timestep.
            ignitionTime += Time.deltaTime;

            if (ignitionTime >= ignitionDelay)
            {
                isIgnited = true;
                canHoming = true;
            }
        }
        else
        {
            float distance = DistanceToTarget;

            lifeTimer += Time.deltaTime;

            // After ignition nothing sets canHoming back to true, so once tracking time passes the
            // missile stops homing for the rest of its flight.
            if (lifeTimer >= missileProjectile.missileTrackingTime)
            {
                canHoming = false;
            }

            // Explode sets isExploded, but the rest of this step still runs; any later Explode
            // call returns at once.
            if (lifeTimer >= missileProjectile.missileLifeTime)
            {
                Explode();
            }

            if (missileTrail != null)
            {
                if (!missileTrail.gameObject.activeSelf)
                {
                    missileTrail.gameObject.SetActive(true);
                }
            }

            if (!missileParticle.activeSelf)
            {
                missileParticle.SetActive(true);
            }

            if (missileProjectile.missileIsProximity)
            {
                // Once the target comes within missileProximityDistance, the timer runs on every
                // step. For example, with a proximity time of 0.5 the missile explodes 0.5 s after
                // it first gets close.
                if (distance <= missileProjectile.missileProximityDistance)
                {
                    withinProximity = true;
                }

                if (withinProximity)
                {
                    proximityTimer += Time.deltaTime;
                }

                if (proximityTimer >= missileProjectile.missileProximityTime)
                {
                    Explode();
                }
            }

            // Inside missileMaxDistance homing turns off permanently, so the missile coasts on its
            // current velocity.
            if (distance <= missileProjectile.missileMaxDistance)
            {
                canHoming = false;
            }

            if (canHoming)
            {
                if (missileProjectile.missileTrackStep)
                {
                    trackStepTimer += Time.deltaTime;

                    if (trackStepTimer >= missileProjectile.missileTrackStepTime)
                    {
                        // A lerp factor of 1 returns the homing vector itself, so step tracking
                        // snaps straight to the target direction once per missileTrackStepTime.
                        transform.forward = Vector3.Lerp(transform.forward, GetHomingVector(), 1.0f);
                        trackStepTimer = 0.0f;
                    }
                }
                else
                {
                    // Smooth tracking turns a fraction deltaTime * strength of the way each step.
                    // For example, a 0.02 s step with strength 5 turns the missile 10% toward the
                    // target.
                    transform.forward = Vector3.Lerp(transform.forward, GetHomingVector(), Time.deltaTime * missileProjectile.missileTrackingStrength);
                }

                // Velocity is assigned rather than added, so a homing missile flies at the
                // constant speed missileAccelRate along its facing.
                rigidbody.velocity = transform.forward * missileProjectile.missileAccelRate;
            }
            else
            {
                // Without homing the missile faces along its velocity, so its nose follows
                // whatever path physics gives it.
                transform.forward = rigidbody.velocity;
            }

            if (missileProjectile.missileIsWaveX || missileProjectile.missileIsWaveY)
            {
                // A new random phase in [0, pi/2] on each step adds jitter to the wave. The
                // amplitude is missileWaveLength; for example, 2 adds between -2 and 2 to the
                // velocity along each enabled axis.
                float rand = UnityEngine.Random.value * Mathf.PI / 2;

                float xPos = Mathf.Sin((rand + Time.time) * missileProjectile.missileWaveFrequency) * missileProjectile.missileWaveLength;
                float yPos = Mathf.Cos((rand + Time.time) * missileProjectile.missileWaveFrequency) * missileProjectile.missileWaveLength;

                if (missileProjectile.missileIsWaveX)
                {
                    rigidbody.velocity += transform.right * xPos;
                }

                if (missileProjectile.missileIsWaveY)
                {
                    rigidbody.velocity += transform.up * yPos;
                }
            }
        }
    }

    /// <summary>
    /// Counts a hit only on a collider with PlayerMovement other than the owner's, or on a
    /// Floor-tagged collider. Anything else is ignored and the missile flies on.
    /// </summary>
    private void OnHit(RaycastHit hit)
    {
        bool potentialHit = false;

        Collider collider = hit.collider;
        
        if (collider != playerCollider)
        {
            if (collider.GetComponent<PlayerMovement>() != null)
            {
                potentialHit = true;
            }
        }

        if (collider.gameObject.tag == "Floor")
        {
            potentialHit = true;
        }

        if (potentialHit)
        {
            // This also runs for floor hits, passing the floor object as the struck object.
            OnHitPlayer(collider.gameObject);
            Explode(hit);
        }
    }

    /// <summary>
    /// Area damage centred on the missile. Every collider in the radius that has PlayerHealth and
    /// can take damage is hit; the owner is not excluded.
    /// </summary>
    private void Explode()
    {
        if (isExploded)
        {
            return;
        }
        isExploded = true;

        if (missileProjectile.missileIsBlast)
        {
            Collider[] colliders = Physics.OverlapSphere(transform.position, missileProjectile.missileBlastRadius);

            for (int i = 0; i < colliders.Length; i++)
            {
                if (colliders[i].GetComponent<PlayerHealth>() != null)
                {
                    PlayerHealth health = colliders[i].GetComponent<PlayerHealth>();

                    if (health.CanTakeDamage)
                    {
                        PlayerNetwork network = colliders[i].GetComponent<PlayerNetwork>();
                        // PlayerNetwork is fetched without a null check, so any collider here that
                        // has PlayerHealth must also carry one. Knockback points along the homing
                        // vector.
                        network.Engine.OnRangeAttackConnect(playerObject.gameObject, colliders[i].gameObject, missileProjectile.missileBlastHealthDamage, missileProjectile.missileBlastStabilityDamage, missileProjectile.missileBlastKnockback, GetHomingVector());
                    }
                }
            }
        }

        Instantiate(missileExplosion, transform.position, Quaternion.identity);

        if (missileTrail != null)
        {
            // Detaching the trail keeps it in the scene after Destroy removes the missile and its
            // children.
            missileTrail.transform.SetParent(null);
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// Same as Explode() but centred on the hit point. It skips the struck collider, which
    /// OnHitPlayer has already damaged.
    /// </summary>
    private void Explode(RaycastHit hit)
    {
        if (isExploded)
        {
            return;
        }
        isExploded = true;

        if (missileProjectile.missileIsBlast)
        {
            Collider[] colliders = Physics.OverlapSphere(hit.point, missileProjectile.missileBlastRadius);

            for (int i = 0; i < colliders.Length; i++)
            {
                if (colliders[i] == hit.collider)
                {
                    continue;
                }
                else if (colliders[i].GetComponent<PlayerHealth>() != null)
                {
                    PlayerHealth health = colliders[i].GetComponent<PlayerHealth>();

                    if (health.CanTakeDamage)
                    {
                        PlayerNetwork network = colliders[i].GetComponent<PlayerNetwork>();
                        network.Engine.OnRangeAttackConnect(playerObject.gameObject, colliders[i].gameObject, missileProjectile.missileBlastHealthDamage, missileProjectile.missileBlastStabilityDamage, missileProjectile.missileBlastKnockback, GetHomingVector());
                    }
                }
            }
        }

        Instantiate(missileExplosion, hit.point, Quaternion.identity);

        if (missileTrail != null)
        {
            missileTrail.transform.SetParent(null);
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// Applies the per-projectile damage with knockback opposite the homing vector. It uses the
    /// owner's PlayerNetwork engine and does nothing if the owner has none.
    /// </summary>
    private void OnHitPlayer(GameObject collidedObject)
    {
        PlayerNetwork playerNetwork = playerObject.gameObject.GetComponent<PlayerNetwork>();
        if (playerNetwork != null)
        {
            playerNetwork.Engine.OnRangeAttackConnect(playerObject.gameObject, collidedObject, missileProjectile.healthDamagePerProjectile, missileProjectile.stabilityDamagePerProjectile, missileProjectile.knockbackPerProjectile, -GetHomingVector());
        }
    }

    private void OnHitGround()
    {
    }
}
