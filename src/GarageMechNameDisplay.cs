/*
 * Writes a mech name in upper case into every assigned text and input field and skips empty slots.
 * The overloads resolve a profile or an index in Profile.Instance.mechProfiles, and a null profile
 * is ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class GarageMechNameDisplay : MonoBehaviour {
    public Text[] nameDisplay;
    public InputField[] nameInputs;

	public void SetValue(string name) {
		foreach(Text text in nameDisplay) {
			if (text != null) {
				text.text = name.ToUpper();
			}
		}

		foreach(InputField input in nameInputs) {
			if (input != null) {
				input.text = name.ToUpper();
			}
		}
	}

	public void SetValue(MechProfile mechProfile) {
		if (mechProfile != null) {
			SetValue(mechProfile.name);
		}
	}

	public void SetValue(int mechIndex) {
		SetValue(Profile.Instance.mechProfiles[mechIndex]);
	}
}
