/*
 * Holds six integer gameplay options and moves them to and from PlayerPrefs under keys that start
 * with "Settings.". SaveToPrefs writes all six and then flushes. LoadFromPrefs reads them back,
 * using a default for each key that is missing. Settings reads the same keys as booleans.
 */
using UnityEngine;

/// <summary>
/// Each field holds 0 or 1, because Settings treats only a stored 1 as on.
/// </summary>
public class GameplaySettingsIndex : ScriptableObject
{

    public int indexSubtitles;
    public int indexSkipIntros;
    public int indexAutoLockOnStart;
    public int indexAlternateCameraOffset;
    public int indexCameraSmoothingLook;
    public int indexCameraSmoothingFollow;

    #region PlayerPrefs
    public void SaveToPrefs()
    {
        PlayerPrefs.SetInt("Settings.indexSubtitles", indexSubtitles);
        PlayerPrefs.SetInt("Settings.indexSkipIntros", indexSkipIntros);
        PlayerPrefs.SetInt("Settings.indexAutoLockOnStart", indexAutoLockOnStart);

        PlayerPrefs.SetInt("Settings.indexAlternateCameraOffset", indexAlternateCameraOffset);
        PlayerPrefs.SetInt("Settings.indexCameraSmoothingLook", indexCameraSmoothingLook);
        PlayerPrefs.SetInt("Settings.indexCameraSmoothingFollow", indexCameraSmoothingFollow);

        // This writes the pending keys to disk now instead of waiting for a normal quit.
        PlayerPrefs.Save();
    }

    public void LoadFromPrefs()
    {
        indexSubtitles = PlayerPrefs.GetInt("Settings.indexSubtitles", 0);
        indexSkipIntros = PlayerPrefs.GetInt("Settings.indexSkipIntros", 0);
        // Missing keys give 0, except auto-lock and the two camera smoothing options, which give
        // 1.
        indexAutoLockOnStart = PlayerPrefs.GetInt("Settings.indexAutoLockOnStart", 1);
        indexAlternateCameraOffset = PlayerPrefs.GetInt("Settings.indexAlternateCameraOffset", 0);
        indexCameraSmoothingLook = PlayerPrefs.GetInt("Settings.indexCameraSmoothingLook", 1);
        indexCameraSmoothingFollow = PlayerPrefs.GetInt("Settings.indexCameraSmoothingFollow", 1);
    }
    #endregion
}
