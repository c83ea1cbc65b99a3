/*
 * Holds references to the player's in-game UI widgets. Once Start subscribes to the player's
 * health, it stops and restarts the canvas flicker and shake effects on every health change, and
 * it can scale the canvas per axis for split-screen viewports.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameCanvas : MonoBehaviour {
	
	[Header ("Target Player")]
	public PlayerHealth playerHealth;

	[Header ("UI Elements")]
	public UIGamePlayerStats statsDisplay;
	public UIGamePlayerWeapons weaponsDisplay;
	public UIGameReticule reticuleDisplay;
	public UIGameHitPanel hitPanelDisplay;
	public UIGameHealthBar playerHealthDisplay;
	public UIGameWarning warningDisplay;

	public RectTransform scalableCanvas;

	[Header ("Effects")]
	public LeanFlicker canvasFlicker;
	public LeanShake canvasShake;

	void Start () {
		playerHealth.OnValueChanged += OnHealthChanged;
	}

	public void ApplyCanvasViewportScaling (float x, float y) {
		Debug.Log("ApplyCanvasViewportScaling x:" + x + " y:" + y);
		// Depth keeps its scale of 1.
		scalableCanvas.localScale = new Vector3(x,y,1f);
	}

	void OnHealthChanged (float val) {
		canvasFlicker.Stop ();
		canvasFlicker.Animate ();
		canvasShake.StopUI ();
		canvasShake.AnimateUI ();
	}
}
