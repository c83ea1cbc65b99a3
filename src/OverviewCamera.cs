/*
 * Plays an intro camera animation and then hands control on through a fade. Animate starts the
 * clip and the skip message. Finishing or skipping fades the overlay in, disables this camera
 * object at full opacity, fades the overlay back out, and then invokes onOverviewFinished. The
 * most recently awakened instance is exposed statically.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class OverviewCamera : MonoBehaviour 
{
	public static OverviewCamera Instance;

	#region Attributes
    [Header("Fadeout")]
    public CanvasGroup overlay;
	public float fadeInDuration;

    [Header("Animation")]
    public Animator animator;
    public AnimationClip animationClip;

    [Header("Misc")]
	public CanvasGroupFX skipMessage;

    [HideInInspector]
    public bool isPlayingIntro;

    public Action onOverviewFinished;
	#endregion

    void Awake()
    {
        Instance = this;
    }
    
    public void Animate()
    {
        animator.Play(animationClip.name);
        isPlayingIntro = true;
        skipMessage.StartFX();

        // With Settings.SkipIntros set, the clip starts but is skipped at once, going straight to
        // the fade chain.
        if (Settings.SkipIntros)
        {
        	Debug.Log("AutoSkip Intro");
        	SkipOverview();
        }
    }

	public void SkipOverview()
	{
		animator.Stop();
		// Cancels any tweens running on this object before the fade chain starts.
		LeanTween.cancel(gameObject);
		skipMessage.StopFX();
		OnAnimationFinish();
	}

	public void OnAnimationFinish()
    {
        // reset overlay
        overlay.alpha = 0;
        overlay.gameObject.SetActive(true);

		// Fade out
        LeanTween.alphaCanvas(overlay, 1, fadeInDuration).setOnComplete(this.OnFadeIn);

        isPlayingIntro = false;
        skipMessage.StopFX();
    }

    void OnFadeIn()
    {
    	skipMessage.gameObject.SetActive(false);
    	// Deactivating this object does not stop the overlay tween, which belongs to the overlay's
    	// CanvasGroup.
    	gameObject.SetActive(false);

    	LeanTween.alphaCanvas(overlay, 0, fadeInDuration).setOnComplete(this.OnFadeOut);
    }

    void OnFadeOut()
    {
    	overlay.gameObject.SetActive(false);

    	if (onOverviewFinished != null)
    	{
    		onOverviewFinished();
    	}
    }

}
