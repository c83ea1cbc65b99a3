using UnityEngine;

/// <summary>
/// Creates this weapon's display under the player's weapon UI root and forwards trigger calls to
/// its WeaponUIAnimation.
/// </summary>
public class WeaponUI : WeaponComponent
{
    public GameObject displayPrefab;
    protected RectTransform weaponUIRoot;

    private GameObject _targetUI;

    public virtual GameObject targetUI
    {
        get { return _targetUI; }
        set { _targetUI = value; }
    }

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);

        this.weaponUIRoot = playerRoot.GetComponentInChildren<UIGamePlayerWeapons>().weaponUIRoot;

        // Create our own UI element, make sure it is the first sibling too
        if (displayPrefab != null)
        {
            targetUI = Instantiate(displayPrefab);
            targetUI.transform.SetParent(this.weaponUIRoot, false);
            targetUI.transform.SetAsFirstSibling();

            // Allow all the UI elements to init
            WeaponUIElement[] elements = targetUI.GetComponentsInChildren<WeaponUIElement>();
            foreach (WeaponUIElement e in elements)
                e.Initialize(this);
        }
    }

    /// <summary>
    /// Searches the display on every call; without a display there is no element.
    /// </summary>
    public T GetElement<T>()
    {
        return targetUI != null ? targetUI.GetComponentInChildren<T>() : default(T);
    }

    public void Trigger()
    {
        // Without a display, or a WeaponUIAnimation in it, these calls do nothing.
        WeaponUIAnimation anim = GetElement<WeaponUIAnimation>();
        if (anim != null)
        {
            anim.Trigger();
        }
    }

    public void TriggerAlt()
    {
        WeaponUIAnimation anim = GetElement<WeaponUIAnimation>();
        if (anim != null)
        {
            anim.TriggerAlt();
        }
    }

    public void TriggerError()
    {
        WeaponUIAnimation anim = GetElement<WeaponUIAnimation>();
        if (anim != null)
        {
            anim.TriggerError();
        }
    }
}
