/*
 * Lets the player rename one mech profile. Initialize binds the profile and its index, fills the
 * labels and copies the current name into the input field. SaveNewName writes the typed name to
 * the bound profile and to the stored profile at the same index, saves it, then raises
 * onValueChanged so the labels refresh.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NameApplier : MonoBehaviour 
{
	[SerializeField]
	private InputField inputName;
	[SerializeField]
	private Text[] mechNameLabels;
	public MechProfilePreset mechPreset;

	public int profileIndex;

	private MechProfile profile;
	public Action onValueChanged;

	public void Initialize( MechProfile mechProfile, MechProfilePreset presetProfile, int profileIndex )
	{
		profile = mechProfile;
		this.profileIndex = profileIndex;

		// Clearing first means calling Initialize again leaves one label handler, not two.
		onValueChanged = null;

		onValueChanged += UpdateDisplayLabels;

		UpdateDisplayLabels();
		OpenNameApplier();
	}
			
	void UpdateDisplayLabels()
	{
		for ( int i = 0; i < mechNameLabels.Length; i++ )
		{
			if ( mechNameLabels[ i ] != null )
			{
				mechNameLabels[ i ].text = profile.name;
			}
		}
	}

	public void OpenNameApplier()
	{
		inputName.text = profile.name;
	}

	public void SaveNewName()
	{
		profile.name = inputName.text;

		Profile.Instance.mechProfiles[ profileIndex ].name = profile.name;
		Profile.Instance.mechProfiles[ profileIndex ].Save( profileIndex );

		if ( onValueChanged != null )
		{
			onValueChanged();
		}
	}
}
