/*
 * Shows detailed stats for the evaluator's target profile. CacheStats takes a snapshot that acts
 * as the baseline, and UpdateStats recalculates the stats and colors each field against that
 * snapshot. Before any snapshot exists, every field is neutral.
 */
using UnityEngine;
using UnityEngine.UI;

public class GarageMechStatsDetailed : MonoBehaviour {
    public GarageMechEquipEvaluator equipEvaluator;

    [Header("User Interface")]
	public Text textBaseSpeed;
	public Text textEffectiveSpeed;
	public Text textBaseArmor;
	public Text textBonusArmor;
	public Text textDamageDeflection;
	public Text textBaseStrength;
	public Text textWeight;
	public Text textMeleeBonusDamage;

	private MechStatsCalculator.CalculatedStats cachedStats;

	[Header("Colors")]
	public Color colorBetter = Color.green;
	public Color colorNeutral = Color.white;
	public Color colorWorse = Color.red;

	/// <summary>
	/// Call this before edits so that UpdateStats has the build that came before them to compare
	/// against.
	/// </summary>
	public void CacheStats() {
		cachedStats = MechStatsCalculator.CalculateStats(equipEvaluator.targetProfile);
	}

	public void UpdateStats() {
		MechStatsCalculator.CalculatedStats stats = MechStatsCalculator.CalculateStats(equipEvaluator.targetProfile);
		
		textBaseSpeed.text = string.Format("{0:0}", stats.speedBase);
		textEffectiveSpeed.text = string.Format("{0:0}", stats.speedTotal);
		textBaseArmor.text = string.Format("{0:0}", stats.armorBase);
		textBonusArmor.text = string.Format("{0:0}", stats.armorTotal);
		// The percent format multiplies by 100, so a deflection of 0.25 shows as "25%".
		textDamageDeflection.text = string.Format("{0:0%}", stats.deflection);
		textBaseStrength.text = string.Format("{0:0}", stats.strengthBase);
		textWeight.text = stats.weightPercentString;
		textMeleeBonusDamage.text = string.Format("+{0:0%}", stats.meleeDamageBonusRelative);

		if (cachedStats != null) {
			Compare(textBaseSpeed, cachedStats.speedBase, stats.speedBase);
			Compare(textEffectiveSpeed, cachedStats.speedTotal, stats.speedTotal);
			Compare(textBaseArmor, cachedStats.armorBase, stats.armorBase);
			Compare(textBonusArmor, cachedStats.armorTotal, stats.armorTotal);
			Compare(textDamageDeflection, cachedStats.deflection, stats.deflection);
			Compare(textBaseStrength, cachedStats.strengthBase, stats.strengthBase);
			// Arguments are reversed so that a lighter build counts as better: with cached weight
			// 80 and current weight 70, Compare sees 80 > 70 and shows colorBetter.
			Compare(textWeight, stats.weight, cachedStats.weight);
			Compare(textMeleeBonusDamage, cachedStats.meleeDamageBonusRelative, stats.meleeDamageBonusRelative);
		} else {
			textBaseSpeed.color = colorNeutral;
			textEffectiveSpeed.color = colorNeutral;
			textBaseArmor.color = colorNeutral;
			textBonusArmor.color = colorNeutral;
			textDamageDeflection.color = colorNeutral;
			textBaseStrength.color = colorNeutral;
			textWeight.color = colorNeutral;
			textMeleeBonusDamage.color = colorNeutral;
		}
	}

    private void Compare(Text text, float val1, float val2) {
        if (val2 > val1) {
            text.color = colorBetter;
        } else if (val2 < val1) {
            text.color = colorWorse;
        } else {
            text.color = colorNeutral;
        }
    }
}
