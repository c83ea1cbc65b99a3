/*
 * Shows letter grades for the evaluator's target profile. Strength, armor and speed are graded by
 * gradeStats, and load by gradeWeight on the weight-to-strength ratio. Like the detailed panel, it
 * colors each grade against a snapshot taken by CacheStats and stays neutral before one exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class GarageMechStatsSimple : MonoBehaviour {
    public GarageMechEquipEvaluator equipEvaluator;

    [Header("User Interface")]
    public Text textStrength;
    public Text textArmor;
    public Text textSpeed;
    public Text textLoad;

	[Header("Data objects")]
	public LoadoutGrade gradeStats;
	public LoadoutGrade gradeWeight;

	private MechStatsCalculator.CalculatedStats cachedStats;

	[Header("Colors")]
	public Color colorBetter = Color.green;
	public Color colorNeutral = Color.white;
	public Color colorWorse = Color.red;

	public void CacheStats() {
		cachedStats = MechStatsCalculator.CalculateStats(equipEvaluator.targetProfile);
	}

	public void UpdateStats() {
		MechStatsCalculator.CalculatedStats stats = MechStatsCalculator.CalculateStats(equipEvaluator.targetProfile);
		
		textStrength.text = GetRank(ref gradeStats, stats.strengthBase);
		textArmor.text = GetRank(ref gradeStats, stats.armorTotal);
		textSpeed.text = GetRank(ref gradeStats, stats.speedTotal);
		// Weight 60 with strength 80 passes a ratio of 0.75 to gradeWeight.
		textLoad.text = GetRank(ref gradeWeight, stats.weight / stats.strengthBase);

		if (cachedStats != null) {
			Compare(ref gradeStats, textStrength, cachedStats.strengthBase, stats.strengthBase);
			Compare(ref gradeStats, textArmor, cachedStats.armorTotal, stats.armorTotal);
			Compare(ref gradeStats, textSpeed, cachedStats.speedTotal, stats.speedTotal);
			// Compared on the same ratio that is displayed.
			Compare(ref gradeWeight, textLoad, cachedStats.weightPercent, stats.weightPercent);
		} else {
			textStrength.color = colorNeutral;
			textArmor.color = colorNeutral;
			textSpeed.color = colorNeutral;
			textLoad.color = colorNeutral;
		}
	}

	private string GetRank(ref LoadoutGrade grade, float val) {
		return grade.GetGradeLetter(val);
	}

    /// <summary>
    /// Compares grade numbers rather than raw values, so a change that stays inside one grade shows
    /// colorNeutral.
    /// </summary>
    private void Compare(ref LoadoutGrade grade, Text text, float val1, float val2) {
        int n1 = grade.GetGradeNumber(val1);
        int n2 = grade.GetGradeNumber(val2);

        if (n2 > n1) {
            text.color = colorBetter;
        } else if (n2 < n1) {
            text.color = colorWorse;
        } else {
            text.color = colorNeutral;
        }
    }
}
