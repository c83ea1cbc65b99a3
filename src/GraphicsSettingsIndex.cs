/*
 * Holds eleven list positions that describe one graphics configuration. It serves both as a preset
 * asset made from the editor menu and as the runtime scratch copy. CopyValues lays a preset over
 * another instance. SaveToPrefs and LoadFromPrefs persist every field under keys that start with
 * "Settings.".
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Archangel/Settings/Graphics Settings Preset")]
public class GraphicsSettingsIndex : ScriptableObject
{

    /// <summary>
    /// Each value is a position in the matching OptionsTrigger list, not the engine value itself;
    /// GraphicsSettings maps positions to engine values through the controls.
    /// </summary>
    public int indexPreset = 0;
    public int indexResolution = 0;
    public int indexFullscreen;
    public int indexTexture;
    public int indexAnisotropicFiltering;
    public int indexShadows;
    public int indexShadowResolution;
    public int indexShadowDistance;
    public int indexAntiAliasing;
    public int indexVsync;
    public int indexSoftParticles;

    /// <summary>
    /// Copies nine of the eleven fields. Resolution and fullscreen are skipped, so applying a
    /// preset or the default setting keeps the current display choices.
    /// </summary>
    public void CopyValues(GraphicsSettingsIndex other)
    {
        indexPreset = other.indexPreset;
        indexTexture = other.indexTexture;
        indexAnisotropicFiltering = other.indexAnisotropicFiltering;
        indexShadows = other.indexShadows;
        indexShadowResolution = other.indexShadowResolution;
        indexShadowDistance = other.indexShadowDistance;
        indexAntiAliasing = other.indexAntiAliasing;
        indexVsync = other.indexVsync;
        indexSoftParticles = other.indexSoftParticles;
    }

    #region Loading and Saving
    public void SaveToPrefs()
    {
        PlayerPrefs.SetInt("Settings.indexPreset", indexPreset);
        PlayerPrefs.SetInt("Settings.indexResolution", indexResolution);
        PlayerPrefs.SetInt("Settings.indexFullscreen", indexFullscreen);
        PlayerPrefs.SetInt("Settings.indexTexture", indexTexture);
        PlayerPrefs.SetInt("Settings.indexAnisotropicFiltering", indexAnisotropicFiltering);
        PlayerPrefs.SetInt("Settings.indexShadows", indexShadows);
        PlayerPrefs.SetInt("Settings.indexShadowResolution", indexShadowResolution);
        PlayerPrefs.SetInt("Settings.indexShadowDistance", indexShadowDistance);
        PlayerPrefs.SetInt("Settings.indexAntiAliasing", indexAntiAliasing);
        PlayerPrefs.SetInt("Settings.indexVsync", indexVsync);
        PlayerPrefs.SetInt("Settings.indexSoftParticles", indexSoftParticles);
        // This writes the keys to disk at once instead of waiting for a normal quit.
        PlayerPrefs.Save();
    }

    public void LoadFromPrefs()
    {
        indexPreset = PlayerPrefs.GetInt("Settings.indexPreset", 0);
        // -1 is the first-run marker. GraphicsSettings.LoadSettings treats it as "no saved
        // configuration" and fills in the defaults and the native resolution.
        indexResolution = PlayerPrefs.GetInt("Settings.indexResolution", -1);
        indexFullscreen = PlayerPrefs.GetInt("Settings.indexFullscreen", 0);
        indexTexture = PlayerPrefs.GetInt("Settings.indexTexture", 0);
        indexAnisotropicFiltering = PlayerPrefs.GetInt("Settings.indexAnisotropicFiltering", 0);
        indexShadows = PlayerPrefs.GetInt("Settings.indexShadows", 0);
        indexShadowResolution = PlayerPrefs.GetInt("Settings.indexShadowResolution", 0);
        indexShadowDistance = PlayerPrefs.GetInt("Settings.indexShadowDistance", 0);
        indexAntiAliasing = PlayerPrefs.GetInt("Settings.indexAntiAliasing", 0);
        indexVsync = PlayerPrefs.GetInt("Settings.indexVsync", 0);
        indexSoftParticles = PlayerPrefs.GetInt("Settings.indexSoftParticles", 0);
    }
    #endregion
}
