using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Drives mech animator poses, one-shot animations that lock blending until their clip ends, and
/// hit-lag freezes.
/// </summary>
public class PlayerAnimation : MonoBehaviour 
{
    #region Constants
    /// <summary>
    /// One frame at 30 frames per second, about 0.033 seconds.
    /// </summary>
    public const float      FPS                     = 1/30f;

    // OTHER CONSTANTS
    private const string    moveForward             = "moveForward";
    private const string    moveRight               = "moveRight";
    private const string    moveLeft                = "moveLeft";
    private const string    moveBack                = "moveBack";
    private const string    moveBForward            = "moveBForward";
    private const string    moveBRight              = "moveBRight";
    private const string    moveBLeft               = "moveBLeft";
    private const string    moveBBack               = "moveBBack";
    private const string    moveIdle                = "idle";
    #endregion

    #region Attributes
    [Header("Animation")]
    public float quickBoostDelay;

    [Header("Misc")]
    public Animator animator;

    public Action OnStartAnimation;
    public Action OnFinishAnimation;

    [HideInInspector]
    public bool     canBlendAnimations = true;
    [HideInInspector]
    public bool     isBoosting;

    public bool canTrack;
    public bool canPredict;
    
    [HideInInspector]
    public float    weightY;
    private float   weightX;
    private float   weightZ;
    private float   weightIdle              = 1;

    public bool isDead
    {
        get { return animator.GetBool("isDead"); }
        set { animator.SetBool("isDead", value); }
    }

    private IEnumerator activeAnimationCoroutine;
    private PlayerMovement playerMovement;
    private PlayerPhysics playerPhysics;
    #endregion

    void Start()
    {
        playerMovement = Utility.GetComponent<PlayerMovement>(gameObject);
        playerPhysics = Utility.GetComponent<PlayerPhysics>(gameObject);
    }

    /// <summary>
    /// Initializes the animation.
    /// </summary>
    public void Initialize()
    {
        // Set animation states
        activeAnimationCoroutine = WaitAndEnable(string.Empty, 0);
        EnableTracking();
    }

    #region Public Methods
    /// <summary>
    /// Causes the animation for a certain time to be frozen (either normalized on based on a local value)
    /// </summary>
    /// <param name="duration">Duration value for how much time has to pass before the hitlag can resume</param>
    /// <param name="normalized">true = animation and velocity are frozen; false = only the animation is paused</param>
    public void PlayHitLag(float duration, bool normalized)
    {
        StartCoroutine(HitLag(duration, normalized));
    }

    /// <summary>
    /// Plays the given animation.
    /// </summary>
    /// <param name="animationName"></param>
    public void PlayAnimation(string animationName)
    {
        PlayAnimation(animationName, 0);
    }

    public void PlayAnimation(string animationName, float extraDelay)
    {
        DisableAnimation();
        // Stopping the previous one-shot keeps its EnableAnimation and callbacks from firing early
        // and lifting the lock the new animation sets.
        StopCoroutine(activeAnimationCoroutine);
        activeAnimationCoroutine = WaitAndEnable(animationName, extraDelay);
        StartCoroutine(activeAnimationCoroutine);
    }

    public void PlayOverrideableAnimation(string animationName)
    {
        PlayOverrideableAnimation(animationName, 0);
    }
    /// <summary>
    /// extraDelay is accepted but not used; this path does not touch the blending lock or the
    /// callbacks.
    /// </summary>
    public void PlayOverrideableAnimation(string animationName, float extraDelay)
    {
        animator.ForceStateNormalizedTime(0);
        animator.CrossFade(animationName, 0.1f);
    }
    public void OverridePlayAnimation(string overrideAnim)
    {
        OverridePlayAnimation(overrideAnim, 0);
    }

    public void OverridePlayAnimation(string overrideAnim, float extraDelay)
    {
        // Same sequence as PlayAnimation, so a new one-shot always replaces the running one.
        DisableAnimation();
        StopCoroutine(activeAnimationCoroutine);
        activeAnimationCoroutine = WaitAndEnable(overrideAnim, extraDelay);
        StartCoroutine(activeAnimationCoroutine);
    }

    private IEnumerator WaitAndEnable(string animationName, float extraDelay)
    {
        // Play animation 
        if (OnStartAnimation != null)
        {
            OnStartAnimation();
            // Callbacks are one-shot: cleared after running so the next animation does not repeat
            // them.
            OnStartAnimation = null;
        }

        animator.ForceStateNormalizedTime(0);
        animator.Play(animationName);
        // Blending stays disabled for exactly the clip length; an unknown name has length 0, so
        // the lock lifts on the next frame. extraDelay is not used.
        yield return new WaitForSeconds(GetClipLength(animationName));
        EnableAnimation();

        if (OnFinishAnimation != null)
        {
            OnFinishAnimation();
            OnFinishAnimation = null;
        }
    }

    public void PlayJump()
    {
        PlayAnimation("qbUp", quickBoostDelay);
        // Jump starts the air pose fully weighted; UpdateAnimationPoses then eases it.
        weightY = 1;
    }

    public void UpdateAnimationPoses(Vector3 moveDir)
    {
        bool hasMovement    = false;
        bool isGrounded     = playerPhysics.grounded;

        // tell animator controller if player has active movement
        if (moveDir.magnitude >= 0.25f)
        {
            hasMovement = true;
        }

        if (isBoosting)
        {
            moveDir.Normalize();
        }
        
        // settle the vertical weight while grounded
        if (isGrounded)
        {
            // At 60 fps the factor is about 0.17 per frame toward 0.5.
            weightY = Mathf.Lerp(weightY, 0.5f, Time.deltaTime * 10);
        }

        else
        {
            // animate what should happen when you are in the air
            if (moveDir.y > 0)
            {
                weightY = Mathf.Lerp(weightY, 1f, Time.deltaTime);
            }
            else
            {
                weightY = Mathf.Lerp(weightY, 0, Time.deltaTime);
            }
        }

        // determine amount of weight to give to each pose (from normalized start, 0.5)
        weightX = Mathf.Abs(moveDir.x) * 0.5f;
        weightZ = Mathf.Abs(moveDir.z) * 0.5f;
        // weightIdle is only ever decreased here and is not sent to the animator.
        weightIdle -= weightX;
        weightIdle -= weightZ;

        animator.SetBool("isBoosting",  isBoosting);
        animator.SetFloat("xMove",      moveDir.x);
        animator.SetFloat("zMove",      moveDir.z);
        animator.SetFloat("yMove",      weightY);
        animator.SetBool("hasMovement", hasMovement);
    }

    public void QuickBoostInDirection(Vector3 moveDir)
    {
        // determine amount of weight to give for each pose
        weightX = Mathf.Abs(moveDir.x);
        weightZ = Mathf.Abs(moveDir.z);

        // The dominant axis picks the animation; on a tie the Z animations win.
        if (weightX > weightZ)
        {
            // play X directional animations
            if (moveDir.x < 0)
            {
                PlayAnimation("qbLeft", quickBoostDelay);
            }
            else
            {
                PlayAnimation("qbRight", quickBoostDelay);
            }
        }
        else
        {
            // play Z directional animations
            if (moveDir.z < 0)
            {
                PlayAnimation("qbBack", quickBoostDelay);
            }
            else
            {
                PlayAnimation("qbForward", quickBoostDelay);
            }
        }
    }

    public float GetClipLength(string name)
    {
        float length = 0;
        RuntimeAnimatorController ac = animator.runtimeAnimatorController;
        for (int i = 0; i < ac.animationClips.Length; i++)
        {
            // No break, so if clip names repeat, the last match's length is used; no match returns
            // 0.
            if (ac.animationClips[i].name == name)
            {
                length = ac.animationClips[i].length;
            }
        }
        return length;
    }

    /// <summary>
    /// HitLag coroutine.
    /// </summary>
    /// <returns>Nothing</returns>
    /// <param name="duration">duration length</param>
    /// <param name="normalized">If it's normalized, velocity will be locked but determined by a calculable duration curve</param>
    private IEnumerator HitLag(float duration, bool normalized)
    {
        // Real time is used so the pause length is not affected by Time.timeScale.
        float start = Time.realtimeSinceStartup;
        // Velocity is captured before PauseAnimationState zeroes it in normalized mode.
        Vector3 savedVelocity = GetComponent<Rigidbody>().velocity;

        PauseAnimationState(normalized);

        while (Time.realtimeSinceStartup < start + duration)
        {
            yield return null;
        }

        ResumeAnimationState(duration, normalized, savedVelocity);
    }

    public void PauseAnimationState(bool normalized)
    {
        if (normalized)
        {
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            GetComponent<Rigidbody>().isKinematic = true;
        }
        animator.speed = 0;
    }

    public void ResumeAnimationState(float duration, bool normalized, Vector3 savedVelocity)
    {
        if (normalized)
        {
            GetComponent<Rigidbody>().isKinematic = false;
            // VelocityChange adds the saved velocity at once, ignoring mass, restoring motion from
            // before the freeze.
            GetComponent<Rigidbody>().AddForce(savedVelocity, ForceMode.VelocityChange);

            var animState = animator.GetCurrentAnimatorStateInfo(0);
            // Requires a clip playing on layer 0, or the index throws.
            var anim = animator.GetCurrentAnimatorClipInfo(0)[0];
            // check the normalized time of the currently playing state
            // and store it in a variable so we can set it after changing the speed back up
            var fromNormalized = animState.normalizedTime;

            // resume animation
            animator.speed = 1;
            // Skips ahead by the frozen time as a clip fraction: a 0.2 second lag on a 1 second
            // clip advances normalized time by 0.2.
            animator.Play(anim.clip.name, 0, fromNormalized + (duration / anim.clip.length));
        }
        else
        {
            animator.speed = 1;
        }
    }

    public void EnableAnimation()
    {
        canBlendAnimations = true;
    }

    public void DisableAnimation()
    {
        canBlendAnimations = false;
    }

    public void EnableTracking()
    {
        canTrack = true;
    }

    public void DisableTracking()
    {
        canTrack = false;
    }

    public void EnablePredicting()
    {
        canPredict = true;
    }

    public void DisablePredicting()
    {
        canPredict = false;
    }

    public void EnableMirroring()
    {
        animator.SetBool("isMirrored", true);
    }
    public void DisableMirroring()
    {
        animator.SetBool("isMirrored", false);
    }

    public void OverrideAnimationRestriction()
    {
        if (OnFinishAnimation != null)
        {
            OnFinishAnimation();
            OnFinishAnimation = null;
        }
        EnableAnimation();
    }
    #endregion
}
