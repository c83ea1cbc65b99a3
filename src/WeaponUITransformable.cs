/*
 * Routes UI to whichever mode of a transformable weapon is active. targetUI reads the active
 * mode's display and ignores writes. OnTransform shows only that display.
 */
using UnityEngine;

public class WeaponUITransformable : WeaponUI
{
    private WeaponLogicTransformable transformable;

    public override GameObject targetUI
    {
        get
        {
            WeaponUI targetUi = transformable.activeMode.Get<WeaponUI>();
            return targetUi != null ? targetUi.targetUI : null;
        }
        set { }
    }

    public override void Initialize(WeaponBase baseWeapon)
    {
        // Skips WeaponUI.Initialize, so this component creates no display of its own.
        this.baseWeapon = baseWeapon;

        this.weaponUIRoot = playerRoot.GetComponentInChildren<UIGamePlayerWeapons>().weaponUIRoot;

        transformable = Utility.GetComponent<WeaponLogicTransformable>(gameObject);
    }

    public void OnTransform()
    {
        if (targetUI != null)
        {
            foreach (WeaponBase mode in transformable.modes)
            {
                WeaponUI ui = mode.Get<WeaponUI>();
                if (ui != null && ui.targetUI != null)
                {
                    // Each mode's display stays visible only while it is the active mode's
                    // display.
                    ui.targetUI.SetActive(ui.targetUI == targetUI);
                }
            }
        }
    }
}
