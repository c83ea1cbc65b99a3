/*
 * Plays a popup animation as a chain of LeanTween tweens. The scaling object grows to full size,
 * the sliding object moves from the start point to the stay point, waits, moves on to the end
 * point, and the scaling object then shrinks to zero. Each stage starts the next one from its
 * completion callback, so the stages run strictly in order. Listeners on onFinishAnim are told
 * only after the last stage has finished.
 */
using UnityEngine;

public class AnimatedMessagePopup : MonoBehaviour
{
	[Header("Objects")]
	[SerializeField] private GameObject scalingObject;
	[SerializeField] private GameObject slidingObject;

	[Header("Transform Refs")]
	[SerializeField] private Transform startSlidePos;
	[SerializeField] private Transform staySlidePos;
	[SerializeField] private Transform endSlidePos;

	[Header("Params")]
	[SerializeField] private float scaleUpTime;
	[SerializeField] private float slideInTime;
	[SerializeField] private float stayTime;
	[SerializeField] private float slideOutTime;
	[SerializeField] private float scaleDownTime;

	[Header("Settings")]
	[SerializeField] private bool playOnStart;

	/// <summary>
	/// Raised once the scale-down tween completes. It may be left null, in which case the chain
	/// just ends.
	/// </summary>
	public System.Action onFinishAnim;

	public void PlayAnimation()
	{
		// A second play slides in from the start again, not from where the last one ended.
		slidingObject.transform.position = startSlidePos.position;
		AnimateScaleUp();
	}

	private void AnimateScaleUp()
	{
		LeanTween.scale(scalingObject, Vector3.one, scaleUpTime).setOnComplete(AnimateSlideIn);
	}

	private void AnimateSlideIn()
	{
		LeanTween.move(slidingObject, staySlidePos.position, slideInTime).setOnComplete(Stay);
	}

	private void Stay()
	{
		// Holds the slider at the stay point for stayTime seconds before sliding out. No tween
		// moves anything during this wait.
		LeanTween.delayedCall(stayTime, AnimateSlideOut);
	}

	private void AnimateSlideOut()
	{
		LeanTween.move(slidingObject, endSlidePos.position, slideOutTime).setOnComplete(AnimateScaleDown);
	}

	private void AnimateScaleDown()
	{
		LeanTween.scale(scalingObject, Vector3.zero, scaleDownTime).setOnComplete(OnFinishAll);
	}

	private void OnFinishAll()
	{
		if (null != onFinishAnim)
		{
			onFinishAnim.Invoke();
		}
	}
}
