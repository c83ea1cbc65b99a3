/*
 * Marks the health bar with a divider every divisor units of the player's maximum health.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameHealthBar : MonoBehaviour {

	public RectTransform root;
	public GameObject dividerPrefab;
	public float divisor = 1000;

	public void Initialize (PlayerHealth targetPlayer) {
		float currentValue = 0;
		float maxWidth = root.sizeDelta.x;
		while (currentValue < targetPlayer.maxValue) {
			currentValue += divisor;
			// With maxValue 3500, divisor 1000 and width 300, dividers land at about 86, 171 and
			// 257; the 4000 step gives a fraction above 1 and stops the loop.
			float lerpValue = currentValue / targetPlayer.maxValue;
			if (lerpValue > 1) {
				break;
			}
			GameObject newDivider = Instantiate (dividerPrefab);
			newDivider.transform.SetParent (root,false);
			RectTransform rect = (newDivider.transform as RectTransform);
			Vector2 newPosition = Vector2.zero;
			newPosition.x = (maxWidth * lerpValue);
			rect.anchoredPosition = newPosition;
		}
	}
}
