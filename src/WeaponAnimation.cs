using UnityEngine;

/// <summary>
/// Animation component for Weapons GameObject
/// </summary>
public class WeaponAnimation : WeaponComponent
{
    public Animation animation;

    /// <summary>
    /// Action for when weapon animations finish
    /// </summary>
    public System.Action onAnimationFinish;
    public System.Action<string> onAnimationEvent; //Redirects animation events, use this

    private float animationTime;
    private float animationTimer;

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);

        // Falls back to an Animation on the same GameObject; with none, the component disables
        // itself so Update never runs.
        if (animation == null)
        {
            animation = GetComponent<Animation>();

            if (animation == null)
            {
                enabled = false;
            }
        }
    }

    /// <summary>
    /// Plays the animation for the Animation component on this Weapon.
    /// </summary>
    /// <param name="animationName">Name of the animation found in the Animation component</param>
    public void PlayAnimation(string animationName)
    {
        // An unknown clip name clears clip, which also stops Update from counting toward a finish,
        // so onAnimationFinish is not raised for it.
        if (animation.GetClip(animationName) != null)
        {
            animation.clip = animation.GetClip(animationName);
            animation.Play(animationName);

            animationTimer = 0;
            // The finish timer uses the clip length once, regardless of wrap mode or speed; a 1.5
            // s clip fires the finish after 1.5 s of game time.
            animationTime = GetClipLength(animationName);
        }
        else
        {
            animation.clip = null;
        }
    }

    /// <summary>
    /// Stops the currently playing animation on the animation component on this weapon.
    /// </summary>
    public void StopAnimations()
    {
        animation.Stop();
    }

    /// <summary>
    /// Event trigger for animation components.
    /// </summary>
    /// <param name="eventName">Name of the event, passed in from the animation component.</param>
    public virtual void OnAnimationEvent(string eventName)
    {
        if (onAnimationEvent != null)
        {
            onAnimationEvent(eventName);
        }
    }

    /// <summary>
    /// Gets the length of an animation by name.
    /// </summary>
    /// <param name="clipName">Name of the animation to get the length from</param>
    /// <returns>length of the animation, 0 if none found</returns>
    public float GetClipLength(string clipName)
    {
        AnimationClip clip = animation.GetClip(clipName);

        if (clip != null)
        {
            return clip.length;
        }

        return 0;
    }

    void Update()
    {
        if (animation != null && animation.clip != null)
        {
            /* Check if animation is finished. */
            animationTimer += Time.deltaTime;

            // A zero-length clip finishes on the very next Update.
            if (animationTimer >= animationTime)
            {
                OnAnimationFinish();
            }
        }
    }

    /// <summary>
    /// Wait until current animation is fully finished.
    /// </summary>
    private void OnAnimationFinish()
    {
        animation.clip = null;
        animationTimer = 0;
        animationTime = 0;

        // The callback is cleared after invoking, so subscribers are one-shot and must re-register
        // for each animation.
        if (onAnimationFinish != null)
        {
            onAnimationFinish();
            // Cleared after the call, so a handler that subscribes again inside its own invocation
            // is discarded by this line.
            onAnimationFinish = null;
        }
    }
}

/// <summary>
/// WeaponAnimation for transformable weapons.
/// </summary>
[RequireComponent(typeof(WeaponLogicTransformable))]
public class WeaponAnimationTransformable : WeaponAnimation
{
    private WeaponLogicTransformable transformable;

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);
        transformable = baseWeapon.GetComponent<WeaponLogicTransformable>();
    }

    public override void OnAnimationEvent(string eventName)
    {
        base.OnAnimationEvent(eventName);

        //Redirect event to the active mode
        WeaponAnimation anim = transformable.activeMode.Get<WeaponAnimation>();

        if (anim != null)
        {
            anim.OnAnimationEvent(eventName);
        }
    }
}
