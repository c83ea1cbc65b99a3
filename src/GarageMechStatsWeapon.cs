/*
 * Shows a candidate weapon's name, description, damage, ammo and durability ranges, and its
 * weight. Each value is colored against the weapon stored by SetEquipped, comparing the upper end
 * of each range; without a stored weapon, all values stay neutral.
 */
using UnityEngine;
using UnityEngine.UI;

public class GarageMechStatsWeapon : MonoBehaviour {
    [Header("User Interface")]
    public Text textName;
    public Text textDescription;
    public Text textDamage;
    public Text textAmmo;
    public Text textDurability;
    public Text textWeight;

	private EquippableWeapon equipped;

	[Header("Colors")]
	public Color colorBetter = Color.green;
	public Color colorNeutral = Color.white;
	public Color colorWorse = Color.red;

	public void SetEquipped(EquippableWeapon equippable) {
		equipped = equippable;
	}

	public void SetEquippable(EquippableWeapon equippable) {
		textName.text = equippable.displayName.ToUpper();
		textDescription.text = equippable.flavorText.ToUpper();
		textDamage.text = equippable.GetDamageRange().ToString();
		textAmmo.text = equippable.GetAmmunitionRange().ToString();
		textDurability.text = equippable.GetDurabilityRange().ToString();
		// Zero or negative weight shows "--", but the comparison still uses the raw number.
		textWeight.text = equippable.weight > 0 ? equippable.weight.ToString() : "--";

		if (equipped != null) {
			Compare(textDamage, equipped.GetDamageRange().Max, equippable.GetDamageRange().Max);
			Compare(textAmmo, equipped.GetAmmunitionRange().Max, equippable.GetAmmunitionRange().Max);
			Compare(textDurability, equipped.GetDurabilityRange().Max, equippable.GetDurabilityRange().Max);
			// Arguments are reversed so that a lighter candidate counts as better: equipped weight
			// 20 against candidate weight 15 gives Compare(15, 20), and 20 > 15 shows colorBetter.
			Compare(textWeight, equippable.weight, equipped.weight);
		} else {
			textDamage.color = colorNeutral;
            textAmmo.color = colorNeutral;
            textDurability.color = colorNeutral;
            textWeight.color = colorNeutral;
		}
	}

	/// <summary>
	/// Shows the equipped weapon again; it does nothing when none is stored.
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
