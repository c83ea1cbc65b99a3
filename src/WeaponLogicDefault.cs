using UnityEngine;

/// <summary>
/// Weapon Logic for no weapon.
/// </summary>
public class WeaponLogicDefault : WeaponLogic
{
    public override void BindControls()
    {
        /* No-ops */
    }
}
