/*
 * Fills the garage summary for the mech the preview targets and recalculates its stats on every
 * UpdateStats call. Armor and speed are rounded to whole numbers, and the melee bonus is a signed
 * percent, so 0.1 shows "+10%". An overweight build tints weight and speed with colorOverweight;
 * otherwise both go back to colorDefault.
 */
using UnityEngine;
using UnityEngine.UI;

public class GarageMechStatsSummary : MonoBehaviour {
	public GarageMechPreview mechPreview;

    public Text textName;
    public Text textSpeed;
    public Text textArmor;
    public Text textDeflection;
    public Text textDamageBonus;
    public Text textWeight;

    [Header("Colors")]
    public Color colorDefault = Color.white;
    public Color colorOverweight = Color.red;

    public void UpdateStats() {
    	MechStatsCalculator.CalculatedStats stats = MechStatsCalculator.CalculateStats(mechPreview.targetProfile);
		textName.text = mechPreview.targetProfile.name.ToUpper();
		textArmor.text = string.Format("{0:0}", stats.armorTotal);
		textDeflection.text = stats.deflectionPercentString;
		textWeight.text = stats.weightPercentString;
		textSpeed.text = string.Format("{0:0}", stats.speedTotal);
		textDamageBonus.text = string.Format("+{0:0%}", stats.meleeDamageBonusRelative);
		if (stats.overweight) {
			textWeight.color = colorOverweight;
			textSpeed.color = colorOverweight;
		} else {
			textWeight.color = colorDefault;
			textSpeed.color = colorDefault;
		}
    }
}
