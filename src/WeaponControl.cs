/*
 * Routes attack input to per-direction callbacks. Trigger picks a path from controlType: OneShot
 * fires the neutral callback, HoldAndRelease fires the hold callback, and every other type,
 * Directional and Any alike, goes through TriggerDirectional, which reads movementDirection.
 * Release and special callbacks run only when their own Trigger methods are called. Every callback
 * passes through DoAction, which drops the call when the GameObject is inactive or nothing is
 * subscribed.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(WeaponBase))]
public class WeaponControl : WeaponComponent
{
    public enum Type { OneShot = 0, HoldAndRelease, Directional, Any }

    [SerializeField] private WeaponControl.Type _controlType;

    /// <summary>
    /// Only x and z are read, by TriggerDirectional; nothing in this class writes it.
    /// </summary>
    [HideInInspector] public Vector3 movementDirection;

    public Action onNeutralAttack;
    public Action onForwardAttack;
    public Action onBackAttack;
    public Action onLeftAttack;
    public Action onRightAttack;
    public Action onHoldAttack;
    public Action onReleaseAttack;
    public Action onSpecialAttack;

    public virtual WeaponControl.Type controlType
    {
        get => _controlType;
    }

    public virtual void Trigger()
    {
        if (controlType == WeaponControl.Type.OneShot)
        {
            TriggerOneShot();
        }
        else if (controlType == WeaponControl.Type.HoldAndRelease)
        {
            TriggerHold();
        }
        else
        {
            TriggerDirectional();
        }
    }

    /// <summary>
    /// The larger of |x| and |z| picks the axis, with ties going to z, and that component must pass
    /// ±0.25 or the attack is neutral. For example, (0.1, 0, -0.6) gives back; (0.2, 0, 0.1) picks
    /// x, but 0.2 is under 0.25, so it is neutral.
    /// </summary>
    public virtual void TriggerDirectional()
    {
        float movementX = Mathf.Abs(movementDirection.x);
        float movementZ = Mathf.Abs(movementDirection.z);

        if (movementX > movementZ)
        {
            if (movementDirection.x > 0.25f)
            {
                DoAction(onRightAttack);
            }
            else if (movementDirection.x < -0.25f)
            {
                DoAction(onLeftAttack);
            }
            else
            {
                DoAction(onNeutralAttack);
            }
        }
        else
        {
            if (movementDirection.z > 0.25f)
            {
                DoAction(onForwardAttack);
            }
            else if (movementDirection.z < -0.25f)
            {
                DoAction(onBackAttack);
            }
            else
            {
                DoAction(onNeutralAttack);
            }
        }
    }

    public virtual void TriggerOneShot()
    {
        DoAction(onNeutralAttack);
    }

    public virtual void TriggerHold()
    {
        DoAction(onHoldAttack);
    }

    public virtual void TriggerRelease()
    {
        DoAction(onReleaseAttack);
    }

    public virtual void TriggerSpecial()
    {
        DoAction(onSpecialAttack);
    }

    /// <summary>
    /// Passes through WeaponLogic.CanTrigger, and answers false when no WeaponLogic is found.
    /// </summary>
    public virtual bool CanTrigger()
    {
        if (Get<WeaponLogic>() != null)
        {
            return Get<WeaponLogic>().CanTrigger();
        }

        return false;
    }

    /// <summary>
    /// Drops every subscriber of all eight callbacks, including bindings such as the one
    /// WeaponParrying adds to onSpecialAttack.
    /// </summary>
    public void RemoveListeners()
    {
        onNeutralAttack = null;
        onForwardAttack = null;
        onBackAttack = null;
        onLeftAttack = null;
        onRightAttack = null;
        onHoldAttack = null;
        onReleaseAttack = null;
        onSpecialAttack = null;
    }

    protected virtual void DoAction(Action action)
    {
        if (!gameObject.activeSelf) return;
        if (action == null) return;

        action();
    }
}
