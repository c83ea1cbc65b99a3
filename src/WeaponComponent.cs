using UnityEngine;

/// <summary>
/// Base class for all components that belong to a weapon.
/// </summary>
public class WeaponComponent : MonoBehaviour
{
    /// <summary>
    /// Set only by Initialize; playerRoot and Get dereference it, so both throw if used before the
    /// owning weapon initializes this component.
    /// </summary>
    [HideInInspector] public WeaponBase baseWeapon;

    /// <summary>
    /// Entire Player GameObject the weapon is bound to.
    /// </summary>
    public GameObject playerRoot
    {
        get { return baseWeapon.playerRoot; }
    }

    /// <summary>
    /// Overrides must call base first so baseWeapon is set before they read playerRoot or call Get.
    /// </summary>
    public virtual void Initialize(WeaponBase baseWeapon)
    {
        this.baseWeapon = baseWeapon;
    }

    /// <summary>
    /// Gets a component of Type T from the owning weapon.
    /// </summary>
    public virtual T Get<T>()
    {
        return baseWeapon.Get<T>();
    }
}
