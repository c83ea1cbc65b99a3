/*
 * Boomerang variant: the special input throws instead of transforming. Base and alt modes are
 * picked by the fixed indices `indexBase` and `indexAlt` instead of cycling.
 */
using UnityEngine;

[RequireComponent(typeof(WeaponProjectileBoomerang))]
public class WeaponLogicTransformableBoomerang : WeaponLogicTransformable
{
    [Header("Boomerang Settings")]
    public int indexBase = 0;
    public int indexAlt = 1;

    private WeaponThrowing weaponThrowing;

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);
        weaponThrowing = Get<WeaponThrowing>();
    }

    protected override void TriggerTransform()
    {
        // Replaces the transform check and animation entirely.
        weaponThrowing.Trigger();
    }

    public override void ForceAltMode()
    {
        activeIndex = indexAlt;
        ActivateMode(activeIndex);
    }

    public override void ForceBaseMode()
    {
        activeIndex = indexBase;
        ActivateMode(activeIndex);
    }

    public override void ForceStop()
    {
        // Only acts while a throw is in flight: it returns to base mode and cancels the throw.
        if (weaponThrowing.throwingProjectile)
        {
            ForceBaseMode();
            weaponThrowing.Cancel();
        }
    }
}
