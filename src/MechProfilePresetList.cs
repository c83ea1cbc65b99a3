/*
 * Asset holding an array of mech presets, with GetRandom returning one entry at random.
 */
using UnityEngine;
using Game;

[CreateAssetMenu(menuName = "Archangel/Data/Mech Preset List")]
public class MechProfilePresetList : ScriptableObject
{
	public MechProfilePreset[] data;

	public MechProfilePreset GetRandom()
	{
		return data.RandomElement();
	}
}
