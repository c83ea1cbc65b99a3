/*
 * Base for projectile weapons. It holds damage, timing, projectile and audio settings, plus
 * helpers used when firing. Fire sets isFiring and starts FireCoroutine. Here FireCoroutine ends
 * at once and FireStop and FireProjectile are empty, so an instance of this class alone fires
 * nothing. ColorizeProjectile tints a spawned projectile. ApplyTracking turns a projectile toward
 * a predicted aim point on the locked target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponProjectile : WeaponComponent
{
    /// <summary>
    /// Animation event names. WeaponThrowing compares incoming events with OnProjectileFireEvent to
    /// launch its throw.
    /// </summary>
    public const string OnProjectileFireEvent = "OnProjectileFireEvent";
    public const string OnEmptyFireEvent = "OnEmptyFireEvent";

    [Header("Damage Settings")]

    public float healthDamagePerProjectile;
    public float stabilityDamagePerProjectile;
    public float knockbackPerProjectile;

    [Header("Shot Settings")]

    [Tooltip("Time (in seconds) before the weapon is fired.")]
    public float shotDelay;
    [Tooltip("Time (in seconds) between each shot.")]
    public float shotCooldown;
    [Tooltip("Time (in seconds) before each projectile is fired.")]
    public float shotInterval;
    [Tooltip("Toggle to track based on target velocity.")]
    public bool isTrackingProjectile;

    [HideInInspector]
    public bool isFiring = false;

    [Header("Projectile Settings")]

    [Tooltip("Number of projectiles fired on each shot.")]
    public int projectilePerShot;
    [Tooltip("Force exerted to the projectile when it is fired.")]
    public float projectileForce;
    [Tooltip("Colorize the projectile using the firing weapon's color sceheme.")]
    public bool projectileUseWeaponColor = true;
    [Tooltip("Colorize the projectile using this color scheme. Ignored if projectileUseWeaponColor is True")]
    public ColorProfile projectileColorScheme;

    [Header("Animation")]

    [Tooltip("Where the projectile will shoot out from.")]
    public List<Transform> projectileOrigin;
    [Tooltip("Particle to play when the projectile is fired.")]
    public List<ParticleSystem> projectileParticle;
    [Tooltip("Whether to alternate between origins or fire projectiles on all origins simultaneously.")]
    public bool alternateBetweenOrigins;
    [Tooltip("The projectile to be fired.")]
    public GameObject projectilePrefab;

    /// <summary>
    /// Index of the next origin when alternating; nothing in this class advances it.
    /// </summary>
    protected int originIndex = 0;
    /// <summary>
    /// WeaponThrowing.Cancel reads this and casts it to ProjectileBoomerang.
    /// </summary>
    [HideInInspector]
    public Projectile lastFiredProjectile;

    [Header("Audio")]

    [Tooltip("AudioSource component.")]
    public AudioSource audioSource;

    [Tooltip("Played whenever a projectile is fired.")]
    public AudioClip sfxShoot;

    [Tooltip("Played whenever the whole clip is used.")]
    public AudioClip sfxEmpty;

    public virtual void Fire()
    {
        isFiring = true;
        StartCoroutine(FireCoroutine());
    }

    public virtual void FireStop()
    {

    }

    public virtual void FireProjectile()
    {

    }

    protected virtual IEnumerator FireCoroutine()
    {
        yield break;
    }

    /// <summary>
    /// Nothing happens unless both the projectile and this weapon have a WeaponColor, even when a
    /// separate scheme is chosen. Otherwise the weapon's scheme or projectileColorScheme.asArray is
    /// applied.
    /// </summary>
    protected virtual void ColorizeProjectile(GameObject projectileObject)
    {
        // color its renderer if possible
        WeaponColor projWeaponColor = projectileObject.GetComponent<WeaponColor>();
        if (projWeaponColor != null && Get<WeaponColor>() != null)
        {
            if (projectileUseWeaponColor)
            { 
                if (Get<WeaponColor>() != null)
                {
                    projWeaponColor.Colorize(Get<WeaponColor>().colorScheme);
                }
            }
            else
            {
                projWeaponColor.Colorize(projectileColorScheme.asArray);
            }
        }

    }

    protected virtual void ApplyTracking(Transform projectile)
    {
        ApplyTracking(projectile, 0, 0);
    }

    /// <summary>
    /// Tracking needs isTrackingProjectile, a WeaponLogic and an active lock. Otherwise the
    /// projectile keeps its orientation. The overload without offsets passes zeros.
    /// </summary>
    protected virtual void ApplyTracking(Transform projectile, float xVar, float yVar)
    {
        if (isTrackingProjectile)
        {
            WeaponLogic logic = Get<WeaponLogic>();
            if (logic != null)
            { 
                if (logic.isLockedOn)
                {
                    Rigidbody playerRb = playerRoot.GetComponent<Rigidbody>();
                    Rigidbody targetRb = logic.lockTarget.GetComponent<Rigidbody>();

                    // Given both rigidbodies and projectileForce, this returns the point the
                    // projectile is turned to face.
                    Vector3 aim = Utility.GetPredictiveAim(playerRb, projectileForce, targetRb);
                    projectile.LookAt(aim);
                    // After LookAt, xVar and yVar tilt the forward direction along the
                    // projectile's own right and up axes, spreading shots around the aim point.
                    projectile.forward += projectile.right * xVar;
                    projectile.forward += projectile.up * yVar;
                }
            }
        }
    }

    public void PlayEmptySFX()
    {
        // PlayOneShot layers the empty-clip sound over clips already playing on this source
        // without stopping them.
        audioSource.PlayOneShot(sfxEmpty);
    }
}
