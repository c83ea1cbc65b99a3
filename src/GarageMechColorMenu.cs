/*
 * Drives the garage color screen. It has a basic view listing color presets and an advance view
 * with red, green and blue sliders, part and channel tabs, and swatches for the targeted part's
 * five colors. Choosing a part or channel pushes it into GarageMechColorEvaluator and reloads the
 * sliders from the stored profile. ApplyColor() sends the slider color back through that evaluator
 * unless a load is in progress. PlayerInputUI handlers are attached while the menu is enabled and
 * removed on disable. Opening a view selects its first control at the end of the frame.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using System.Collections;
using System.Collections.Generic;

/**************************************************************
* GarageMechColorMenu
* A class that handles how color menu works.
**************************************************************/
public class GarageMechColorMenu : MonoBehaviour {

    /* ---------- FIELDS ---------- */

    public enum ColorType {
        /// <summary>
        /// Ordinals index partTabs and titleColorType, and NextTab and PrevTab treat 8 (WeaponBack)
        /// as the last value, so these must change together with the enum.
        /// </summary>
        Overall, BodyHead, BodyTorso, BodyArms, 
        BodyLegs, WeaponLeft, WeaponRight, WeaponShoulder, WeaponBack
    }

    /// <summary>
    /// Ordinals index channelTabs and titleChannelType.
    /// </summary>
    public enum ChannelType {
        Primary, Secondary, Tertiary, Accent, Glow
    }

    /// <summary>
    /// Built from the three slider values; this Color constructor sets alpha to 1.
    /// </summary>
    public Color targetColor {
        get { return new Color (sliderR.value, sliderG.value, sliderB.value); }
    }

    [Header ("Garage")]
    public GarageMechEquipEvaluator equipEvaluator;
    public GarageMechColorEvaluator colorEvaluator; 
    public GarageControlDisplay controlDisplay;
    public MechPreviewController previewController;

    [Header ("Color Menu")]
    public ColorType colorType;
    public ChannelType channelType;
    public PresetPicker presetPicker;

    [Header ("User Interface")]
    public Text textHeaderAdvance;
    public GameObject colorMenuBasic;
    public GameObject colorMenuAdvance;
    public Button buttonBack;
    public Button buttonToBasic;
    public Button buttonToAdvance;
    public Transform listRoot;
    public GameObject listItemPrefab;

    [Header ("Tabs")]
    public NavigationTab[] partTabs;
    public NavigationTab[] channelTabs;

    [Header ("Advance Color UI")]
    public Slider sliderR;
    public Slider sliderG;
    public Slider sliderB;
    public Image colorPrimaryPreview;
    public Image colorSecondaryPreview;
    public Image colorTertiaryPreview;
    public Image colorAccentPreview;
    public Image colorGlowPreview;

    [Header ("Titles")]
    public string[] titleColorType;
    public string[] titleChannelType;

    [Header ("Data")]
    public ColorPresetList colorPresetList;

    [Header ("Input")]
    public PlayerInputUI playerInput;

    /// <summary>
    /// First preset button made by LoadList and selected when the basic view opens; stays null if
    /// the preset list is empty.
    /// </summary>
    private GameObject firstItem;
    /// <summary>
    /// Guard read by ApplyColor(); see LoadColor.
    /// </summary>
    private bool loadingColor;

    /* ---------- FIELDS (PROPERTIES) ---------- */
    /// <summary>
    /// Gets the title advance.
    /// </summary>
    /// <value>The title advance.</value>
    public string titleAdvance {
        // Example: BodyArms (3) with Glow (4) gives titleColorType[3] + " " + titleChannelType[4]
        // + " COLOR", so the arrays need at least nine and five entries.
        get { return titleColorType[(int) colorType] + " " + titleChannelType[(int) channelType] + " COLOR"; }
    }

    /* ---------- METHODS ---------- */
    private void Start () {
        // The list is built first so firstItem exists, then the header and sliders show the
        // default part and channel.
        LoadList();
        UpdateHeader();
        LoadColor();
    }

    private void LoadList () {
        // Creates one button per preset under listRoot in list order and keeps the first as the
        // default selection.
        firstItem = null;
        foreach (ColorPreset preset in colorPresetList.data) {
            GameObject obj = Instantiate(listItemPrefab);
            obj.transform.SetParent(listRoot);
            obj.SetActive(true);

            BasicColorButton colorButton = obj.GetComponent<BasicColorButton>();
            colorButton.Initialize(preset);

            if (firstItem == null) {
                firstItem = obj;
            }
        }

        // firstItem is still null here when colorPresetList.data is empty.
        StartCoroutine(OnSelectFirstItem (firstItem));
    }

    /// <summary>
    /// Shows the menu basic.
    /// </summary>
    public void ShowMenuBasic () {
        // Shows only the basic view, sets the control hints to ColorBasic and binds the basic
        // input set before queueing selection of the first preset.
        gameObject.SetActive(true);
        colorMenuBasic.SetActive(true);
        colorMenuAdvance.SetActive(false);

        controlDisplay.SetState(GarageControlDisplay.State.ColorBasic);
        SubscribeBasic();
        StartCoroutine(OnSelectFirstItem (firstItem));
    }

    /// <summary>
    /// Shows the menu advance.
    /// </summary>
    public void ShowMenuAdvance () {
        // The advance view also binds page up/down for part tabs, focuses the red slider and
        // reloads header and sliders for the current target.
        gameObject.SetActive(true);
        colorMenuBasic.SetActive(false);
        colorMenuAdvance.SetActive(true);

        controlDisplay.SetState(GarageControlDisplay.State.ColorAdvance);
        SubscribeAdvance();
        StartCoroutine(OnSelectFirstItem (sliderR.gameObject));

        UpdateHeader();
        LoadColor();
    }

    /// <summary>
    /// Sets the type of the color.
    /// </summary>
    /// <param name="typeIndex">Type index.</param>
    public void SetColorType (int typeIndex) {
        // The index must match a ColorType ordinal; 5 selects WeaponLeft.
        SetColorType((ColorType) typeIndex);
    }

    /// <summary>
    /// Sets the type of the color.
    /// </summary>
    /// <param name="type">Type.</param>
    public void SetColorType (ColorType type) {
        // A new part always resets the channel to Primary. Both values reach the evaluator before
        // LoadColor reads from it, so the sliders show the new part's primary color.
        this.colorType = type;
        this.channelType = ChannelType.Primary;
        colorEvaluator.targetPart = colorType;
        colorEvaluator.targetChannel = channelType;

        presetPicker.OnSwatchClicked();

        UpdateHeader();
        LoadColor();
    }

    /// <summary>
    /// Sets the type of the channel.
    /// </summary>
    /// <param name="typeIndex">Type index.</param>
    public void SetChannelType (int typeIndex) {
        SetChannelType((ChannelType) typeIndex);
    }

    /// <summary>
    /// Sets the type of the channel.
    /// </summary>
    /// <param name="type">Type.</param>
    public void SetChannelType (ChannelType type) {
        // Keeps the part and swaps only the channel before reloading the sliders.
        this.channelType = type;
        colorEvaluator.targetChannel = channelType;

        presetPicker.OnSwatchClicked();

        UpdateHeader();
        LoadColor();
    }

    private void UpdateHeader () {
        // Clears every pointer, then lights the one tab in each row matching the current part and
        // channel by ordinal.
        textHeaderAdvance.text = titleAdvance;
        ClearTabs();
        partTabs[(int) colorType].TogglePointer(true);
        channelTabs[(int) channelType].TogglePointer(true);
    }

    /// <summary>
    /// Applies the color.
    /// </summary>
    public void ApplyColor () {
        // Skipped while LoadColor is setting the sliders.
        if (!loadingColor) {
            ApplyColor(targetColor);
        }
    }

    /// <summary>
    /// Applies the color.
    /// </summary>
    /// <param name="color">Color.</param>
    public void ApplyColor (Color color) {
        // The evaluator writes the part and channel it holds, then saves and refreshes the
        // preview.
        colorEvaluator.ApplyColor(color);
    }

    /// <summary>
    /// Loads the color.
    /// </summary>
    public void LoadColor () {
        Color color = colorEvaluator.GetTargetColor();

        // Setting the slider values fires their value-changed events; loadingColor keeps them from applying.
        loadingColor = true;
        sliderR.value = color.r;
        sliderG.value = color.g;
        sliderB.value = color.b;
        loadingColor = false;

        // For Overall these swatches show the torso profile.
        ColorProfile colorProfile = colorEvaluator.GetTargetColorProfile();
        colorPrimaryPreview.color = colorProfile.primary;
        colorSecondaryPreview.color = colorProfile.secondary;
        colorTertiaryPreview.color = colorProfile.tertiary;
        colorAccentPreview.color = colorProfile.accent;
        colorGlowPreview.color = colorProfile.glow;
    }

    /// <summary>
    /// Null entries in either tab array are skipped.
    /// </summary>
    private void ClearTabs () {
        foreach (NavigationTab tab in partTabs) {
            if (tab != null) {
                tab.TogglePointer(false);
            }
        }

        foreach (NavigationTab tab in channelTabs) {
            if (tab != null) {
                tab.TogglePointer(false);
            }
        }
    }

    private void ToggleMenus () {
        // Clicks the switch buttons rather than calling the Show methods, so their attached
        // listeners run; the basic view is checked first.
        if (colorMenuBasic.activeSelf) {
            buttonToAdvance.onClick.Invoke();
        } else if (colorMenuAdvance.activeSelf) {
            buttonToBasic.onClick.Invoke();
        }
    }

    private void NextTab () {
        // Clicks the next tab's button: BodyLegs (4) clicks partTabs[5], WeaponLeft; at WeaponBack
        // (8) nothing happens.
        int currentType = (int) colorType;
        if (currentType >= 0 && currentType < 8) {
            currentType = currentType + 1;
            partTabs[currentType].button.onClick.Invoke();
        }
    }

    private void PrevTab () {
        // Mirror of NextTab: BodyHead (1) clicks partTabs[0], Overall; at Overall (0) nothing
        // happens.
        int currentType = (int) colorType;
        if (currentType > 0 && currentType <= 8) {
            currentType = currentType - 1;
            partTabs[currentType].button.onClick.Invoke();
        }
    }

    /// <summary>
    /// Subscribes to input events.
    /// </summary>
    private void SubscribeBasic () {
        // Removing both sets first stops repeated opens from stacking duplicate handlers; removing
        // a handler that is not attached does nothing.
        UnsubscribeBasic();
        UnsubscribeAdvance();

        playerInput.onMoreInfo += ToggleMenus;
        // This method group makes a delegate bound to the same onClick event and method each time,
        // so the one built in the unsubscribe methods compares equal and -= removes it.
        playerInput.onCancel += buttonBack.onClick.Invoke;
    }

    /// <summary>
    /// Subscribes to input events.
    /// </summary>
    private void SubscribeAdvance () {
        UnsubscribeBasic();
        UnsubscribeAdvance();

        playerInput.onMoreInfo += ToggleMenus;
        playerInput.onCancel += buttonBack.onClick.Invoke;
        playerInput.onPageUp += PrevTab;
        playerInput.onPageDown += NextTab;
    }

    /// <summary>
    /// Unsubscribes to input events.
    /// </summary>
    private void UnsubscribeBasic () {
        playerInput.onMoreInfo -= ToggleMenus;
        playerInput.onCancel -= buttonBack.onClick.Invoke;
    }

    /// <summary>
    /// Unsubscribes to input events.
    /// </summary>
    private void UnsubscribeAdvance () {
        playerInput.onMoreInfo -= ToggleMenus;
        playerInput.onCancel -= buttonBack.onClick.Invoke;
        playerInput.onPageUp -= PrevTab;
        playerInput.onPageDown -= NextTab;
    }

    /// <summary>
    /// On enabled.
    /// </summary>
    void OnEnable () {
        // On re-enable, whichever view is active regains its input bindings and its initial
        // selection.
        if (firstItem != null) {
            StartCoroutine(OnSelectFirstItem(firstItem));
        }

        if (colorMenuBasic.activeInHierarchy) {
            SubscribeBasic();
            StartCoroutine(OnSelectFirstItem (firstItem));
        }

        if (colorMenuAdvance.activeInHierarchy) {
            SubscribeAdvance();
            StartCoroutine(OnSelectFirstItem (sliderR.gameObject));
        }
            
        // The preview rotator is reset and held still while the color menu is open.
        previewController.rotator.Reset();
        previewController.rotator.SetRotationEnabled(false);
    }

    /// <summary>
    /// On disabled.
    /// </summary>
    void OnDisable () {
        // Undoes OnEnable, so rotation resumes and no input handler stays attached while the menu
        // is disabled.
        previewController.rotator.SetRotationEnabled(true);
        UnsubscribeBasic();
        UnsubscribeAdvance();
    }

    /// <summary>
    /// On select the first item (ready for controller).
    /// </summary>
    /// <param name="obj">Object.</param>
    private IEnumerator OnSelectFirstItem (GameObject obj) {
        // Selection waits until the end of the current frame, after the views activated this frame
        // are set up.
        yield return new WaitForEndOfFrame();
        Utility.SelectButton(obj);
    }
}
