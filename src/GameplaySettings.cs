/*
 * Keeps six option cyclers in step with a GameplaySettingsIndex asset. Each time the panel is
 * enabled, the stored settings are read from prefs and each cycler is moved to its stored index.
 * Each cycler change then writes its index into the asset and saves all of it at once. Unity calls
 * OnEnable before Start, so the settings are already loaded when Start subscribes the change
 * handlers.
 */
using UnityEngine;

/// <summary>
/// Gameplay options panel. Each cycler edits one GameplaySettingsIndex value (0 off, 1 on), which
/// is saved at once, since Settings reads the keys live.
/// </summary>
public class GameplaySettings : MonoBehaviour
{
    [Header("Options")]
    public OptionsTrigger optionSubtitles;
    public OptionsTrigger optionSkipIntros;
    public OptionsTrigger optionAutoLockOnStart;
    public OptionsTrigger optionAlternateCameraOffset;
    public OptionsTrigger optionCameraSmoothingLook;
    public OptionsTrigger optionCameraSmoothingFollow;

    /// <summary>
    /// Created by the first LoadSettings and then kept, so later enables reuse the same instance
    /// instead of making a new ScriptableObject.
    /// </summary>
    private GameplaySettingsIndex tempSettings;

    private void Start()
    {
        optionSubtitles.onChangeValue += OnChangeSubtitles;
        optionSkipIntros.onChangeValue += OnChangeSkipIntros;
        optionAutoLockOnStart.onChangeValue += OnChangeAutoLockOnStart;
        optionAlternateCameraOffset.onChangeValue += OnChangeAlternateCameraOffset;
        optionCameraSmoothingLook.onChangeValue += OnChangeCameraSmoothingLook;
        optionCameraSmoothingFollow.onChangeValue += OnChangeCameraSmoothingFollow;
    }

    private void OnEnable()
    {
        LoadSettings();
    }

    #region Changes
    /// <summary>
    /// Each handler stores the cycler's index, not its value argument, so what gets saved is the
    /// position in the cycler's list.
    /// </summary>
    private void OnChangeSubtitles(int index, int value)
    {
        tempSettings.indexSubtitles = index;
        SaveSettings();
    }

    private void OnChangeSkipIntros(int index, int value)
    {
        tempSettings.indexSkipIntros = index;
        SaveSettings();
    }

    private void OnChangeAutoLockOnStart(int index, int value)
    {
        tempSettings.indexAutoLockOnStart = index;
        SaveSettings();
    }

    private void OnChangeAlternateCameraOffset(int index, int value)
    {
        tempSettings.indexAlternateCameraOffset = index;
        SaveSettings();
    }

    private void OnChangeCameraSmoothingLook(int index, int value)
    {
        tempSettings.indexCameraSmoothingLook = index;
        SaveSettings();
    }

    private void OnChangeCameraSmoothingFollow(int index, int value)
    {
        tempSettings.indexCameraSmoothingFollow = index;
        SaveSettings();
    }
    #endregion

    #region Loading and Saving
    public void LoadSettings()
    {
        if (tempSettings == null)
            tempSettings = ScriptableObject.CreateInstance<GameplaySettingsIndex>();

        // Overwrites every index with the stored values before the cyclers are set, so reopening
        // the panel shows what is in prefs.
        tempSettings.LoadFromPrefs();

        optionSubtitles.SetIndex(tempSettings.indexSubtitles);
        optionSkipIntros.SetIndex(tempSettings.indexSkipIntros);
        optionAutoLockOnStart.SetIndex(tempSettings.indexAutoLockOnStart);
        optionAlternateCameraOffset.SetIndex(tempSettings.indexAlternateCameraOffset);
        optionCameraSmoothingLook.SetIndex(tempSettings.indexCameraSmoothingLook);
        optionCameraSmoothingFollow.SetIndex(tempSettings.indexCameraSmoothingFollow);
    }

    public void SaveSettings()
    {
        tempSettings.SaveToPrefs();
    }
    #endregion
}
