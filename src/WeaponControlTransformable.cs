/// <summary>
/// Reports the control type of whichever mode WeaponLogicTransformable has active, so Trigger
/// dispatches per current mode.
/// </summary>
public class WeaponControlTransformable : WeaponControl
{
    private WeaponBase transformableActive
    {
        get => baseWeapon.Get<WeaponLogicTransformable>().activeMode;
    }

    public override WeaponControl.Type controlType
    {
        get => transformableActive.Get<WeaponControl>().controlType;
    }
}
