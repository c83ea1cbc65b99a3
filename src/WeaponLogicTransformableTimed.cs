/*
 * Gates the alt mode behind a WeaponChargeGauge. Leaving base mode needs a full gauge, the gauge
 * drains while the alt mode is active, and an empty gauge sends the weapon back to base.
 */
using UnityEngine;

public class WeaponLogicTransformableTimed : WeaponLogicTransformable
{
    [Header("Timed Transformable")]
    public int baseIndex = 0;
    public int altIndex = 1;

    protected WeaponChargeGauge chargeGauge;

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);
        // A WeaponChargeGauge component is expected on this object; it isn't required by
        // attribute.
        chargeGauge = GetComponent<WeaponChargeGauge>();
        chargeGauge.onValueChanged += OnChargeChanged;
    }

    public override void SwitchModes()
    {
        // Switching from base with a gauge that isn't full shows an error and keeps the mode.
        if (activeIndex == baseIndex && !chargeGauge.Full)
        {
            UI_TriggerError();
            return;
        }

        base.SwitchModes();
        // Drains only when the switch landed on the alt mode.
        chargeGauge.SetDraining(activeIndex == altIndex);
    }

    public void OnChargeChanged(float val)
    {
        if (chargeGauge.Empty && activeIndex == altIndex)
        {
            chargeGauge.SetDraining(false);
            if (playerAnimation.canBlendAnimations)
                ForceTriggerTransform();
            else
                ForceBaseMode();
        }
    }
}
