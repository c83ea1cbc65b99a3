/*
 * Boomerang thrower. Fire spawns the projectiles and remembers the last one. OnBoomerangReturn
 * handles the catch: it plays the return sound, notifies WeaponThrowing, and either plays the
 * return animation or puts the transformable logic straight back into base mode.
 */
using UnityEngine;

public class WeaponProjectileBoomerang : WeaponProjectile
{
    [Header("Boomerang")]
    public string boomerangReturnAnim;
    public AudioClip boomerangReturnSFX;

    public override void Fire()
    {
        // Fires the whole throw at once rather than through a coroutine, then clears `isFiring`
        // straight away.
        base.Fire();
        audioSource.PlayOneShot(sfxShoot);

        for (int i = 0; i < projectileParticle.Count; i++)
            projectileParticle[i].Play();

        for (int i = 0; i < projectilePerShot; i++)
            FireProjectile();

        isFiring = false;
    }

    public override void FireProjectile()
    {
        for (int i = 0; i < projectileOrigin.Count; i++)
        {
            GameObject projectileObj = Instantiate(projectilePrefab, projectileOrigin[i].position, projectileOrigin[i].rotation);
            ProjectileBoomerang projectile = projectileObj.GetComponent<ProjectileBoomerang>();
            projectile.Initialize(Get<WeaponLogic>(), this);
            ColorizeProjectile(projectileObj);
            // With several origins, only the projectile spawned last is kept.
            lastFiredProjectile = projectile;
        }
    }

    public void OnBoomerangReturn()
    {
        audioSource.PlayOneShot(boomerangReturnSFX);

        WeaponThrowing weaponThrowing = Get<WeaponThrowing>();
        if (weaponThrowing != null)
            weaponThrowing.OnReturn();

        PlayerAnimation playerAnimation = playerRoot.GetComponent<PlayerAnimation>();
        if (playerAnimation != null)
        {
            // When blending is possible, the mirrored return animation plays. Otherwise base mode
            // is forced directly, which needs a WeaponLogicTransformableBoomerang on this object.
            if (playerAnimation.canBlendAnimations)
            {
                Get<WeaponLogic>().ToggleMirroring();
                playerAnimation.PlayAnimation(boomerangReturnAnim);
            }
            else
            {
                WeaponLogicTransformableBoomerang weaponLogic = GetComponent<WeaponLogicTransformableBoomerang>();
                if (weaponLogic != null)
                    weaponLogic.ForceBaseMode();
            }
        }
    }
}
