/*
 * Refreshes the active buttons of an inspector-assigned row from the presets they already hold,
 * skipping inactive ones.
 */
using UnityEngine;

public class BasicColorRow : MonoBehaviour {
	
	[Header ("Inspector Objects")]
	[SerializeField] private BasicColorButton[] basicColorButtons;
	
	public void Initialize () {
		for (int i=0; i<basicColorButtons.Length; i++) {
			if (basicColorButtons[i].gameObject.activeSelf)
				basicColorButtons[i].Initialize ();
		}
	}
}
