/*
 * Turns one weapon into a wrapper around several mode weapons held in `modes`, and only one of
 * them is active at a time. Initialize sets up every mode, shows the first one and binds this
 * weapon's input. Each attack input is then forwarded to whichever mode is active when the input
 * fires. A transform either plays an animation whose events later call SwitchModes through
 * OnAnimationEvent, or switches directly. ActivateMode moves the lock target, UI, bindings,
 * effects and the onTransform callback onto the new mode. `activeIndex` is the shared cursor into
 * `modes`, `animTransform` and `transformParticles`.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(WeaponBase))]
[RequireComponent(typeof(WeaponColor))]
[RequireComponent(typeof(WeaponControlTransformable))]
public class WeaponLogicTransformable : WeaponLogic
{
    /// <summary>
    /// Animation event names checked in OnAnimationEvent: the first cycles to the next mode, the
    /// other two force base or alt mode.
    /// </summary>
    public const string OnTransformEvent = "OnTransformEvent";
    public const string OnTransformBaseEvent = "OnTransformBase";
    public const string OnTransformAltEvent = "OnTransformAlt";

    [Header("Transformable Settings")]
    public WeaponBase[] modes;
    /// <summary>
    /// Indexed by the current `activeIndex`, so entry i is the animation played when leaving mode
    /// i.
    /// </summary>
    public string[] animTransform;
    /// <summary>
    /// Optional and indexed like `modes`; a missing index or null entry just skips the particles.
    /// </summary>
    public ParticleSystem[] transformParticles;

    [Header("Transformable Audio")]
    public AudioSource audioSource;
    public AudioClip transformSFX;

    /// <summary>
    /// Called on Transform.
    /// </summary>
    public Action onTransform;

    [HideInInspector]
    public WeaponBase activeMode;

    // Properties
    public override bool isRanged { get { return activeMode.Get<WeaponLogic>().isRanged; } }
    public override WeaponHandSlot handSlot
    {
        get { return activeMode.Get<WeaponLogic>().handSlot; }
        // Writes the slot to every mode, not just the active one, so all modes agree after a
        // switch.
        set
        {
            foreach (WeaponBase mode in modes)
                mode.Get<WeaponLogic>().handSlot = value;
        }
    }
    /// <summary>
    /// True whenever any mode other than the first is active; modes[0] is treated as the base mode.
    /// </summary>
    public bool isTransformed { get { return activeMode != modes[0]; } }

    // Cache
    protected int activeIndex;
    private int nextIndex;

    private bool isTransforming;
    private bool hasChangedWeapon;
    private WeaponUITransformable weaponUI;

    #region Initialization
    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);
        // Every mode gets its own controls bound, which fills the WeaponControl delegates that
        // this weapon's handlers later forward into. Each mode starts hidden.
        for (int i = 0; i < modes.Length; i++)
        {
            modes[i].Initialize(baseWeapon.playerRoot);
            modes[i].gameObject.SetActive(false);

            WeaponLogic weaponLogic = modes[i].Get<WeaponLogic>();
            if (weaponLogic != null)
                weaponLogic.BindControls();

            WeaponBoostDrain weaponBoost = modes[i].Get<WeaponBoostDrain>();
            if (weaponBoost != null)
                weaponBoost.OnBoostDrained += OnBoostDrained;
        }

        // Requires at least one mode; the first mode is the one shown at start.
        activeIndex = 0;
        activeMode = modes[activeIndex];
        activeMode.gameObject.SetActive(true);

        weaponUI = gameObject.GetComponent<WeaponUITransformable>();
        if (weaponUI != null)
            weaponUI.OnTransform();
    }

    /// <summary>
    /// Bind player input.
    /// </summary>
    public override void BindControls()
    {
        // Clears earlier handlers first, because ActivateMode calls this on every switch and the
        // handlers would otherwise stack.
        Get<WeaponControl>().RemoveListeners();

        Get<WeaponControl>().onSpecialAttack += TriggerTransform;
        // The active mode's delegate is read when the input fires, not when it is bound, so the
        // same handler follows the current mode.
        Get<WeaponControl>().onNeutralAttack += () =>
        {
            DoAttack(activeMode.Get<WeaponControl>().onNeutralAttack);
        };
        Get<WeaponControl>().onForwardAttack += () =>
        {
            DoAttack(activeMode.Get<WeaponControl>().onForwardAttack);
        };
        Get<WeaponControl>().onBackAttack += () =>
        {
            DoAttack(activeMode.Get<WeaponControl>().onBackAttack);
        };

        // With mirroring on, left and right inputs are swapped before they reach the mode. The
        // flag is read at bind time, and each mode switch rebinds.
        if (shouldMirrorAnimations)
        {
            Get<WeaponControl>().onLeftAttack += () =>
            {
                DoAttack(activeMode.Get<WeaponControl>().onRightAttack);
            };
            Get<WeaponControl>().onRightAttack += () =>
            {
                DoAttack(activeMode.Get<WeaponControl>().onLeftAttack);
            };
        }
        else
        {
            Get<WeaponControl>().onLeftAttack += () =>
            {
                DoAttack(activeMode.Get<WeaponControl>().onLeftAttack);
            };
            Get<WeaponControl>().onRightAttack += () =>
            {
                DoAttack(activeMode.Get<WeaponControl>().onRightAttack);
            };
        }

        Get<WeaponControl>().onHoldAttack += () =>
        {
            DoAttack(activeMode.Get<WeaponControl>().onHoldAttack);
        };
        Get<WeaponControl>().onReleaseAttack += () =>
        {
            DoAttack(activeMode.Get<WeaponControl>().onReleaseAttack);
        };
    }
    #endregion

    #region Transform
    public virtual void SwitchModes()
    {
        // Cycles forward and wraps around: with two modes, 0 goes to 1 and 1 goes back to 0.
        activeIndex++;
        if (activeIndex >= modes.Length)
            activeIndex = 0;
        if (activeIndex < 0)
            activeIndex = modes.LastIndex();

        ActivateMode(activeIndex);
    }

    public virtual void ForceBaseMode() 
    {
        SwitchModes();
    }

    public virtual void ForceAltMode()
    {
        SwitchModes();
    }

    protected virtual void TriggerTransform()
    {
        // Gated by CanTransform; ForceTriggerTransform skips this check.
        if (!CanTransform())
            return;

        ForceTriggerTransform();
    }

    protected void ForceTriggerTransform()
    {
        // If animations can't blend, nothing happens here; the mode only changes later, when a
        // transform event name reaches OnAnimationEvent.
        if (!playerAnimation.canBlendAnimations)
            return;

        ToggleMirroring();

        // Animation is disabled during the transform clip and turned back on when the clip
        // finishes.
        playerAnimation.OnFinishAnimation += playerAnimation.EnableAnimation;

        playerAnimation.DisableAnimation();
        playerAnimation.PlayAnimation(animTransform[activeIndex]);
    }

    /// <summary>
    /// Activate the mode and disables other modes
    /// </summary>
    /// <param name="newIndex"></param>
    protected void ActivateMode(int newIndex)
    {
        // Must run before activeMode is reassigned, so the outgoing mode drops its target.
        activeMode.Get<WeaponLogic>().SetTarget(null);
        foreach (WeaponBase weapon in this.modes)
            weapon.gameObject.SetActive(false);

        activeMode = modes[activeIndex];
        activeMode.gameObject.SetActive(true);
        activeMode.Get<WeaponLogic>().SetTarget(lockTarget);

        if (weaponUI != null)
            weaponUI.OnTransform();

        BindControls();
        PlayFX();

        if (onTransform != null)
            onTransform();
    }

    private void PlayFX()
    {
        if (transformParticles.IsValidIndex(activeIndex))
        {
            ParticleSystem particleSystem = transformParticles[activeIndex];
            if (particleSystem != null)
                particleSystem.Play();
        }
        audioSource.PlayOneShot(transformSFX);
    }
    #endregion

    #region Attacks
    private void DoAttack(Action action)
    {
        // Copies this weapon's movement direction onto the mode's control before invoking, so the
        // mode's attack sees the current input direction.
        activeMode.Get<WeaponControl>().movementDirection = Get<WeaponControl>().movementDirection;
        if (action != null)
            action();
    }

    protected bool CanTransform()
    {
        // The result is the CanEnable value of the last mode that has a WeaponBoostDrain, or true
        // if no mode has one.
        bool canTransform = true;
        foreach (WeaponBase mode in modes)
        {
            if (mode.Get<WeaponBoostDrain>() != null)
                canTransform = mode.Get<WeaponBoostDrain>().CanEnable();
        }
        return canTransform;
    }
    #endregion

    #region Events
    public override void OnBlockedHit(bool powerAttack)
    {
        activeMode.Get<WeaponLogic>().OnBlockedHit(powerAttack);
    }

    public override void OnSuccessfulHit()
    {
        activeMode.Get<WeaponLogic>().OnSuccessfulHit();
    }

    public override void OnHit()
    {
        activeMode.Get<WeaponLogic>().OnHit();
    }
    #endregion

    #region Handlers
    public override void SetTarget(Transform target)
    {
        base.SetTarget(target);
        activeMode.Get<WeaponLogic>().SetTarget(target);
    }

    private void OnBoostDrained()
    {
        // Only relevant away from the base mode: it plays the transform animation when blending is
        // possible, and otherwise switches modes at once.
        if (isTransformed)
            if (playerAnimation.canBlendAnimations)
                ForceTriggerTransform();
            else
                SwitchModes();
    }

    public override void OnAnimationEvent(string eventName)
    {
        base.OnAnimationEvent(eventName);
        if (eventName == OnTransformEvent)
            SwitchModes();
        else if (eventName == OnTransformBaseEvent)
            ForceBaseMode();
        else if (eventName == OnTransformAltEvent)
            ForceAltMode();
    }
    #endregion
}
