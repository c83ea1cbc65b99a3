/*
 * Asset that describes a mech preset: a display name, AI timing and distance values, four body
 * parts, four weapon slots and a set of internal weapons, each part and slot with its own
 * ColorProfile. ToMechProfile copies the part, weapon and colour references into a new
 * MechProfile, filling its body and weapons sections. The AI values are stored on the asset, but
 * ToMechProfile does not copy them.
 */
using UnityEngine;
using System;
using Game;

[CreateAssetMenu(menuName = "Archangel/Data/Mech Preset")]
public class MechProfilePreset : ScriptableObject
{
	public string displayName;

	[Header("AI")]
	public float delayBeforeActions;
	public float preferredMeleeDistance;
	public float perferredRangedDistance;
	public float preferredMissileDistance;

    [Header("Body Parts")]
	public ColorProfile overallColor;

	public EquippableBody head;
	public ColorProfile headColor;
	
	public EquippableBody torso;
	public ColorProfile torsoColor;
	
	public EquippableBody arms;
	public ColorProfile armsColor;
	
	public EquippableBody legs;
	public ColorProfile legsColor;

	[Header("Weapons")]
	public EquippableWeapon leftWeapon;
	public ColorProfile leftWeaponColor;
	
	public EquippableWeapon rightWeapon;
	public ColorProfile rightWeaponColor;
	
	public EquippableWeapon backWeapon;
	public ColorProfile backWeaponColor;

	public EquippableWeapon shoulderWeapon;
	public ColorProfile shoulderWeaponColor;

	public EquippableWeapon[] internalWeapon;

     // Convert to MechProfile data structure
    public MechProfile ToMechProfile()
    {
        MechProfile preset = new MechProfile();
        // The MechProfile name comes from displayName, not from the asset's own name.
        preset.name = displayName;
        
        preset.body.overallColor = overallColor;
        
        preset.body.head = head;
        preset.body.headColor = headColor;

        preset.body.torso = torso;
        preset.body.torsoColor = torsoColor;

        preset.body.arms = arms;
        preset.body.armsColor = armsColor;

        preset.body.legs = legs;
        preset.body.legsColor = legsColor;

        preset.weapons.left = leftWeapon;
        preset.weapons.leftColor = leftWeaponColor;

        preset.weapons.right = rightWeapon;
        preset.weapons.rightColor = rightWeaponColor;

        preset.weapons.back = backWeapon;
        preset.weapons.backColor = backWeaponColor;

        preset.weapons.shoulder = shoulderWeapon;
        preset.weapons.shoulderColor = shoulderWeaponColor;

        // Internal weapons are added in array order; the array must be assigned, and an empty one
        // adds nothing.
        foreach(EquippableWeapon w in internalWeapon)
        {
            preset.weapons.AddInternal(w);
        }

        return preset;
    }
}
