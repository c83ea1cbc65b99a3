/*
 * Fires a spread of physical projectiles in one call. Fire plays the shot sound, consumes one
 * ammo, plays every muzzle particle and runs FireProjectile projectilePerShot times. Each run
 * spawns one projectile per origin, so 8 shots from 2 origins give 16 projectiles. isFiring is
 * cleared before Fire returns.
 */
using System;
using UnityEngine;

public class WeaponProjectileShotgun : WeaponProjectile
{
    [Header("Shotgun Settings")]
    public float spread;

    /// <summary>
    /// Fires all projectiles, and consumes ammo
    /// </summary>
    public override void Fire()
    {
        base.Fire();

        audioSource.PlayOneShot(sfxShoot);

        // Called without a null check, so this weapon needs a WeaponAmmunition.
        Get<WeaponAmmunition>().ConsumeAmmo();
        
        for (int i = 0; i < projectileParticle.Count; i++)
        {
            projectileParticle[i].Play();
        }

        for (int i = 0; i < projectilePerShot; i++)
        {
            FireProjectile();
        }
        
        isFiring = false;
    }

    /// <summary>
    /// Instantiates projectile prefabs, applies randomized spread, initializes the Projectile and colorizes it
    /// </summary>
    public override void FireProjectile()
    {
        for (int i = 0; i < projectileOrigin.Count; i++)
        {
            // Random offsets up to ±spread on each axis; a spread of 0 fires straight.
            float randomSpreadX = UnityEngine.Random.Range(-spread, spread);
            float randomSpreadY = UnityEngine.Random.Range(-spread, spread);

            // Without a lock target, spread and aim follow the player's own orientation.
            Transform direction = playerRoot.transform;

            if (Get<WeaponLogic>().isLockedOn)
            {
                // Beyond 15 units the origin aims at the target and ApplyTracking runs; within
                // that range the origin faces straight ahead of its parent.
                if (Get<WeaponLogic>().lockTargetDistance > 15.0f)
                {
                    projectileOrigin[i].LookAt(Get<WeaponLogic>().lockTarget.position);
                }
                else
                {
                    projectileOrigin[i].localRotation = Quaternion.identity;
                }
                
                direction = projectileOrigin[i];
            }

            GameObject projectileObject = Instantiate(
                projectilePrefab, projectileOrigin[i].position, projectileOrigin[i].rotation);

            // Apply spread
            projectileObject.transform.forward = direction.forward;
            // Each setter normalizes forward, so the offsets tilt the projectile by about
            // atan(spread): a spread of 0.1 gives up to roughly 5.7 degrees per axis.
            projectileObject.transform.forward += direction.right * randomSpreadX;
            projectileObject.transform.forward += direction.up * randomSpreadY;

            if (Get<WeaponLogic>().isLockedOn && Get<WeaponLogic>().lockTargetDistance > 15.0f)
            {
                ApplyTracking(projectileObject.transform, randomSpreadX, randomSpreadY);
            }

            Projectile projectile = projectileObject.GetComponent<Projectile>();

            projectile.Initialize(Get<WeaponLogic>(), this);

            ColorizeProjectile(projectileObject);
        }
    }
}
