/*
 * Stores its owning WeaponUI on Initialize. SetColor does nothing until a subclass overrides it.
 */
using UnityEngine;

public class WeaponUIElement : MonoBehaviour
{
    [HideInInspector]
    public WeaponUI baseWeaponUI;

    public virtual void Initialize(WeaponUI weaponUI)
    {
        baseWeaponUI = weaponUI;
    }

    public virtual void SetColor(Color color)
    {

    }
}
