using UnityEngine;

/// <summary>
/// The game's static content, set up in the inspector: items, maps and mech presets. One instance
/// lives for the whole run.
/// </summary>
public class Data : MonoBehaviour
{
	public static Data Instance;

	public EquippableList Equippables;
	public MapDataList Maps;
	public MechProfilePresetList MechPresets;

	[Header("Defaults")]
	[Tooltip("Loaded into an empty left hand.")]
	public EquippableWeapon defaultLeftHand;
	[Tooltip("Loaded into an empty right hand.")]
	public EquippableWeapon defaultRightHand;
	public int maxEquippableInternal = 4;

	void Awake()
	{
		// The first instance survives scene loads; any later copy destroys itself.
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if (Instance != this)
		{
			Destroy(gameObject);
		}
	}
}
