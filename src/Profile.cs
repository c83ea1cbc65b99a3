using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's saved profile: the garage mech slots and the audio settings, loaded from
/// PlayerPrefs when it wakes. One instance lives for the whole run. Data must exist first, since
/// the mech slots are resolved against its items.
/// </summary>
public class Profile : MonoBehaviour
{
	/// <summary>
	/// Number of garage slots; a slot never saved starts as the mech preset of the same index.
	/// </summary>
	public const int MechSlots = 4;

	public static Profile Instance;

	public ProfileAudio audio;

	[HideInInspector]
	public List<MechProfile> mechProfiles = new List<MechProfile>();

	void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);

		if (audio == null)
		{
			audio = GetComponent<ProfileAudio>();
		}
		if (audio == null)
		{
			audio = gameObject.AddComponent<ProfileAudio>();
		}
		audio.Load();

		LoadMechProfiles();
	}

	void LoadMechProfiles()
	{
		mechProfiles.Clear();
		MechProfilePreset[] presets = Data.Instance.MechPresets.data;
		for (int i = 0; i < MechSlots; i++)
		{
			MechProfile mechProfile = MechProfile.Load(i);
			if (mechProfile == null)
			{
				// The new slot is read back from what was saved, so it holds its own colour
				// profiles instead of sharing the preset asset's.
				MechProfile.Create(i, presets[i % presets.Length]);
				mechProfile = MechProfile.Load(i);
			}
			mechProfiles.Add(mechProfile);
		}
	}

	/// <summary>
	/// Writes the audio settings and every mech slot under its index, then flushes PlayerPrefs.
	/// </summary>
	public void Save()
	{
		audio.Save();
		for (int i = 0; i < mechProfiles.Count; i++)
		{
			mechProfiles[i].Save(i);
		}
	}
}
