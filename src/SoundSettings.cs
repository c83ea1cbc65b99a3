using UnityEngine;

/// <summary>
/// Sound options panel: one slider per channel edits the profile's volumes, and every change is
/// saved at once.
/// </summary>
public class SoundSettings : MonoBehaviour
{
    [Header("Options")]
    public SliderInputFieldCombo sliderMaster;
    public SliderInputFieldCombo sliderMusic;
    public SliderInputFieldCombo sliderEffects;
    public SliderInputFieldCombo sliderVoice;

    private void Awake()
    {
        sliderMaster.onChangeValue += OnChangeMaster;
        sliderMusic.onChangeValue += OnChangeMusic;
        sliderEffects.onChangeValue += OnChangeEffects;
        sliderVoice.onChangeValue += OnChangeVoice;
    }

    private void OnEnable()
    {
        LoadSettings();
    }

    /// <summary>
    /// Reloads the saved volumes into the profile, which applies them to the audio sources, and
    /// shows the unscaled values on the sliders.
    /// </summary>
    public void LoadSettings()
    {
        ProfileAudio audio = Profile.Instance.audio;
        audio.Load();

        // Each SetValue reports back through onChangeValue, which stores the same value again.
        sliderMaster.SetValue(audio.masterVolume);
        sliderMusic.SetValue(audio.bgmVolumeRaw);
        sliderEffects.SetValue(audio.sfxVolumeRaw);
        sliderVoice.SetValue(audio.voiceVolumeRaw);
    }

    private void OnChangeMaster(float value)
    {
        Profile.Instance.audio.masterVolume = value;
        SaveSettings();
    }

    private void OnChangeMusic(float value)
    {
        Profile.Instance.audio.bgmVolume = value;
        SaveSettings();
    }

    private void OnChangeEffects(float value)
    {
        Profile.Instance.audio.sfxVolume = value;
        SaveSettings();
    }

    private void OnChangeVoice(float value)
    {
        Profile.Instance.audio.voiceVolume = value;
        SaveSettings();
    }

    public void SaveSettings()
    {
        Profile.Instance.audio.Save();
        PlayerPrefs.Save();
    }
}
