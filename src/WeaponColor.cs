/*
 * Applies a player's color scheme to a weapon's materials, particles, additive renderers and
 * trails, and briefly flashes the main renderers when the weapon is hit. Colorize reads five slots
 * from the array: 0 to 2 are primary, secondary and tertiary, 3 is accent and 4 is glow. The
 * transformable subclass passes the same scheme to each of its mode weapons. Hit restarts a short
 * coroutine that fades the shader flash power from 1 to 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeaponColor : WeaponComponent
{
    /* Unity Renderers */
    public List<Renderer> renderers;
    public List<ParticleSystem> particles;

    /* Multi-Renderers */
    public List<Renderer> addAccent;
    /// <summary>
    /// Unlike renderers and particles, addAccent, addGlow and trails are not replaced when null, so
    /// they must be assigned before Colorize runs.
    /// </summary>
    public List<Renderer> addGlow;
    public List<MeleeWeaponTrail> trails;

    public Color[] colorScheme;

    public virtual void Colorize(Color[] colorArray)
    {
        // A null or empty array leaves colorScheme and every material unchanged. Any other array
        // needs at least five entries, because indices 0 to 4 are read.
        if (colorArray == null || colorArray.Length <= 0)
        {
            return;
        }

        colorScheme = colorArray;

        //Renderer initializations.
        if (renderers == null)
        {
            renderers = new List<Renderer>();
        }
        if (particles == null)
        {
            particles = new List<ParticleSystem>();
        }

        //Colorize renderers with shaders that need colorizing.
        for (int i = 0; i < renderers.Count; i++)
        {
            if (renderers[i] == null)
                continue;

            for (int j = 0; j < renderers[i].materials.Length; j++)
            {
                // Renderer.materials returns instances owned by that renderer, so the colors
                // change this weapon only, not the shared material asset.
                Material mat = renderers[i].materials[j];

                mat.SetColor("_colPrimary", colorArray[0]);
                mat.SetColor("_colSecondary", colorArray[1]);
                mat.SetColor("_colTertiary", colorArray[2]);
                mat.SetColor("_colAccent", colorArray[3]);
                mat.SetColor("_colGlow", colorArray[4]);
            }
        }

        for (int i = 0; i < particles.Count; i++)
        {
            // Particles take the glow slot.
            particles[i].startColor = colorArray[4];
        }

        for (int i = 0; i < addAccent.Count; i++)
        {
            for (int j = 0; j < addAccent[i].materials.Length; j++)
            {
                addAccent[i].materials[j].SetColor("_Color", colorArray[3]);
                addAccent[i].materials[j].SetColor("_TintColor", colorArray[3]);
            }
        }

        for (int i = 0; i < addGlow.Count; i++)
        {
            for (int j = 0; j < addGlow[i].materials.Length; j++)
            {
                addGlow[i].materials[j].SetColor("_Color", colorArray[4]);
                addGlow[i].materials[j].SetColor("_TintColor", colorArray[4]);
            }
        }

        for (int i = 0; i < trails.Count; i++)
        {
            // The alpha of the trail's first color is saved and restored, so the trail head keeps
            // its transparency while every other value becomes the glow color.
            float transparency = trails[i]._colors[0].a;
            for (int j = 0; j < trails[i]._colors.Length; j++)
            {
                trails[i]._colors[j] = colorArray[4];
            }
            trails[i]._colors[0].a = transparency;
        }
    }

    /// <summary>
    /// Toggles visibility of all renderers with colorize components
    /// </summary>
    /// <param name="val"></param>
    public virtual void ToggleRenderers(bool val)
    {
        for (int i = 0; i < renderers.Count; i++)
        {
            if (renderers[i] != null)
                renderers[i].gameObject.SetActive(val);
        }
    }

    /// <summary>
    /// True while FlashRenderers is running. Hit uses it to stop a running flash first, so a new
    /// hit restarts the fade from full power.
    /// </summary>
    private bool isHit;

    public void Hit()
    {
        if (isHit)
        {
            // StopCoroutine with a name only stops coroutines that were started by name, which is
            // why StartCoroutine also uses the string.
            StopCoroutine("FlashRenderers");
        }

        StartCoroutine("FlashRenderers");
    }

    private IEnumerator FlashRenderers()
    {
        isHit = true;

        float time = 0.125f;
        float elapsedTime = 0;
        float startPower = 1;
        float endPower = 0;
        float currentPower = startPower;

        while (elapsedTime < time)
        {
            // The fade is linear: at 0.0625 s of the 0.125 s, the power is 0.5.
            currentPower = Mathf.Lerp(startPower, endPower, (elapsedTime / time));

            for (int i = 0; i < renderers.Count; i++)
            {
                if (renderers[i] == null)
                    continue;

                for (int j = 0; j < renderers[i].materials.Length; j++)
                {
                    Material mat = renderers[i].materials[j];
                    mat.SetFloat("_pwrFlash", currentPower);
                }
            }

            // Time advances by deltaTime, so the fade lasts about 0.125 s whatever the frame rate.
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // The loop exits before the fade reaches its end, so this final pass sets the power to
        // exactly 0.
        currentPower = endPower;

        for (int i = 0; i < renderers.Count; i++)
        {
            if (renderers[i] == null)
                continue;

            for (int j = 0; j < renderers[i].materials.Length; j++)
            {
                Material mat = renderers[i].materials[j];
                mat.SetFloat("_pwrFlash", currentPower);
            }
        }

        isHit = false;
    }
}

/// <summary>
/// WeaponColor for weapons with transformable and multi-weapons with different modes
/// </summary>
[RequireComponent(typeof(WeaponLogicTransformable))]
public class WeaponColorTransformable : WeaponColor
{
    public override void Colorize(Color[] colorArray)
    {
        base.Colorize(colorArray);

        // Each weapon in modes is colored with the same array, after this weapon's own renderers.
        WeaponLogicTransformable transformable = gameObject.GetComponent<WeaponLogicTransformable>();

        foreach (WeaponBase mode in transformable.modes)
        {
            WeaponColor modeColor = mode.Get<WeaponColor>();

            if (modeColor != null)
            {
                modeColor.Colorize(colorArray);
            }
        }
    }
}
