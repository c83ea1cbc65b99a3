/*
 * Tracks a boost meter. Quick boosts drain fixed amounts and sustained boosting drains per frame,
 * while FixedUpdate regenerates the meter only after canRegen is set by StartCooldown and only
 * while not boosting. Every change goes through UpdateValue, which notifies OnValueChanged and
 * enters overload when the value reaches zero or below. During overload, Update counts up past
 * overloadDuration and then refills to maxValue, and CanBoost stays false throughout. Over Photon
 * the owner sends the overload flag and the value, and receivers apply them.
 */
using System;
using System.Collections;
using UnityEngine;

public class PlayerBoost : MonoBehaviour 
{
    #region Attributes
    [Header("Base Values")]
    public float maxValue;
    public float drain;
    public float regenRate;
    
    [Header("QuickBoost")]
    public float quickBoostDrain;
    public float quickBoostCancelMultiplier;

    [Header("Overload")]
    public float overloadDuration;
    public float cooldownDuration;

    public Action<float> OnValueChanged;
    public Action OnValueZero;

    private float currentValue;
    private float overloadTimer;
    private bool  overloaded    = false;

    [HideInInspector]
    public bool    canRegen;

    private PlayerPhysics playerPhysics;
    #endregion

    #region Properties
    public float Current
    {
        get { return currentValue; }
        private set { currentValue = value;  }
    }

    public float CurrentPercent
    {
        // Clamped to 0..1, e.g. 30 of 120 gives 0.25, and a negative value left by a large drain
        // reads 0.
        get { return Mathf.Clamp01(currentValue / maxValue); }
    }

    public string CurrentPercentString
    {
        // Formats as a whole percent, e.g. 0.25 becomes 25%.
        get { return string.Format("{0:0%}", CurrentPercent); }
    }

    public bool Depleted
    {
        get { return Current <= 0; }
    }

    public float OverloadTimer
    {
        get { return overloadTimer; }
        private set { overloadTimer = value; }
    }

    public float OverloadPercent
    {
        get { return Mathf.Clamp01(overloadTimer / overloadDuration); }
    }

    public bool Overloaded
    {
        get { return overloaded; }
        private set { overloaded = value; }
    }

    public bool CanBoost
    {
        // Both conditions matter: an overloaded meter cannot boost even after its value is
        // restored, and an empty meter cannot boost before the overload flag is set.
        get { return !overloaded && currentValue > 0; }
    }
    #endregion

    void Start()
    {
        // Reset notifies listeners, so any OnValueChanged subscriber added before Start sees the
        // full value.
        Reset();
        overloadTimer = 0;
        playerPhysics = Utility.GetComponent<PlayerPhysics>(gameObject);
    }

    public void Reset()
    {
        UpdateValue(maxValue);
    }

    public float CalculateResult(float drain)
    {
        // The result can go negative; e.g. 5 minus a drain of 20 gives -15, which UpdateValue
        // stores unclamped and treats as depleted.
        return Current - drain;
    }

    public void UpdateValue(float value)
    {
        Current = value;

        if (OnValueChanged != null)
        {
            OnValueChanged(Current);
        }

        // An update at or below zero starts the overload and its timer, unless one is running.
        if (Depleted && !Overloaded)
        {
            Overload();
        }
    }

    public void ApplyDrain(float drain)
    {
        UpdateValue(CalculateResult(drain));
    }

    public void QuickBoost()
    {
        if (!CanBoost)
        {
            return;
        }

        ApplyDrain(quickBoostDrain);
    }

    public void QuickBoostCancel()
    {
        if (!CanBoost)
        {
            return;
        }
        // A cancel costs the quick-boost drain scaled by the multiplier, e.g. 20 times 1.5 is 30,
        // and then enables regen.
        ApplyDrain(quickBoostDrain * quickBoostCancelMultiplier);
        StartCooldown();
    }

    public void LoopBoost()
    {
        if (!CanBoost)
        {
            return;
        }
        // Scaled by frame time, so drain acts as a per-second rate when this is called once per
        // frame.
        ApplyDrain(drain * Time.deltaTime);
    }

    public void StartCooldown()
    {
        StopCoroutine(Cooldown());
        StartCoroutine(Cooldown());
    }

    public void ApplyBonus(float multiplier)
    {
        // A non-negative multiplier scales capacity, e.g. 100 times 1.5 is 150, without changing
        // the current value. A negative one leaves capacity alone and makes sustained and quick
        // boosts free.
        if (multiplier >= 0)
        {
            maxValue = maxValue * multiplier;
        }
        else
        {
            drain = 0;
            quickBoostDrain = 0;
        }
    }

    /// <summary>
    /// The relative bonus is applied before the absolute one, then the result is floored and the
    /// meter refilled; e.g. 100 with relative 0.25 and absolute 10 gives 125 + 10 = 135, full.
    /// </summary>
    public void ApplyBonus(float absoluteBonus, float relativeBonus)
    {
        // First apply the relative bonus
        maxValue = maxValue * (1f + relativeBonus);

        // Then apply the absolute bonus
        maxValue = maxValue + absoluteBonus;       
     
        // Floor value
        maxValue = Mathf.Floor(maxValue);

        // Update boost bar
        UpdateValue(maxValue);
    }    

    private void Overload()
    {
        Overloaded = true;
        // The timer restarts from zero for each new overload, and OnValueZero fires once per
        // overload because UpdateValue only calls this when not already overloaded.
        OverloadTimer = 0;
        if (OnValueZero != null)
        {
            OnValueZero();
        }
    }

    #region Monobehaviour
    void Update()
    {
        if (!Overloaded) 
        {
            return;
        }
        
        // Counts while the timer is at or under overloadDuration; e.g. a duration of 2 with 0.5 s
        // frames adds on five frames to reach 2.5, and overload ends on the sixth.
        if (OverloadTimer <= overloadDuration)
        {
            OverloadTimer += Time.deltaTime;
        }
        else
        {
            Overloaded = false;
            // Cleared before Reset, so the refill to maxValue goes through UpdateValue as an
            // ordinary update.
            Reset();
        }

        // Fires on every frame of overload, including the frame it ends, with the current value.
        if (OnValueChanged != null)
        {
            OnValueChanged(Current);
        }
    }
    #endregion

    #region Enumerators
    private IEnumerator Cooldown()
    {
        // canRegen is set as soon as the coroutine starts, and this class never clears it.
        canRegen = true;
        yield return null;
    }
    #endregion

    void FixedUpdate()
    {
        // Regen needs a non-overloaded, non-empty meter, regen enabled and no active boost, so a
        // depleted meter recovers only through the overload timer.
        if (!CanBoost)
        {
            return;
        }

        if (!canRegen)
        {
            return;
        }

        if (playerPhysics.boosting)
        {
            return;
        }

        float result = Current + (Time.deltaTime * regenRate);
        // Clamped to capacity, e.g. 98 + 0.02 × 200 = 102 becomes 100 when maxValue is 100.
        result = Mathf.Clamp(result, 0, maxValue);
        UpdateValue(result);
    }

    #region Serialization
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) 
    {
        if (stream.isWriting) 
        {
            // The flag is written before the value, and the read side has to use the same order.
            stream.SendNext(Overloaded);
            stream.SendNext(Current);
        }
        else
        {
            bool overloaded = (bool)stream.ReceiveNext();
            float current = (float)stream.ReceiveNext();
            // UpdateValue runs the local overload check on the received value, so the first zero
            // starts the overload timer here; the sender's flag is taken after it.
            UpdateValue(current);
            Overloaded = overloaded;
        }
    }
    #endregion
}
