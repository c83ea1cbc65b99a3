/*
 * Shows one weapon slot on the HUD: its icon, an ammo bar and the remaining ammo count. Initialize
 * detaches the previous weapon's events, then looks up the optional logic, transform and
 * ammunition components on the new one. It subscribes to their cooldown, mode-change and
 * consumption events. Reload ticks tint and fill the ammo bar, reload finish and ammo use refresh
 * the count, and a mode change rebuilds the icon and ammo display from the active mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameWeapon : MonoBehaviour
{
    [Header("Weapon Display")]
    public Image weaponImage;

    [Header("Ammo Display")]
    public GameObject ammoBar;
    public Image ammoBarFill;
    public GameObject ammoTextRoot;
    public Text ammoTextCurrent;

    [Header("Colors")]
    public Color ammoBarFillColor;
    public Color ammoBarFillReloadColor;
    public Color ammoTextEmptyColor;

    [HideInInspector] public string shortcutKey;

    private WeaponBase weapon;
    private WeaponLogic weaponLogic;
    private WeaponAmmunition weaponAmmo;
    private WeaponLogicTransformable weaponTransformable;

    /// <summary>
    /// Set only at the end of Initialize; the event handlers return early until then.
    /// </summary>
    private bool initialized;

    /// <summary>
    /// Passing null clears the icon and ammo display. The weapon shown before is let go first, so
    /// its events no longer reach this display.
    /// </summary>
    public void Initialize(WeaponBase linkedWeapon)
    {
        Unlink();
        weapon = linkedWeapon;

        if(weapon != null)
        {
            weaponLogic = weapon.Get<WeaponLogic>();
            if(weaponLogic != null)
            {
                weapon.Get<WeaponLogic>().onCooldownTick += OnReloadUpdate;
                weapon.Get<WeaponLogic>().onCooldownFinish += OnReloadFinish;
            }

            weaponTransformable = weapon.Get<WeaponLogicTransformable>();
            if(weaponTransformable != null)
            {
                weaponTransformable.onTransform += OnWeaponTransform;
            }

            weaponAmmo = weapon.Get<WeaponAmmunition>();
            if(weaponAmmo != null)
            {
                weaponAmmo.onConsume += OnReloadFinish;
                // On the first Initialize, initialized is still false, so this call returns
                // without effect and InitializeAmmo below writes the count instead.
                OnReloadFinish(weaponAmmo.Remaining);
            }
        }

        // Update UI since we've loaded in a new weapon
        InitializeIcon();
        InitializeAmmo();
        initialized = true;
    }

    #region Icon UI
    private void InitializeIcon()
    {
        if(weapon != null)
        {
            if(weaponTransformable != null)
            {
                // A transformable weapon takes its icon from the currently active mode, not the
                // base weapon.
                InitializeIcon(weaponTransformable.activeMode);
            }
            else
            {
                InitializeIcon(weapon);
            }
        }
        // Clear UI completely
        else
        {
            weaponImage.gameObject.SetActive(false);
            ammoBar.SetActive(false);
            ammoTextRoot.SetActive(false);
        }
    }

    private void InitializeIcon(WeaponBase baseWeapon)
    {
        if(baseWeapon != null && baseWeapon.icon != null)
        {
            weaponImage.sprite = baseWeapon.icon;
            // The image is sized to the sprite's rect, so a 64 by 32 sprite gives a 64 by 32
            // image.
            weaponImage.rectTransform.sizeDelta = baseWeapon.icon.rect.size;
            weaponImage.gameObject.SetActive(true);
        }
        else
        {
            weaponImage.gameObject.SetActive(false);
        }
    }
    #endregion

    #region Ammo UI
    private void InitializeAmmo()
    {
        // With no weapon the ammo parts were already hidden by InitializeIcon.
        if(ammoTextCurrent == null || weapon == null)
        {
            return;
        }

        // Adjust Ammo bar color
        if(ammoBarFill != null)
        {
            ammoBarFill.color = ammoBarFillColor;
        }

        // Adjust ammo text
        if(weaponAmmo != null)
        {
            // Infinite ammo hides the count and bar but leaves ammoTextRoot as it was.
            if(weaponAmmo.IsInfinite == true)
            {
                ammoTextCurrent.gameObject.SetActive(false);
                ammoBar.SetActive(false);
            }
            else
            {
                // Shown again after an empty slot or an infinite weapon had hidden it.
                ammoBar.SetActive(true);
                ammoTextRoot.SetActive(true);
                ammoTextCurrent.gameObject.SetActive(true);
                ammoTextCurrent.text = weaponAmmo.Remaining.ToString();
            }
        }
        // Clear UI completely
        else
        {
            ammoBar.SetActive(false);
            ammoTextRoot.SetActive(false);
        }
    }
    #endregion

    private void OnDestroy()
    {
        // Unsubscribing on destroy stops a surviving weapon from calling into a destroyed display.
        Unlink();
    }

    private void Unlink()
    {
        if(weaponLogic != null)
        {
            weaponLogic.onCooldownTick -= OnReloadUpdate;
            weaponLogic.onCooldownFinish -= OnReloadFinish;
        }
        if(weaponTransformable != null)
        {
            weaponTransformable.onTransform -= OnWeaponTransform;
        }
        if(weaponAmmo != null)
        {
            weaponAmmo.onConsume -= OnReloadFinish;
        }
    }

    private void OnWeaponTransform()
    {
        // A mode change can bring a different icon, so both icon and ammo are rebuilt.
        InitializeIcon();
        InitializeAmmo();
    }

    private void OnReloadUpdate(float progress)
    {
        if(initialized == false)
        {
            return;
        }

        if(ammoBarFill != null)
        {
            ammoBarFill.color = ammoBarFillReloadColor;
            // progress feeds the bar fill directly, so for example 0.5 fills half the bar in the
            // reload colour.
            ammoBarFill.fillAmount = progress;
        }

        if(weaponAmmo != null)
        {
            ammoTextCurrent.text = weaponAmmo.ammoLeft.ToString();
            // The count turns to ammoTextEmptyColor once ammoLeft reaches zero.
            ammoTextCurrent.color = weaponAmmo.ammoLeft > 0 ? Color.white : ammoTextEmptyColor;
        }
    }

    private void OnReloadFinish(int ammo)
    {
        if(initialized == false)
        {
            return;
        }

        // Also bound to onConsume, so each consume event refreshes the count.
        if(ammo > 0)
        {
            // Got some ammo, reset ammo UI
            ammoTextCurrent.text = ammo.ToString();

            if(ammoBarFill != null)
            {
                ammoBarFill.color = ammoBarFillColor;
            }
        }
        else
        {
            // Out of ammo
            ammoTextCurrent.text = "0";

            if(ammoBarFill != null)
            {
                ammoTextCurrent.color = ammoTextEmptyColor;
            }
        }
    }
}
