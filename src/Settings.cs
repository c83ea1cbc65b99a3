/*
 * Read-only static access to saved options. Gameplay flags and control values come straight from
 * PlayerPrefs, using the keys GameplaySettingsIndex writes. Volumes come from the audio section of
 * Profile.Instance. Each getter reads again on every access, so values saved elsewhere are seen at
 * once.
 */
using UnityEngine;

public static class Settings
{

    public static bool Subtitles
    {
        // Only a stored 1 reads as true; any other value is false. A missing key uses the default
        // given in each getter.
        get { return PlayerPrefs.GetInt("Settings.indexSubtitles", 1) == 1; }
    }

    public static bool SkipIntros
    {
        get { return PlayerPrefs.GetInt("Settings.indexSkipIntros", 0) == 1; }
    }

    public static bool AutoLockOnStart
    {
        get { return PlayerPrefs.GetInt("Settings.indexAutoLockOnStart", 1) == 1; }
    }

    public static bool AlternateCameraOffset
    {
        get { return PlayerPrefs.GetInt("Settings.indexAlternateCameraOffset", 0) == 1; }
    }

    public static bool CameraSmoothingLook
    {
        get { return PlayerPrefs.GetInt("Settings.indexCameraSmoothingLook", 1) == 1; }
    }

    public static bool CameraSmoothingFollow
    {
        get { return PlayerPrefs.GetInt("Settings.indexCameraSmoothingFollow", 1) == 1; }
    }

    //Audio
    public static float MasterVolume
    {
        // Volumes are read from the profile, not from PlayerPrefs.
        get { return Profile.Instance.audio.masterVolume; }
    }

    public static float MusicVolume
    {
        get { return Profile.Instance.audio.bgmVolume; }
    }

    public static float EffectVolume
    {
        get { return Profile.Instance.audio.sfxVolume; }
    }

    public static float VoiceVolume
    {
        get { return Profile.Instance.audio.voiceVolume; }
    }

    public static float MouseSensitivity
    {
        // Mouse sensitivity is stored as a float and is 10 when missing.
        get { return PlayerPrefs.GetFloat("Settings.mouseSensitivity", 10F); }
    }

    public static int GamepadControlMode
    {
        get { return PlayerPrefs.GetInt("Settings.indexControlMode", 0); }
    }

    public static string GamepadControlName
    {
        get { return GetGamepadControlName(GamepadControlMode); }
    }

    /// <summary>
    /// Maps 0, 1 and 2 to the three layout names, and any other index to the first.
    /// GetGamepadControlIndex falls back to 0 for an unknown name, so valid values convert back and
    /// forth unchanged.
    /// </summary>
    public static string GetGamepadControlName(int index)
    {
        switch (index)
        {
            case 0:  return "GamepadA";
            case 1:  return "GamepadB";
            case 2:  return "GamepadC";
        }
        return "GamepadA";
    }

    public static int GetGamepadControlIndex(string layout)
    {
        switch (layout)
        {
            case "GamepadA": return 0;
            case "GamepadB": return 1;
            case "GamepadC": return 2;
        }
        return 0;
    }
}
