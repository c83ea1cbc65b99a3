/*
 * After waitDuration it raises onStartFlash, fades the image from startCol to flashCol over
 * flashDuration, then from flashCol to endCol over fadeoutDuration, and finally raises
 * onFinishFlash.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class FlashOverlay : MonoBehaviour {

	public Action onFinishFlash;
	public Action onStartFlash;

	[SerializeField] private Image flashImage;
	[SerializeField] private float waitDuration;
	[SerializeField] private float flashDuration;
	[SerializeField] private float fadeoutDuration;
	[SerializeField] private Color startCol;
	[SerializeField] private Color flashCol;
	[SerializeField] private Color endCol;
	
	public void PlayFlash () {
		StartCoroutine (FlashCoroutine ());
	}
	
	IEnumerator FlashCoroutine ()  {
		yield return new WaitForSeconds (waitDuration);

		if (onStartFlash != null) {
			onStartFlash ();
		}

		float lerpStep = 0;
		float lerpTime = 0;
		while (lerpStep < 1) {
			lerpTime += Time.deltaTime;
			// The last step can push t past 1; Color.Lerp clamps it, so each phase ends exactly on
			// its target colour.
			lerpStep = lerpTime / flashDuration;
			flashImage.color = Color.Lerp (startCol,flashCol,lerpStep);
			// Each step waits about one frame.
			yield return new WaitForSeconds (Time.deltaTime);
		}

		lerpStep = 0;
		lerpTime = 0;
		while (lerpStep < 1) {
			lerpTime += Time.deltaTime;
			lerpStep = lerpTime / fadeoutDuration;
			flashImage.color = Color.Lerp (flashCol,endCol,lerpStep);
			yield return new WaitForSeconds (Time.deltaTime);
		}
		if (onFinishFlash != null) {
			onFinishFlash ();
		}
	}
}
