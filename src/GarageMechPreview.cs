/*
 * Tracks which entry of Profile.Instance.mechProfiles is previewed. Each change pushes that
 * profile to the 3D preview, the summary stats, the name display and the equip evaluator, and
 * targetProfile re-reads the list every time.
 */
using UnityEngine;
using UnityEngine.UI;

public class GarageMechPreview : MonoBehaviour {
    public DummyMechPreview mechPreview;
    public GarageMechStatsSummary statsDisplay;
    public GarageMechNameDisplay nameDisplay;
    public GarageMechEquipEvaluator equipEvaluator;

	public MechProfile targetProfile { get {
		return Profile.Instance.mechProfiles[targetMechIndex];
	}}
	private int targetMechIndex;

	public void PreviewMech(int mechIndex) {
		targetMechIndex = mechIndex;
		Refresh();
	}

	public void Refresh() {
		mechPreview.LoadProfile(targetProfile);
		statsDisplay.UpdateStats();
		nameDisplay.SetValue(targetMechIndex);
		equipEvaluator.SetTarget(targetMechIndex);
	}

	/// <summary>
	/// Wraps at both ends: with 3 profiles, Next from index 2 goes to 0, and Prev from 0 goes to 2.
	/// </summary>
	public void Next() {
		targetMechIndex++;
		if (targetMechIndex >= Profile.Instance.mechProfiles.Count) {
			targetMechIndex = 0;
		}
		PreviewMech(targetMechIndex);
	}

	public void Prev() {
		targetMechIndex--;
		if (targetMechIndex < 0) {
			targetMechIndex = Profile.Instance.mechProfiles.Count - 1;
		}
		PreviewMech(targetMechIndex);
	}
}
