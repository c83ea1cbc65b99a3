using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/**************************************************************
* GarageItemButton
* A class that represents an item equipped on a mech.
**************************************************************/
public class GarageItemButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler {
    
    /* ---------- FIELDS ---------- */

    [Header ("Garage")]
    public GarageMechPreview mechPreview;
    public GarageMechEquipEvaluator equipEvaluator;
    public GarageMechEquipMenu equipMenu;

    [Header ("User Interface")]
    public Image itemIcon;
    public Image itemIconBrand;
    public Text itemName;
    public GameObject equipIcon;
    public ScrollRectSelectableContent scrollRectContent;

    private Button button;
    private Equippable equippable;

    /// <summary>
    /// Initializes the specified equippable.
    /// </summary>
    /// <param name="equippable">Equippable.</param>
    public void Initialize (Equippable equippable) {
        // Initialize can be called again on a pooled button, so the equippable is replaced and old
        // click listeners are cleared before new ones are added.
        this.equippable = equippable;
        this.transform.localScale = Vector3.one;

        button = GetComponent<Button>();
        // Without this, each reuse of the button would stack another OnClick, and one click would
        // equip the item several times.
        button.onClick.RemoveAllListeners();
        // Reset to interactable on every reuse, because MarkEquipped may have disabled this button
        // for a full internal list. MarkEquipped runs at the end and can turn it off again.
        button.interactable = true;

        if (equippable is EquippableWeapon) {
            InitializeWeapon();
        } else if (equippable is EquippableBody) {
            InitializeBodyPart();
        } else {
            // Items that are neither weapons nor body parts are hidden, and they get no click
            // listener.
            gameObject.SetActive(false);
        }

        // Runs for every branch. The hidden case still updates the equip icon, and it does nothing
        // when equippable is null.
        MarkEquipped();
    }

    /// <summary>
    /// Initializes a weapon.
    /// </summary>
    private void InitializeWeapon () {
        gameObject.SetActive(true);
        itemName.gameObject.SetActive(true);
        itemName.text = equippable.displayName.ToUpper();
        // Both icons are optional. A missing sprite leaves whatever icon the button showed before.
        if (equippable.displyIconBig != null) {
            ApplyIcon(equippable.displyIconBig);
        }
        button.onClick.AddListener(OnClick);
    }

    /// <summary>
    /// Initializes a body part.
    /// </summary>
    private void InitializeBodyPart () {
        gameObject.SetActive(true);
        itemName.gameObject.SetActive(true);
        itemName.text = equippable.displayName.ToUpper();
        if (equippable.displyIconBig != null) {
            ApplyIcon(equippable.displyIconBig);
        }
        if (equippable.displyIconSmall != null) {
            ApplySubIcon(equippable.displyIconSmall);
        }
        button.onClick.AddListener(OnClick);
    }

    /// <summary>
    /// Applies the icon.
    /// </summary>
    /// <param name="iconSprite">Icon sprite.</param>
    private void ApplyIcon (Sprite iconSprite) {
        // Scale icon relative to its height/width.
        float scale = 1f;
        // Fits the longer side of the sprite to the icon box and keeps the aspect ratio. Example:
        // a 200x100 sprite in a 100-wide box gives scale 0.5 and a size of 100x50.
        if (iconSprite.rect.size.y > iconSprite.rect.size.x) {
            scale = itemIcon.rectTransform.sizeDelta.y / iconSprite.rect.size.y;
        } else if (iconSprite.rect.size.x > iconSprite.rect.size.y) {
            scale = itemIcon.rectTransform.sizeDelta.x / iconSprite.rect.size.x;
        }

        // A square sprite keeps scale 1, so it is shown at its pixel size, not fitted to the box.
        Vector2 newSize = Vector2.zero;
        newSize.x = iconSprite.rect.size.x * scale;
        newSize.y = iconSprite.rect.size.y * scale;

        itemIcon.sprite = iconSprite;
        itemIcon.rectTransform.sizeDelta = newSize;
    }

    /// <summary>
    /// Applies the sub icon, which is the brand icon.
    /// </summary>
    /// <param name="iconSprite">Icon sprite.</param>
    private void ApplySubIcon (Sprite iconSprite) {
        itemIconBrand.sprite = iconSprite;
        itemIconBrand.gameObject.SetActive(true);
    }

    /// <summary>
    /// Marks the item button if it's equipped.
    /// </summary>
    public void MarkEquipped () {
        if (equippable != null) {
            // The check is per slot type, so a weapon equipped on the left shows as unequipped in
            // the right-hand list.
            bool isEquipped = equipEvaluator.IsEquippedAt(equipMenu.menuType, equippable);

            equipIcon.SetActive(isEquipped);

            // Internals are the only list that locks buttons. An equipped internal stays clickable
            // so it can be removed.
            if (equipMenu.menuType == GarageMechEquipMenu.MenuType.WeaponInternal) {
                // Only when the item is not equipped.
                if (!isEquipped) {
                    // Enable button if another internal can be equipped. Disable it otherwise.
                    button.interactable = equipEvaluator.targetProfile.weapons.canEquipInternal;
                }
            }
        } else {
            equipIcon.SetActive(false);
        }
    }

    /// <summary>
    /// Raises the item click event.
    /// </summary>
    private void OnClick () {
        if (equipMenu.menuType == GarageMechEquipMenu.MenuType.BodyHead) {
            equipEvaluator.EquipHead(equippable);
        } else if (equipMenu.menuType == GarageMechEquipMenu.MenuType.BodyTorso) {
            equipEvaluator.EquipTorso(equippable);
        } else if (equipMenu.menuType == GarageMechEquipMenu.MenuType.BodyArms) {
            equipEvaluator.EquipArms(equippable);
        } else if (equipMenu.menuType == GarageMechEquipMenu.MenuType.BodyLegs) {
            equipEvaluator.EquipLegs(equippable);
        } else if (equipMenu.menuType == GarageMechEquipMenu.MenuType.WeaponLeft) {
            equipEvaluator.EquipLW(equippable);
        } else if (equipMenu.menuType == GarageMechEquipMenu.MenuType.WeaponRight) {
            equipEvaluator.EquipRW(equippable);
        } else if (equipMenu.menuType == GarageMechEquipMenu.MenuType.WeaponShoulder) {
            equipEvaluator.EquipSW(equippable);
        } else if (equipMenu.menuType == GarageMechEquipMenu.MenuType.WeaponBack) {
            equipEvaluator.EquipBW(equippable);
        } else if (equipMenu.menuType == GarageMechEquipMenu.MenuType.WeaponInternal) {
            equipEvaluator.EquipIW(equippable);
        }

        // Stats are updated before the list and preview refresh, so the panel shows the item just
        // clicked even when the click unequipped it.
        equipMenu.UpdateStats(equippable);

        // Every button's equip mark and enabled state depend on the new loadout, so the whole list
        // is refreshed, not just this button.
        equipMenu.RefreshList();
        equipMenu.RefreshInternalDots();
        mechPreview.Refresh();
    }

    /// <summary>
    /// Reference: IPointerEnterHandler.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnPointerEnter (PointerEventData eventData) {
        // Update text panel.
        equipMenu.UpdateStats(equippable);
    }

    /// <summary>
    /// Reference: IPointerExitHandler
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnPointerExit (PointerEventData eventData) {
        // Clear text panel.
        equipMenu.UpdateStats(null);
    }

    /// <summary>
    /// Reference: ISelectHandler
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnSelect (BaseEventData eventData) {
        // Gamepad selection does not send pointer events, so the stats panel and scroll position
        // are driven from here.
        equipMenu.UpdateStats(equippable);
        scrollRectContent.SetSelected(this.gameObject);
    }
}
