using UnityEngine;

public class UIGamePlayerWeapons : MonoBehaviour
{
    public RectTransform weaponUIRoot;
    public UIGameWeapon weaponLeft;
    public UIGameWeapon weaponRight;
    public UIGameWeapon weaponShoulder;
    public UIGameWeapon weaponBack;

    /// <summary>
    /// Links each slot's display to the weapon loaded in it; an empty slot clears its display.
    /// </summary>
    public void Initialize(PlayerWeapon playerWeapon)
    {
        weaponLeft.Initialize(playerWeapon.weaponLeft);
        weaponRight.Initialize(playerWeapon.weaponRight);
        weaponShoulder.Initialize(playerWeapon.weaponShoulder);
        weaponBack.Initialize(playerWeapon.weaponBack);
    }
}
