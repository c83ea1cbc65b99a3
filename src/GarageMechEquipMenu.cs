/*
 * Runs the garage equip screen. It builds one button per equippable for the chosen slot, selects
 * the button equipped there or else the first one, and sends highlighted items to the weapon or
 * body-part panel and to the simple and detailed stats panels. ShowWeapons and ShowBodyParts pick
 * a tab group, cache the current build as the comparison baseline and load that group's first
 * slot. While the menu is enabled, page up and down step through the group's slots, cancel presses
 * the back button and more-info cycles the stats panels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GarageMechEquipMenu : MonoBehaviour {
	[Header("Garage")]
	public GarageControlDisplay controlDisplay;
	public GarageMechEquipEvaluator equipEvaluator;
	public GarageMechStatsDisplay statsDisplay;
	public GarageMechStatsWeapon statsWeapon;
	public GarageMechStatsBodyPart statsBodyPart;
	public GarageMechStatsSimple statsSimple;
	public GarageMechStatsDetailed statsDetailed;
	public MechPreviewController previewController;

	[Header("Garage Mech Equip Menu")]
    public Text headerText;
	public ScrollRect scrollView;
	public Transform listRoot;
	public GameObject itemPrefab;
    public MenuType menuType;
    public Button buttonBack;

	[Header("Header")]
	public string[] headerTitles;

    [Header("Tabs")]
    public GameObject tabWeapons;
    public GameObject tabBodyParts;
	public NavigationTab[] tabs;

	public Image[] internalDots;
	public Sprite internalDotOn;
	public Sprite internalDotOff;

    [Header("Input")]
    public PlayerInputUI playerInput;

	/// <summary>
	/// Buttons for the current slot; ClearList destroys them before each reload, and it tolerates
	/// the list not existing yet.
	/// </summary>
	private List<GameObject> listItems;
	/// <summary>
	/// Remembered so that OnEnable can reselect a button; the equipped button wins over the first
	/// one when both are set.
	/// </summary>
	private GameObject itemSelectedFirst;
	private GameObject itemSelectedEquipped;

	/// <summary>
	/// Ordinals 0–3 are body slots and 4–8 are weapon slots. NextTab and PrevTab depend on this
	/// order, and tabs and headerTitles are indexed by it, so both need one entry per member in the
	/// same order.
	/// </summary>
	public enum MenuType {
		BodyHead,
		BodyTorso,
		BodyArms,
		BodyLegs,
		WeaponLeft,
		WeaponRight,
		WeaponShoulder,
		WeaponBack,
		WeaponInternal
	}

	void Start () {
		listItems = new List<GameObject>();

		ClearTabs();

		LoadList(menuType, true);
	}

	public void ShowWeapons() {
		statsDetailed.CacheStats();

		gameObject.SetActive(true);
		tabWeapons.SetActive(true);
		tabBodyParts.SetActive(false);
		
		statsDisplay.SetState(GarageMechStatsDisplay.State.Weapons);
		controlDisplay.SetState(GarageControlDisplay.State.CustomizeWeapon);

		LoadList(MenuType.WeaponLeft, true);
	}

	public void ShowBodyParts() {
		statsDetailed.CacheStats();

		gameObject.SetActive(true);
		tabWeapons.SetActive(false);
		tabBodyParts.SetActive(true);
		
		statsDisplay.SetState(GarageMechStatsDisplay.State.BodyPart);
		controlDisplay.SetState(GarageControlDisplay.State.CustomizeBodyPart);

		LoadList(MenuType.BodyHead, true);
	}

	/// <summary>
	/// Overload for UI events. It is not forced, so picking the slot already shown does nothing.
	/// </summary>
	public void LoadList(int type) {
		LoadList((MenuType) type);
	}

    public void LoadList(MenuType type, bool forced = false) {
        if (menuType == type && !forced) {
            return;
        }
        ClearTabs();
        ClearList();
        RefreshInternalDots();
        // These fields point at buttons that have just been destroyed, so they are cleared before
        // the new list sets them again.
        itemSelectedEquipped = null;
        itemSelectedFirst = null;
        menuType = type;
        tabs[(int) type].TogglePointer(true);
        this.headerText.text = this.headerTitles[(int) menuType];
        // Clearing the weapon baseline leaves no comparison colors until UpdateStats meets the
        // item equipped in the new slot.
        statsWeapon.SetEquipped(null);
        if (menuType == MenuType.BodyHead) {
            LoadList(Data.Instance.Equippables.GetHeads());
        } else if (menuType == MenuType.BodyTorso) {
            LoadList(Data.Instance.Equippables.GetTorsos());
        } else if (menuType == MenuType.BodyArms) {
            LoadList(Data.Instance.Equippables.GetArms());
        } else if (menuType == MenuType.BodyLegs) {
            LoadList(Data.Instance.Equippables.GetLegs());
        } else if (menuType == MenuType.WeaponLeft) {
            // The left and right slots share the arm-weapon list; the equipped marking differs
            // only through the menuType passed to IsEquippedAt.
            LoadList(Data.Instance.Equippables.GetArmWeapons());
        } else if (menuType == MenuType.WeaponRight) {
            LoadList(Data.Instance.Equippables.GetArmWeapons());
        } else if (menuType == MenuType.WeaponShoulder) {
            LoadList(Data.Instance.Equippables.GetShoulderWeapons());
        } else if (menuType == MenuType.WeaponBack) {
            LoadList(Data.Instance.Equippables.GetBackWeapons());
        } else if (menuType == MenuType.WeaponInternal) {
            LoadList(Data.Instance.Equippables.GetInternals());
        }
    }

	/// <summary>
	/// Spawns one button per item under listRoot. If several items report as equipped at this slot,
	/// the last one is kept.
	/// </summary>
	private void LoadList<T>(List<T> items) where T:Equippable {
		foreach(T item in items) {
			GameObject newObj = Instantiate(itemPrefab);
			newObj.transform.SetParent(listRoot);
			listItems.Add(newObj);

			GarageItemButton itemButton = newObj.GetComponent<GarageItemButton>();
			itemButton.Initialize(item);
			if (itemSelectedFirst == null) {
				itemSelectedFirst = newObj;
			}
			if (equipEvaluator.IsEquippedAt(menuType, item)) {
				itemSelectedEquipped = newObj;
			}
		}

		// 1 is the top of a vertical ScrollRect, so each new list starts scrolled to its first
		// item.
		scrollView.verticalNormalizedPosition = 1;

		if (itemSelectedEquipped != null) {
			StartCoroutine(OnSelectFirstItem(itemSelectedEquipped));
		} else {
			StartCoroutine(OnSelectFirstItem(itemSelectedFirst));
		}
	}

	/// <summary>
	/// The active tab decides which panel is used, and null restores that panel to the equipped
	/// item. When the highlighted item is the one equipped at this slot, it becomes the baseline
	/// and both stats panels re-cache, so later highlights are colored against the current build.
	/// </summary>
	public void UpdateStats(Equippable equippable) {
		if (tabWeapons.activeSelf) {
			if (equippable == null) {
				statsWeapon.Reset();
			} else {
				if (equipEvaluator.IsEquippedAt(menuType, equippable)) {
					statsWeapon.SetEquipped(equippable as EquippableWeapon);
					statsDetailed.CacheStats();
					statsSimple.CacheStats();
				}
				statsWeapon.SetEquippable(equippable as EquippableWeapon);
			}
		} else if (tabBodyParts.activeSelf) {
			if (equippable == null) {
				statsBodyPart.Reset();
			} else {
				if (equipEvaluator.IsEquippedAt(menuType, equippable)) {
					statsBodyPart.SetEquipped(equippable as EquippableBody);
					statsDetailed.CacheStats();
					statsSimple.CacheStats();
				}
				statsBodyPart.SetEquippable(equippable as EquippableBody);
			}
		}

		statsSimple.UpdateStats();
		statsDetailed.UpdateStats();
	}

	public void RefreshList() {
		foreach(GameObject item in listItems) {
			GarageItemButton itemButton = item.GetComponent<GarageItemButton>();
			itemButton.MarkEquipped();
		}
	}

	/// <summary>
	/// Lights one dot per internal on the target profile: with 2 internals and 4 dots, dots 0 and 1
	/// get the on sprite and dots 2 and 3 the off sprite.
	/// </summary>
	public void RefreshInternalDots() {
		int internalCount = equipEvaluator.targetProfile.weapons.internalsCount;
		for (int i = 0; i < internalDots.Length; i++) {
			if (i < internalCount) {
				internalDots[i].overrideSprite = internalDotOn;
			} else {
				internalDots[i].overrideSprite = internalDotOff;
			}
		}
	}

	public void ClearTabs() {
        foreach (NavigationTab tab in tabs) {
            if (tab != null) {
                tab.TogglePointer(false);
            }
        }
    }

	private void ClearList() {
		if (listItems == null) {
			return;
		}
		while (listItems.Count > 0) {
			Destroy(listItems[0]);
			listItems.RemoveAt(0);
		}
	}

    /// <summary>
    /// Moves forward within the visible group without wrapping. On the weapons tab the range is
    /// 4–8, so WeaponLeft (4) goes to WeaponRight (5) and WeaponInternal (8) stays where it is.
    /// With neither tab active the range is 0–1.
    /// </summary>
    private void NextTab() {
        int min = 0;
        int max = 1;
        if (tabWeapons.activeSelf) {
            min = (int) MenuType.WeaponLeft;
            max = (int) MenuType.WeaponInternal;
        } else if (tabBodyParts.activeSelf) {
            min = (int) MenuType.BodyHead;
            max = (int) MenuType.BodyLegs;
        }
        int newType = (int) menuType;
        if (newType < max && newType >= min) {
            newType++;
            LoadList(newType);
        }
    }

    /// <summary>
    /// Mirror of NextTab: the slot only moves down while it is above min, so BodyHead (0) and
    /// WeaponLeft (4) are where it stops.
    /// </summary>
    private void PrevTab() {
        int min = 0;
        int max = 1;
        if (tabWeapons.activeSelf) {
            min = (int) MenuType.WeaponLeft;
            max = (int) MenuType.WeaponInternal;
        } else if (tabBodyParts.activeSelf) {
            min = (int) MenuType.BodyHead;
            max = (int) MenuType.BodyLegs;
        }
        int newType = (int) menuType;
        if (newType <= max && newType > min) {
            newType--;
            LoadList(newType);
        }
    }

	/// <summary>
	/// Delegates made from the same method groups compare equal, so Unsubscribe removes exactly
	/// these handlers.
	/// </summary>
	private void Subscribe() {
        playerInput.onMoreInfo += statsDisplay.Toggle;
        playerInput.onCancel += buttonBack.onClick.Invoke;
        playerInput.onPageUp += PrevTab;
        playerInput.onPageDown += NextTab;
	}

    private void Unsubscribe() {
        playerInput.onMoreInfo -= statsDisplay.Toggle;
        playerInput.onCancel -= buttonBack.onClick.Invoke;
        playerInput.onPageUp -= PrevTab;
        playerInput.onPageDown -= NextTab;
    }

	/// <summary>
	/// Input handlers exist only while the menu is enabled. The preview is reset and its rotation
	/// frozen during equipping, and the remembered button is reselected at the end of the frame.
	/// </summary>
	private void OnEnable() {
        Subscribe();
		statsDisplay.DisplayStats();
		previewController.rotator.Reset();
		previewController.rotator.SetRotationEnabled(false);
		if (itemSelectedEquipped != null) {
			StartCoroutine(OnSelectFirstItem(itemSelectedEquipped));
		} else {
			StartCoroutine(OnSelectFirstItem(itemSelectedFirst));
		}
	}

	private void OnDisable() {
        Unsubscribe();
		previewController.rotator.SetRotationEnabled(true);
		statsDisplay.HideAllStats();
	}

    /// <summary>
    /// Waits until the end of the frame so that newly spawned buttons are in place before
    /// Utility.SelectButton runs.
    /// </summary>
    private IEnumerator OnSelectFirstItem(GameObject obj) {
        yield return new WaitForEndOfFrame();
        Utility.SelectButton(obj);
    }
}
