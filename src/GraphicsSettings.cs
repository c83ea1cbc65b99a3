/*
 * Drives the graphics options panel. Each OptionsTrigger reports its choice into a scratch
 * GraphicsSettingsIndex, which is saved through PlayerPrefs and pushed to Screen and
 * QualitySettings when applied. Start attaches the handlers, creates the scratch object and then
 * calls LoadSettings before UpdateUI, so the controls show the stored values. Picking a preset
 * copies that preset's values in, and changing any other option moves the preset to the custom
 * slot. Preset and anti-aliasing changes take the save-and-restart path, and other changes are
 * applied at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class GraphicsSettings : MonoBehaviour
{

    /// <summary>
    /// This is the position of the custom entry in the preset list. UpdateUI skips the copy when
    /// indexPreset equals it, so presets is never indexed with this value there.
    /// </summary>
    public const int CustomPresetIndex = 5;

    /// <summary>
    /// Widths and heights indexed by indexResolution. UseNativeResolution stops at the first entry
    /// wider than the screen, so the list is read as sorted by ascending width.
    /// </summary>
    public Vector2[] supportedResolutions;
    /// <summary>
    /// Indexed by indexPreset. UpdateUI copies the chosen entry over the scratch values.
    /// </summary>
    public GraphicsSettingsIndex[] presets;
    public GraphicsSettingsIndex defaultSetting;
    public GameObject panelSaveChanges;
    public GameObject panelNeedsRestart;

    public GameObject buttonApply;
    public GameObject selectableApply;

    [Header("Options")]
    public OptionsTrigger optionPreset;
    public OptionsTrigger optionResolution;
    public OptionsTrigger optionFullscreen;
    public OptionsTrigger optionTexture;
    public OptionsTrigger optionAnisotropicFiltering;
    public OptionsTrigger optionShadows;
    public OptionsTrigger optionShadowResolution;
    public OptionsTrigger optionShadowDistance;
    public OptionsTrigger optionAntiAliasing;
    public OptionsTrigger optionVsync;
    public OptionsTrigger optionSoftParticles;

    /// <summary>
    /// Scratch settings that the change handlers edit and that UpdateUI, ApplySettings and
    /// SaveSettings read. Start creates it, or LoadSettings creates it if it is still null.
    /// </summary>
    private GraphicsSettingsIndex tempSettings;

    //This config cannot be changed without needing a restart of the app.
    private bool hasExpensiveChange;

    private void Start()
    {
        optionPreset.onChangeValue += OnChangePreset;
        optionResolution.onChangeValue += OnChangeResolution;
        optionFullscreen.onChangeValue += OnChangeFullscreen;
        optionTexture.onChangeValue += OnChangeTexture;
        optionAnisotropicFiltering.onChangeValue += OnChangeAnisotropicFiltering;
        optionShadows.onChangeValue += OnChangeShadows;
        optionShadowResolution.onChangeValue += OnChangeShadowResolution;
        optionShadowDistance.onChangeValue += OnChangeShadowDistance;
        optionAntiAliasing.onChangeValue += OnChangeAntiAliasing;
        optionVsync.onChangeValue += OnChangeVsync;
        optionSoftParticles.onChangeValue += OnChangeSoftParticles;

        tempSettings = ScriptableObject.CreateInstance<GraphicsSettingsIndex>();
        LoadSettings();
        UpdateUI();
    }

    #region Auto-Select Preset
    /// <summary>
    /// Only the preset index is stored here; UpdateUI then copies that preset's values over the
    /// other fields. A preset change also sets the restart flag, and in the code shown that flag is
    /// only ever set to true, never cleared.
    /// </summary>
    private void OnChangePreset(int index, int value)
    {
        tempSettings.indexPreset = index;
        hasExpensiveChange = true;
        UpdateUI();
    }

    /// <summary>
    /// Each per-option handler stores the new list position and marks the preset as custom, so
    /// UpdateUI keeps the hand-picked values. Example: choosing shadow entry 2 while preset 1 is
    /// active leaves indexPreset at 5 and indexShadows at 2.
    /// </summary>
    private void OnChangeResolution(int index, int value)
    {
        tempSettings.indexResolution = index;
        tempSettings.indexPreset = CustomPresetIndex;
        UpdateUI();
    }

    private void OnChangeFullscreen(int index, int value)
    {
        tempSettings.indexFullscreen = index;
        tempSettings.indexPreset = CustomPresetIndex;
        UpdateUI();
    }

    private void OnChangeTexture(int index, int value)
    {
        tempSettings.indexTexture = index;
        tempSettings.indexPreset = CustomPresetIndex;
        UpdateUI();
    }

    private void OnChangeAnisotropicFiltering(int index, int value)
    {
        tempSettings.indexAnisotropicFiltering = index;
        tempSettings.indexPreset = CustomPresetIndex;
        UpdateUI();
    }

    private void OnChangeShadows(int index, int value)
    {
        tempSettings.indexShadows = index;
        tempSettings.indexPreset = CustomPresetIndex;
        UpdateUI();
    }

    private void OnChangeShadowResolution(int index, int value)
    {
        tempSettings.indexShadowResolution = index;
        tempSettings.indexPreset = CustomPresetIndex;
        UpdateUI();
    }

    private void OnChangeShadowDistance(int index, int value)
    {
        tempSettings.indexShadowDistance = index;
        tempSettings.indexPreset = CustomPresetIndex;
        UpdateUI();
    }

    private void OnChangeAntiAliasing(int index, int value)
    {
        tempSettings.indexAntiAliasing = index;
        tempSettings.indexPreset = CustomPresetIndex;
        // Anti-aliasing is the only per-option change that, like a preset change, sends
        // ApplySettings down the save-and-restart path.
        hasExpensiveChange = true;
        UpdateUI();
    }

    private void OnChangeVsync(int index, int value)
    {
        tempSettings.indexVsync = index;
        tempSettings.indexPreset = CustomPresetIndex;
        UpdateUI();
    }

    private void OnChangeSoftParticles(int index, int value)
    {
        tempSettings.indexSoftParticles = index;
        tempSettings.indexPreset = CustomPresetIndex;
        UpdateUI();
    }
    #endregion

    /// <summary>
    /// Re-derives the values from the chosen preset before refreshing the controls. CopyValues
    /// leaves resolution and fullscreen alone, so a preset switch keeps them. SetIndex clamps each
    /// index into its control's range.
    /// </summary>
    private void UpdateUI()
    {
        if (tempSettings.indexPreset != CustomPresetIndex)
        {
            tempSettings.CopyValues(presets[tempSettings.indexPreset]);
        }

        optionPreset.SetIndex(tempSettings.indexPreset);
        optionResolution.SetIndex(tempSettings.indexResolution);
        optionFullscreen.SetIndex(tempSettings.indexFullscreen);
        optionTexture.SetIndex(tempSettings.indexTexture);
        optionAnisotropicFiltering.SetIndex(tempSettings.indexAnisotropicFiltering);
        optionShadows.SetIndex(tempSettings.indexShadows);
        optionShadowResolution.SetIndex(tempSettings.indexShadowResolution);
        optionShadowDistance.SetIndex(tempSettings.indexShadowDistance);
        optionAntiAliasing.SetIndex(tempSettings.indexAntiAliasing);
        optionVsync.SetIndex(tempSettings.indexVsync);
        optionSoftParticles.SetIndex(tempSettings.indexSoftParticles);
    }

    public void ApplySettingsDelayed(float delayTime)
    {
        // Controllers stay off until ApplySettings runs so no input lands while the save panel is
        // shown.
        foreach (Controller controller in ReInput.controllers.Controllers)
        {
            controller.enabled = false;
        }

        panelSaveChanges.SetActive(true);
        // setIgnoreTimeScale makes the delay count real time, so the apply still fires while
        // timeScale is 0.
        LeanTween.delayedCall(delayTime, ApplySettings).setIgnoreTimeScale(true);
    }

    /// <summary>
    /// Controllers are turned back on first. Then it either only saves and asks for a restart, or
    /// it applies the values live and saves.
    /// </summary>
    public void ApplySettings()
    {
        foreach (Controller controller in ReInput.controllers.Controllers)
        {
            controller.enabled = true;
        }

        if (hasExpensiveChange)
        {
            SaveSettings();
            panelSaveChanges.SetActive(false);
            panelNeedsRestart.SetActive(true);
        }
        else
        {
            // Resolution and fullscreen come from the scratch indices, with fullscreen index 1
            // meaning fullscreen. The quality values below come from each control's mapped
            // actualValues entry instead.
            Vector2 targetResolution = supportedResolutions[tempSettings.indexResolution];
            Screen.SetResolution((int)targetResolution.x, (int)targetResolution.y, tempSettings.indexFullscreen == 1);
            QualitySettings.masterTextureLimit = optionTexture.Value;
            QualitySettings.anisotropicFiltering = (AnisotropicFiltering)optionAnisotropicFiltering.Value;
            QualitySettings.shadows = (ShadowQuality)optionShadows.Value;
            QualitySettings.shadowResolution = (ShadowResolution)optionShadowResolution.Value;
            QualitySettings.shadowDistance = optionShadowDistance.Value;
            QualitySettings.antiAliasing = optionAntiAliasing.Value;
            QualitySettings.vSyncCount = optionVsync.Value;
            // Soft particles are on only when the mapped value is 1.
            QualitySettings.softParticles = optionSoftParticles.Value == 1;

            SaveSettings();
            panelSaveChanges.SetActive(false);

            // Selection is restored after a frame so the UI has settled before focus moves; at
            // start-up (OptionsPopup.ApplySettings) the panel is hidden and nothing is selected.
            if (gameObject.activeInHierarchy)
                StartCoroutine(OnSelectButton(selectableApply));
        }
    }

    #region Restart Button
    public void RestartApplication()
    {
        Utility.RestartApplication();
    }
    #endregion

    #region Loading and Saving
    /// <summary>
    /// Reads the stored indices into the scratch object and shows them on the controls without
    /// re-deriving preset values. A stored resolution of -1, which is the LoadFromPrefs default,
    /// marks that nothing has been saved yet.
    /// </summary>
    public void LoadSettings()
    {
        if (tempSettings == null)
            tempSettings = ScriptableObject.CreateInstance<GraphicsSettingsIndex>();

        tempSettings.LoadFromPrefs();

        //Now we load the actual config to use
        if (tempSettings.indexResolution == -1)
        {
            //Configs have never been loaded
            UseDefaultSettings();
            // This runs after UseDefaultSettings because CopyValues does not touch resolution or
            // fullscreen, and this call sets both.
            UseNativeResolution();
        }

        optionPreset.SetIndex(tempSettings.indexPreset);
        optionResolution.SetIndex(tempSettings.indexResolution);
        optionFullscreen.SetIndex(tempSettings.indexFullscreen);
        optionTexture.SetIndex(tempSettings.indexTexture);
        optionAnisotropicFiltering.SetIndex(tempSettings.indexAnisotropicFiltering);
        optionShadows.SetIndex(tempSettings.indexShadows);
        optionShadowResolution.SetIndex(tempSettings.indexShadowResolution);
        optionShadowDistance.SetIndex(tempSettings.indexShadowDistance);
        optionAntiAliasing.SetIndex(tempSettings.indexAntiAliasing);
        optionVsync.SetIndex(tempSettings.indexVsync);
        optionSoftParticles.SetIndex(tempSettings.indexSoftParticles);
    }

    public void SaveSettings()
    {
        tempSettings.SaveToPrefs();
    }
    #endregion

    /// <summary>
    /// Picks the last entry whose width is at most Screen.width, stopping at the first wider one.
    /// Example: with widths 1280, 1920 and 2560 and a screen width of 1920, the index is 1. If the
    /// first entry is already wider, the index stays -1, and SetIndex shows entry 0 on the control.
    /// </summary>
    private void UseNativeResolution()
    {
        int nativeResIndex = -1;
        for (int i = 0; i < supportedResolutions.Length; i++)
        {
            Vector2 currentResolution = supportedResolutions[i];
            float nativeResolution = Screen.width;

            if (currentResolution.x <= nativeResolution)
            {
                nativeResIndex = i;
            }
            else
            {
                break;
            }
        }
        tempSettings.indexResolution = nativeResIndex;
        // A first run always starts in fullscreen.
        tempSettings.indexFullscreen = 1;
    }

    private void UseDefaultSettings()
    {
        tempSettings.CopyValues(defaultSetting);
    }

    /// <summary>
    /// The apply button is shown only while this panel is active. Focus moves to the resolution
    /// control after the frame ends.
    /// </summary>
    private void OnEnable()
    {
        buttonApply.SetActive(true);
        StartCoroutine(OnSelectButton(optionResolution.gameObject));
    }

    private void OnDisable()
    {
        buttonApply.SetActive(false);
    }

    /// <summary>
    /// Waiting for the end of the frame lets everything activated in this frame finish before the
    /// selection changes.
    /// </summary>
    private IEnumerator OnSelectButton(GameObject obj)
    {
        yield return new WaitForEndOfFrame();
        Utility.SelectButton(obj);
    }
}
