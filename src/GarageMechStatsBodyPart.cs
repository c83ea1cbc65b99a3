/*
 * Shows a candidate body part's name, description, strength, armor and speed. Each stat is colored
 * against the part stored by SetEquipped: with equipped strength 10, a candidate at 12 shows
 * colorBetter, at 8 colorWorse, and at 10 colorNeutral. Without a stored part, every stat stays
 * neutral.
 */
using UnityEngine;
using UnityEngine.UI;

public class GarageMechStatsBodyPart : MonoBehaviour {
    [Header("User Interface")]
    public Text textName;
    public Text textDescription;
    public Text textStrength;
    public Text textArmor;
    public Text textSpeed;

	private EquippableBody equipped;

	[Header("Colors")]
	public Color colorBetter = Color.green;
	public Color colorNeutral = Color.white;
	public Color colorWorse = Color.red;

	public void SetEquipped(EquippableBody equippable) {
		equipped = equippable;
	}

	public void SetEquippable(EquippableBody equippable) {
		textName.text = equippable.displayName.ToUpper();
		textDescription.text = equippable.flavorText.ToUpper();
		// Zero or negative values show "--", but the comparison still uses the raw number.
		textStrength.text = equippable.baseStrength > 0 ? equippable.baseStrength.ToString() : "--";
		textArmor.text = equippable.baseHealth > 0 ? equippable.baseHealth.ToString() : "--";
		textSpeed.text = equippable.baseSpeed > 0 ? equippable.baseSpeed.ToString() : "--";

		if (equipped != null) {
			Compare(textStrength, equipped.baseStrength, equippable.baseStrength);
			Compare(textArmor, equipped.baseHealth, equippable.baseHealth);
			Compare(textSpeed, equipped.baseSpeed, equippable.baseSpeed);
		} else {
			textStrength.color = colorNeutral;
            textArmor.color = colorNeutral;
            textSpeed.color = colorNeutral;
		}
	}

	/// <summary>
	/// Shows the equipped part again; it does nothing when none is stored.
	/// </summary>
	public void Reset() {
		if (equipped != null) {
			SetEquippable(equipped);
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
