/*
 * Automatic rifle: each fire cycle uses one ammo, if there is an ammunition component, and then
 * fires `projectilePerShot` volleys, one for each origin. It waits `shotInterval` before every
 * volley, including the first.
 */
using System.Collections;
using UnityEngine;

public class WeaponProjectileAutoRifle : WeaponProjectile
{
    public float spread;

    protected override IEnumerator FireCoroutine()
    {
        if (Get<WeaponAmmunition>() != null)
            Get<WeaponAmmunition>().ConsumeAmmo();
        for (int i = 0; i < projectilePerShot; i++)
        {
            yield return new WaitForSeconds(shotInterval);
            FireProjectile();
        }
        isFiring = false;
    }

    public override void FireProjectile()
    {
        audioSource.PlayOneShot(sfxShoot);

        for (int i = 0; i < projectileOrigin.Count; i++)
        {
            projectileParticle[i].Play();

            Transform baseRotation = playerRoot.transform;

            // When locked on, the origin aims straight at a target more than 15 units away.
            // Otherwise its local rotation is reset, and the origin then sets the bullet's facing.
            if (Get<WeaponLogic>().isLockedOn)
            {
                if (Get<WeaponLogic>().lockTargetDistance > 15f)
                    projectileOrigin[i].LookAt(Get<WeaponLogic>().lockTarget.position);
                else
                    projectileOrigin[i].localRotation = Quaternion.identity;

                // When not locked on, bullets face along the player root instead.
                baseRotation = projectileOrigin[i];
            }

            GameObject projectileObj = Instantiate(projectilePrefab, projectileOrigin[i].position, projectileOrigin[i].rotation);
            projectileObj.transform.forward = baseRotation.forward;
            // Random spread is only applied through ApplyTracking while locked on.
            if (Get<WeaponLogic>().isLockedOn)
            {
                float x = Random.Range(-spread, spread);
                float y = Random.Range(-spread, spread);
                ApplyTracking(projectileObj.transform, x, y);
            }

            Projectile projectile = projectileObj.GetComponent<Projectile>();
            projectile.Initialize(Get<WeaponLogic>(), this);
            ColorizeProjectile(projectileObj);
        }
    }
}
