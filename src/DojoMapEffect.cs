/*
 * Tints the dojo level with one random color on Awake. Fog, skybox tint, directional light, floor
 * glow and particle start colors take it unchanged, while ambient light takes a desaturated copy.
 */
using UnityEngine;

public class DojoMapEffect : MapEffect
{
    [SerializeField]
    Color[] possibleColors;
    [SerializeField]
    Light directionalLight;
    [SerializeField]
    Renderer dojoFloor;
    [SerializeField]
    ParticleSystem[] particles;
    [SerializeField]
    Material skybox;

    [SerializeField]
    float subSaturation = .75f;


    void Awake()
    {
        ApplyMapEffects();
    }

    public override void ApplyMapEffects()
    {
        ChangeMapColor();
    }

    void ChangeMapColor()
    {
        // The integer overload excludes the upper bound, so every index can be picked;
        // possibleColors needs at least one entry.
        int randNum = Random.Range(0, possibleColors.Length);
        Color choiceColor = possibleColors [randNum];

        float hue;
        float saturation;
        float value;
        Color.RGBToHSV(choiceColor, out hue, out saturation, out value);

        // Only saturation is scaled: a color at saturation 0.8 with the default 0.75 ends at 0.6,
        // with the same hue and value.
        saturation *= subSaturation;
        Color subbedColor = Color.HSVToRGB(hue, saturation, value);

        RenderSettings.fogColor = choiceColor;
        RenderSettings.skybox.SetColor("_Tint", (choiceColor));
        RenderSettings.ambientLight = (subbedColor);
        directionalLight.color = (choiceColor);
        dojoFloor.material.SetColor("_MKGlowColor", (choiceColor));

        for (int i = 0; i < particles.Length; i++)
        {
            particles [i].startColor = (choiceColor);
        }
    }
}
