/*
 * Base weapon behavior shared through virtual members. It holds the hand slot, idle flag and lock
 * target, and after Initialize it listens to WeaponAnimation events, turning the OnCheckHit event
 * into a call to OnHit. The UI_ methods forward to WeaponUI only when one is present. Hit, control
 * and stop hooks are empty here, and CanTrigger always allows firing, leaving subclasses to supply
 * behavior.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(WeaponBase))]
public class WeaponLogic : WeaponComponent
{
    public const string OnCheckHit = "OnCheckHit";
    [SerializeField] private bool _isRanged;

    [SerializeField] private WeaponHandSlot _handSlot;

    [HideInInspector] public Transform lockTarget;

    public Action<float> onCooldownTick;
    public Action<int> onCooldownFinish;

    [SerializeField] private bool _isIdle = true;

    protected WeaponAnimation weaponAnimation;
    protected PlayerCamera playerCamera;
    protected PlayerAnimation playerAnimation;

    public virtual bool isRanged
    {
        get => _isRanged;
    }

    public virtual WeaponHandSlot handSlot
    {
        get => _handSlot;
        set => _handSlot = value;
    }

    public virtual bool isIdle
    {
        get => _isIdle;
        set => _isIdle = value;
    }

    public bool shouldMirrorAnimations
    {
        // Left-hand weapons play mirrored animations; ToggleMirroring applies this to
        // PlayerAnimation.
        get => handSlot == WeaponHandSlot.LeftHand;
    }

    public bool isLockedOn
    {
        get => lockTarget != null;
    }

    public float lockTargetDistance
    {
        // Reads lockTarget without a null check, so callers test isLockedOn first.
        get => Vector3.Distance(lockTarget.position, playerRoot.transform.position);
    }

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);

        // Initialize expects a WeaponAnimation on the weapon, since the subscription below
        // dereferences it.
        weaponAnimation = Get<WeaponAnimation>();
        playerCamera = Utility.GetComponent<PlayerCamera>(playerRoot);
        playerAnimation = Utility.GetComponent<PlayerAnimation>(playerRoot);

        weaponAnimation.onAnimationEvent += OnAnimationEvent;
    }

    public virtual void SetTarget(Transform target)
    {
        lockTarget = target;
    }

    public virtual void ToggleMirroring()
    {
        if (shouldMirrorAnimations)
        {
            playerAnimation.EnableMirroring();
        }
        else
        {
            playerAnimation.DisableMirroring();
        }
    }

    /// <summary>
    /// WeaponControl.CanTrigger passes this answer through.
    /// </summary>
    public virtual bool CanTrigger()
    {
        return true;
    }

    public virtual void UI_Trigger()
    {
        WeaponUI ui = Get<WeaponUI>();

        if (ui != null)
        {
            ui.Trigger();
        }
    }

    public virtual void UI_TriggerAlt()
    {
        WeaponUI ui = Get<WeaponUI>();

        if (ui != null)
        {
            ui.TriggerAlt();
        }
    }

    public virtual void UI_TriggerError()
    {
        WeaponUI ui = Get<WeaponUI>();

        if (ui != null)
        {
            ui.TriggerError();
        }
    }

    public virtual void BindControls()
    {
        
    }

    public virtual void ForceStop()
    {
        
    }

    public virtual void OnHit()
    {
    }
    
    public virtual void OnBlockedHit(bool powerAttack)
    {
    }

    public virtual void OnSuccessfulHit()
    {
    }

    public virtual void OnAnimationEvent(string eventName)
    {
        // Compared by string value, so the animation event name must match the OnCheckHit constant
        // exactly.
        if (eventName == OnCheckHit)
        {
            OnHit();
        }
    }
}
