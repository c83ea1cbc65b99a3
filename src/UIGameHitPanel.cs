/*
 * Shows one of four edge panels for a second when the tracked player's poise changes with a
 * direction, choosing the panel by where the hit came from. Initialize subscribes only in
 * split-screen mode, so in other modes no panel is shown.
 */
using UnityEngine;
using System.Collections;

public class UIGameHitPanel : MonoBehaviour {

	public GameObject panelLeft;
	public GameObject panelRight;
	public GameObject panelUp;
	public GameObject panelDown;
	
	public Canvas rootCanvas;
	private PlayerPoise playerPoise;
	private GameObject targetGameObject;

	public void Initialize (int playerNumber) {
		GameObject target = null;
		if (GameSession.Instance.mpType == MultiplayerType.MultiplayerSplitScreen) {
			target = GameMain.Players.GetPlayer (playerNumber).gameObject;
		}
		
		if (target != null) {
			targetGameObject = target;
			playerPoise = target.GetComponent <PlayerPoise>();
			playerPoise.OnValueChangedWithDirection += OnPoiseChanged;
		}
	}

	void OnPoiseChanged (float value, Vector3 direction) {
		EnableHitPanel (direction);
	}

	void EnableHitPanel (Vector3 direction) {
		// A hidden canvas skips the flash.
		if (!rootCanvas.isActiveAndEnabled) {
			return;
		}
		
		// The side the hit came from, in the player's own frame: 0 right, 90 ahead, 180 left, 270 behind.
		Vector3 from = targetGameObject.transform.InverseTransformDirection (-direction);
		// For example, a hit travelling along the player's -z gives from = +z, Atan2(1, 0) = 90
		// degrees, and the up panel; boundary angles go to the earlier branch, so 45 shows right.
		float angle = Mathf.Repeat (Mathf.Atan2 (from.z, from.x) * Mathf.Rad2Deg, 360f);
		if ((angle >= 315 && angle <= 360) || (angle >= 0 && angle <= 45)) {
			StartCoroutine (FadePanel (panelRight,1));
		}
		else if ((angle >= 45 && angle <= 135)) {
			StartCoroutine (FadePanel (panelUp,1));
		}
		else if ((angle >= 135 && angle <= 225)) {
			StartCoroutine (FadePanel (panelLeft,1));
		}
		else if ((angle >= 225 && angle <= 315)) {
			StartCoroutine (FadePanel (panelDown,1));
		}
	}

	IEnumerator FadePanel (GameObject panel, float duration) {
		panel.SetActive (true);

		yield return new WaitForSeconds (duration);

		panel.SetActive (false);
	}
}
