/*
 * Automatic gun fed by repeated FireCoroutine runs. Each run fires `projectilePerShot` volleys and
 * uses one ammo for all of them. A volley spawns one projectile per origin, with random spread
 * added to its direction. Firing stops when the player is dead, ammo is empty, or animations can't
 * blend.
 */
using System.Collections;
using UnityEngine;

public class WeaponProjectileAutogun : WeaponProjectile
{
    [Header("Autogun Settings")]
    public float spread;
    public string triggerAnim;

    private WeaponLogic weaponLogic;
    private PlayerWeapon playerWeapon;
    private PlayerAnimation playerAnimation;

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);
        weaponLogic = Get<WeaponLogic>();
        playerWeapon = Utility.GetComponent<PlayerWeapon>(playerRoot);
        playerAnimation = Utility.GetComponent<PlayerAnimation>(playerRoot);
    }

    public override void FireStop()
    {
        if (isFiring)
            isFiring = false;
    }

    protected override IEnumerator FireCoroutine()
    {
        // A dead player stops firing before any ammo is used.
        if (playerAnimation.isDead)
        {
            FireStop();
            yield break;
        }

        if (!Get<WeaponAmmunition>().Empty)
        {
            // Ammo is consumed once per run, after all volleys are out, no matter how many
            // projectiles were spawned.
            for (int i = 0; i < projectilePerShot; i++)
                FireProjectile();

            Get<WeaponAmmunition>().ConsumeAmmo();

            if (!playerAnimation.canBlendAnimations)
                FireStop();
        }
        else
            FireStop();
        yield return null;
    }

    public override void FireProjectile()
    {
        Get<WeaponLogic>().UI_TriggerAlt();
        audioSource.PlayOneShot(sfxShoot);

        for (int i = 0; i < projectileOrigin.Count; i++)
        {
            // Emits a single particle per origin per shot.
            projectileParticle[i].Emit(1);

            Transform baseRotation = playerRoot.transform;

            // The spread offsets tilt the direction along the base's right and up axes. For
            // example, with x=0.05 and y=-0.02, a forward of (0,0,1) becomes (0.05,-0.02,1).
            float x = Random.Range(-spread, spread);
            float y = Random.Range(-spread, spread);

            // Only targets beyond 15 units re-aim the origin. Closer locked targets still use the
            // origin's current facing as the base.
            if (Get<WeaponLogic>().isLockedOn)
            {
                if (Get<WeaponLogic>().lockTargetDistance > 15f)
                    projectileOrigin[i].LookAt(Get<WeaponLogic>().lockTarget.position);

                baseRotation = projectileOrigin[i];
            }

            GameObject projectileObj = Instantiate(projectilePrefab, projectileOrigin[i].position, projectileOrigin[i].rotation);
            projectileObj.transform.forward = baseRotation.forward;
            projectileObj.transform.forward += baseRotation.right * x;
            projectileObj.transform.forward += baseRotation.up * y;

            // Tracking is added only for locked targets beyond 15 units.
            if (Get<WeaponLogic>().isLockedOn)
            {
                if (Get<WeaponLogic>().lockTargetDistance > 15f)
                    ApplyTracking(projectileObj.transform, x, y);
            }

            Projectile projectile = projectileObj.GetComponent<Projectile>();
            projectile.Initialize(Get<WeaponLogic>(), this);
            ColorizeProjectile(projectileObj);
        }
    }
}
