/*
 * Writes colors into the mech profile that the sibling GarageMechEquipEvaluator currently targets,
 * and reads them back for the color menu. targetPart chooses which ColorProfile a single-color
 * call touches, and targetChannel chooses which of its five colors. Both are set from outside. The
 * Overall part spreads writes across the four body parts and four weapon slots, but reads come
 * from the torso. Each public write saves through Profile.Instance and refreshes the
 * GarageMechPreview. Both component references are fetched in Start, so a call made before Start
 * has run dereferences null.
 */
using UnityEngine;

/**************************************************************
* GarageMechColorEvaluator
* A class that evaluates a color profile to a mech.
**************************************************************/
public class GarageMechColorEvaluator : MonoBehaviour {

    /* ---------- FIELDS ---------- */
    private GarageMechEquipEvaluator equipEvaluator;
    private GarageMechPreview mechPreview;

    /// <summary>
    /// Chooses the ColorProfile of the target mech that the single-color methods read and write;
    /// GarageMechColorMenu.SetColorType assigns it together with targetChannel.
    /// </summary>
    [HideInInspector]
    public GarageMechColorMenu.ColorType targetPart;
    /// <summary>
    /// Chooses which of the five colors (primary, secondary, tertiary, accent, glow) inside the
    /// chosen ColorProfile is read or written.
    /// </summary>
    [HideInInspector]
    public GarageMechColorMenu.ChannelType targetChannel;

    /* ---------- METHODS ---------- */
    private void Start () {
        // GetComponent searches only this GameObject, so the equip evaluator and the preview must
        // be attached beside this component.
        equipEvaluator = GetComponent<GarageMechEquipEvaluator>();
        mechPreview = GetComponent<GarageMechPreview>();
    }

    /// <summary>
    /// Copies a whole preset onto all eight parts and ignores both targetPart and targetChannel, so
    /// head, torso, arms, legs and the four weapon slots all end up with the preset's five colors.
    /// </summary>
    public void ApplyColor (ColorProfile colorProfile) {
        ApplyColor (ref equipEvaluator.targetProfile.body.headColor, colorProfile);
        ApplyColor (ref equipEvaluator.targetProfile.body.torsoColor, colorProfile);
        ApplyColor (ref equipEvaluator.targetProfile.body.armsColor, colorProfile);
        ApplyColor (ref equipEvaluator.targetProfile.body.legsColor, colorProfile);

        ApplyColor (ref equipEvaluator.targetProfile.weapons.leftColor, colorProfile);
        ApplyColor (ref equipEvaluator.targetProfile.weapons.rightColor, colorProfile);
        ApplyColor (ref equipEvaluator.targetProfile.weapons.shoulderColor, colorProfile);
        ApplyColor (ref equipEvaluator.targetProfile.weapons.backColor, colorProfile);

        // Persists the new colors, then redraws the preview so they show.
        Profile.Instance.Save();
        mechPreview.Refresh();
    }

    /// <summary>
    /// Writes one color into the current channel of the part chosen by targetPart; Overall writes
    /// it into that channel of all eight parts. A targetPart matching no case writes nothing, but
    /// the preview is still refreshed and the profile saved.
    /// </summary>
    public void ApplyColor (Color color) {
        if (targetPart == GarageMechColorMenu.ColorType.Overall) {
            ApplyColor (ref equipEvaluator.targetProfile.body.headColor, color);
            ApplyColor (ref equipEvaluator.targetProfile.body.torsoColor, color);
            ApplyColor (ref equipEvaluator.targetProfile.body.armsColor, color);
            ApplyColor (ref equipEvaluator.targetProfile.body.legsColor, color);

            ApplyColor (ref equipEvaluator.targetProfile.weapons.leftColor, color);
            ApplyColor (ref equipEvaluator.targetProfile.weapons.rightColor, color);
            ApplyColor (ref equipEvaluator.targetProfile.weapons.shoulderColor, color);
            ApplyColor (ref equipEvaluator.targetProfile.weapons.backColor, color);
        } else if (targetPart == GarageMechColorMenu.ColorType.BodyHead) {
            ApplyColor (ref equipEvaluator.targetProfile.body.headColor, color);
        } else if (targetPart == GarageMechColorMenu.ColorType.BodyTorso) {
            ApplyColor (ref equipEvaluator.targetProfile.body.torsoColor, color);
        } else if (targetPart == GarageMechColorMenu.ColorType.BodyArms) {
            ApplyColor (ref equipEvaluator.targetProfile.body.armsColor, color);
        } else if (targetPart == GarageMechColorMenu.ColorType.BodyLegs) { 
            ApplyColor (ref equipEvaluator.targetProfile.body.legsColor, color);
        } else if (targetPart == GarageMechColorMenu.ColorType.WeaponLeft) { 
            ApplyColor (ref equipEvaluator.targetProfile.weapons.leftColor, color);
        } else if (targetPart == GarageMechColorMenu.ColorType.WeaponRight) { 
            ApplyColor (ref equipEvaluator.targetProfile.weapons.rightColor, color);
        } else if (targetPart == GarageMechColorMenu.ColorType.WeaponShoulder) { 
            ApplyColor (ref equipEvaluator.targetProfile.weapons.shoulderColor, color);
        } else if (targetPart == GarageMechColorMenu.ColorType.WeaponBack) { 
            ApplyColor (ref equipEvaluator.targetProfile.weapons.backColor, color);
        }
            
        mechPreview.Refresh();
        Profile.Instance.Save();
    }

    /// <summary>
    /// Sets only the field picked by targetChannel, and an unmatched channel leaves the profile
    /// unchanged. Passing by ref makes the write land in the stored field itself, whether
    /// ColorProfile is a struct or a class.
    /// </summary>
    private void ApplyColor (ref ColorProfile colorProfile, Color color) {
        if (targetChannel == GarageMechColorMenu.ChannelType.Primary) {
            colorProfile.primary = color;
        } else if (targetChannel == GarageMechColorMenu.ChannelType.Secondary) {
            colorProfile.secondary = color;
        } else if (targetChannel == GarageMechColorMenu.ChannelType.Tertiary) {
            colorProfile.tertiary = color;
        } else if (targetChannel == GarageMechColorMenu.ChannelType.Accent) {
            colorProfile.accent = color;
        } else if (targetChannel == GarageMechColorMenu.ChannelType.Glow) {
            colorProfile.glow = color;
        }
    }

    /// <summary>
    /// Copies the five channels one by one into the referenced profile rather than replacing it.
    /// </summary>
    private void ApplyColor (ref ColorProfile colorProfile, ColorProfile newColorProfile) {
        colorProfile.primary = newColorProfile.primary;
        colorProfile.secondary = newColorProfile.secondary;
        colorProfile.tertiary = newColorProfile.tertiary;
        colorProfile.accent = newColorProfile.accent;
        colorProfile.glow = newColorProfile.glow;
    }

    /// <summary>
    /// Returns the current channel's color of the targeted part, which the menu loads into its
    /// sliders. Overall has no profile of its own, so it reports the torso: targetPart Overall with
    /// channel Accent returns body.torsoColor.accent.
    /// </summary>
    public Color GetTargetColor () {
        if (targetPart == GarageMechColorMenu.ColorType.Overall) {
            return GetTargetColor (equipEvaluator.targetProfile.body.torsoColor);
        } else if (targetPart == GarageMechColorMenu.ColorType.BodyHead) {
            return GetTargetColor (equipEvaluator.targetProfile.body.headColor);
        } else if (targetPart == GarageMechColorMenu.ColorType.BodyTorso) {
            return GetTargetColor (equipEvaluator.targetProfile.body.torsoColor);
        } else if (targetPart == GarageMechColorMenu.ColorType.BodyArms) {
            return GetTargetColor (equipEvaluator.targetProfile.body.armsColor);
        } else if (targetPart == GarageMechColorMenu.ColorType.BodyLegs) { 
            return GetTargetColor (equipEvaluator.targetProfile.body.legsColor);
        } else if (targetPart == GarageMechColorMenu.ColorType.WeaponLeft) { 
            return GetTargetColor (equipEvaluator.targetProfile.weapons.leftColor);
        } else if (targetPart == GarageMechColorMenu.ColorType.WeaponRight) { 
            return GetTargetColor (equipEvaluator.targetProfile.weapons.rightColor);
        } else if (targetPart == GarageMechColorMenu.ColorType.WeaponShoulder) { 
            return GetTargetColor (equipEvaluator.targetProfile.weapons.shoulderColor);
        } else if (targetPart == GarageMechColorMenu.ColorType.WeaponBack) { 
            return GetTargetColor (equipEvaluator.targetProfile.weapons.backColor);
        }
        // Fallback when targetPart matches no case.
        return Color.gray;
    }

    /// <summary>
    /// Picks one field of the given profile by targetChannel; returns gray when no channel matches.
    /// </summary>
    private Color GetTargetColor (ColorProfile colorProfile) {
        if (targetChannel == GarageMechColorMenu.ChannelType.Primary) {
            return colorProfile.primary;
        } else if (targetChannel == GarageMechColorMenu.ChannelType.Secondary) {
            return colorProfile.secondary;
        } else if (targetChannel == GarageMechColorMenu.ChannelType.Tertiary) {
            return colorProfile.tertiary;
        } else if (targetChannel == GarageMechColorMenu.ChannelType.Accent) {
            return colorProfile.accent;
        } else if (targetChannel == GarageMechColorMenu.ChannelType.Glow) {
            return colorProfile.glow;
        }
        return Color.gray;
    }

    /// <summary>
    /// Returns the whole profile of the targeted part for the menu's five preview swatches; Overall
    /// and any unmatched part both yield the torso profile.
    /// </summary>
    public ColorProfile GetTargetColorProfile () {
        if (targetPart == GarageMechColorMenu.ColorType.Overall) {
            return equipEvaluator.targetProfile.body.torsoColor;
        } else if (targetPart == GarageMechColorMenu.ColorType.BodyHead) {
            return equipEvaluator.targetProfile.body.headColor;
        } else if (targetPart == GarageMechColorMenu.ColorType.BodyTorso) {
            return equipEvaluator.targetProfile.body.torsoColor;
        } else if (targetPart == GarageMechColorMenu.ColorType.BodyArms) {
            return equipEvaluator.targetProfile.body.armsColor;
        } else if (targetPart == GarageMechColorMenu.ColorType.BodyLegs) { 
            return equipEvaluator.targetProfile.body.legsColor;
        } else if (targetPart == GarageMechColorMenu.ColorType.WeaponLeft) { 
            return equipEvaluator.targetProfile.weapons.leftColor;
        } else if (targetPart == GarageMechColorMenu.ColorType.WeaponRight) { 
            return equipEvaluator.targetProfile.weapons.rightColor;
        } else if (targetPart == GarageMechColorMenu.ColorType.WeaponShoulder) { 
            return equipEvaluator.targetProfile.weapons.shoulderColor;
        } else if (targetPart == GarageMechColorMenu.ColorType.WeaponBack) { 
            return equipEvaluator.targetProfile.weapons.backColor;
        }
        return equipEvaluator.targetProfile.body.torsoColor;
    }
}
