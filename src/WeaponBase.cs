using UnityEngine;

/// <summary>
/// The base class for all Weapons GameObject, usually a child of the model.
/// 
/// Stores the name, data and components of a weapon.
/// </summary>
public class WeaponBase : MonoBehaviour
{
    /// <summary>
    /// Weapon type, can be many different kinds.
    /// </summary>
    public enum WeaponType
    {
        Melee, Ranged, Missile, Blocking, Parrying, Trick, Buff, Bash,
        /// <summary>
        /// Null is a real enum member, distinct from a null reference.
        /// </summary>
        Null, //Used specifically as a "no weapon" choice
    }

    public WeaponType mainWeaponType;
    public WeaponType secondaryWeaponType;
    
    [Header("Display Information")]
    public string name; //Name of Weapon
    public Sprite icon;

    [Header("Components")]
    public WeaponComponent[] components;

    [HideInInspector] public GameObject playerRoot; //Entire Player GameObject

    /// <summary>
    /// Gets a component of Type T from this weapon.
    /// </summary>
    public T Get<T>()
    {
        // Looks only on this GameObject, not children or parents, so components must sit beside
        // WeaponBase.
        return gameObject.GetComponent<T>();
    }

    /// <summary>
    /// Initializes this weapon by binding it to a GameObject and initializing all of its components.
    /// </summary>
    /// <param name="rootObject">An object to bind this weapon to.</param>
    public void Initialize(GameObject rootObject)
    {
        // playerRoot must be set before components initialize, since their Initialize methods read
        // it.
        this.playerRoot = rootObject;

        // Components initialize in array order; a component that reads another's state in
        // Initialize must come after it. Null entries are skipped.
        foreach (WeaponComponent component in components)
        {
            if (component != null)
            {
                component.Initialize(this);
            }
        }
    }
}
