/*
 * Shows one stats panel at a time from a cycle of three. Index 0 is the weapon or body-part panel,
 * chosen by state, 1 is the build panel and 2 is the detailed panel. Toggle advances 0→1→2→0, and
 * SetState changes the state but keeps the index.
 */
using UnityEngine;

public class GarageMechStatsDisplay : MonoBehaviour {
	public GameObject weaponStats;
	public GameObject bodyPartStats;
	public GameObject buildStats;
	public GameObject detailedStats;

	public State state;
	public enum State {
		Weapons,
		BodyPart
	}

	private int index;

	public void SetState(State state) {
		this.state = state;
		HideAllStats();
		DisplayStats();
	}

	public void Toggle() {
		index++;
		if (index > 2) {
			index = 0;
		}
		HideAllStats();
		DisplayStats();
	}

	/// <summary>
	/// Only activates a panel; the callers hide the other panels first.
	/// </summary>
	public void DisplayStats() {
		if (index == 0 && state == State.Weapons) {
			weaponStats.SetActive(true);
		} else if (index == 0 && state == State.BodyPart) {
			bodyPartStats.SetActive(true);
		} else if (index == 1) {
			buildStats.SetActive(true);
		} else if (index == 2) {
			detailedStats.SetActive(true);
		}
	}

	public void HideAllStats() {
		weaponStats.SetActive(false);
		bodyPartStats.SetActive(false);
		buildStats.SetActive(false);
		detailedStats.SetActive(false);
	}
}
