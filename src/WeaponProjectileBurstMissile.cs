/*
 * Missile launcher that fires timed bursts. The many public missile settings are read through the
 * weapon reference passed to each Missile's Initialize. One FireCoroutine run uses one ammo, then
 * fires `burstsPerShot` bursts spaced `burstInterval` apart. Each burst plays the trigger
 * animation and sound and fires `projectilePerShot` volleys. A volley either cycles through the
 * origins one at a time or uses all of them together.
 */
using System.Collections;
using UnityEngine;

public class WeaponProjectileBurstMissile : WeaponProjectile
{
    [Header("Burst Missile")]
    public int burstsPerShot;
    public float burstInterval;
    public float spread;
    public string triggerAnim;

    [Header("Missile Movement")]
    public float missileMaxDistance;
    public float missileAccelRate;
    public float missileLifeTime;
    public MissileType missileType;

    [Header("Missile Proximity")]
    public bool missileIsProximity;
    public float missileProximityDistance;
    public float missileProximityTime;

    [Header("Missile Blast")]
    public bool missileIsBlast;
    public float missileBlastRadius;
    public float missileBlastHealthDamage;
    public float missileBlastStabilityDamage;
    public float missileBlastKnockback;

    [Header("Missile Wave")]
    public bool missileIsWaveX;
    public bool missileIsWaveY;
    public float missileWaveLength;
    public float missileWaveFrequency;

    [Header("Missile Targeting")]
    public bool missileIsBombard;

    [Header("Missile Tracking")]
    public float missileTrackingStrength;
    public float missileTrackingTime;
    public bool missileTrackStep;
    public float missileTrackStepTime;

    protected PlayerWeapon playerWeapon;
    protected PlayerAnimation playerAnimation;

    public enum MissileType
    {
        None,
        Arc,
        Linear,
        Hybrid
    }

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);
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
        // The ammo check and use happen once for the whole burst sequence.
        if (!Get<WeaponAmmunition>().Empty)
        {
            Get<WeaponAmmunition>().ConsumeAmmo();

            for (int j = 0; j < burstsPerShot; j++)
            {
                playerAnimation.PlayOverrideableAnimation(triggerAnim);
                audioSource.PlayOneShot(sfxShoot);

                for (int i = 0; i < projectilePerShot; i++)
                    FireProjectile();

                // The wait also follows the last burst, so the run ends `burstInterval` after the
                // final volley.
                yield return new WaitForSeconds(burstInterval);
            }

            // HoldAndRelease controls keep firing active after the run. Every other control type
            // stops here.
            if (Get<WeaponControl>().controlType != WeaponControl.Type.HoldAndRelease)
                FireStop();
        }
        else
            FireStop();
    }

    public override void FireProjectile()
    {
        // Round-robin over origins: with two origins, successive volleys use 0, 1, 0, 1. Each
        // origin pairs with the particle system at the same index.
        if (alternateBetweenOrigins)
        {
            FireProjectile(projectileOrigin[originIndex], projectileParticle[originIndex]);
            originIndex++;
            if (originIndex >= projectileOrigin.Count)
                originIndex = 0;
        }
        else
            for (int i = 0; i < projectileOrigin.Count; i++)
                FireProjectile(projectileOrigin[i], projectileParticle[i]);
    }

    private void FireProjectile(Transform origin, ParticleSystem particleSystem)
    {
        particleSystem.Play();

        float x = Random.Range(-spread, spread);
        float y = Random.Range(-spread, spread);

        GameObject projectileObj = Instantiate(projectilePrefab, origin.position, origin.rotation);
        Missile missile = projectileObj.GetComponent<Missile>();
        // The spread is added after Initialize, so only the spawned object's facing picks up the
        // offset.
        missile.Initialize(this, Get<WeaponLogic>());

        projectileObj.transform.forward += origin.right * x;
        projectileObj.transform.forward += origin.up * y;

        ColorizeProjectile(projectileObj);
    }
}
