/*
 * Holds one player's health and turns incoming damage into a new health value. ApplyDamage sends
 * the damage to CalculateResult, which returns the resulting health rather than the damage.
 * UpdateValue then clamps that health to 0..maxValue and raises the change events, followed by the
 * depleted event once health is zero. Start fills health to maxValue and caches the weapon
 * component that CalculateResult reads.
 */
using System;
using UnityEngine;

public class PlayerHealth : MonoBehaviour
{
    public float maxValue = 0.0f;

    public float Current
    {
        get { return currentValue; }
        private set { currentValue = value; }
    }

    public float CurrentPercent
    {
        // Ratio of current to max, clamped to 0..1; CurrentPercentString formats it, so 50 of 200
        // shows as 25%.
        get { return Mathf.Clamp01(currentValue / maxValue); }
    }

    public string CurrentPercentString
    {
        get { return string.Format("{0:0%}", CurrentPercent); }
    }

    public bool CanTakeDamage { get; set; }

    public bool Alive
    {
        get { return Current > 0.0f; }
    }

    public bool Depleted
    {
        get { return Current <= 0.0f; }
    }

    [SerializeField]
    private float currentValue = 0;

    public Action<float> OnValueChanged;
    public Action<float, Vector3> OnValueChangedWithDirection;
    public Action<PlayerHealth> OnValueDepleted;

    public float deflection;
    public bool isGuardFraming;

    private bool cheatInvulnerability;
    private PlayerAnimation playerAnimation;
    private PlayerMovement playerMovement;
    private PlayerWeapon playerWeapon;

    void Start()
    {
        CanTakeDamage = true;
        Current = maxValue;

        playerAnimation = Utility.GetComponent<PlayerAnimation>(gameObject);
        playerMovement = Utility.GetComponent<PlayerMovement>(gameObject);
        playerWeapon = Utility.GetComponent<PlayerWeapon>(gameObject);
    }

    /// <summary>
    /// Reductions multiply: blocking with damageReduction 0.5 and deflection 0.2 turns 100 damage
    /// into 100 × 0.5 × 0.8 = 40, so health 150 becomes 110. Negative damage is clamped to 0, so it
    /// never heals. Invulnerability or guard framing zero the damage. Nothing is stored here; the
    /// caller passes the result on to UpdateValue.
    /// </summary>
    public float CalculateResult(float damage)
    {
        var result = damage;

        if (playerWeapon.GetActiveWeapon() != null)
        {
            var blocking = playerWeapon.GetActiveWeapon().Get<WeaponBlocking>();
            if (blocking != null)
            {
                if (blocking.isBlocking)
                {
                    result *= 1.0f - blocking.damageReduction;
                }
            }
        }

        result *= 1.0f - deflection;

        result = Mathf.Clamp(result, 0.0f, float.PositiveInfinity);

        if (cheatInvulnerability)
        {
            result = 0.0f;
        }

        if (isGuardFraming)
        {
            result = 0.0f;
        }

        return Current - result;
    }

    public void UpdateValue(float value, Vector3 damageDirection)
    {
        // After clamping, health never exceeds maxValue or drops below zero, so Depleted means
        // exactly zero.
        Current = Mathf.Clamp(value, 0, maxValue);

        if (OnValueChanged != null)
        {
            OnValueChanged(Current);
        }

        if (OnValueChangedWithDirection != null)
        {
            OnValueChangedWithDirection(Current, damageDirection);
        }

        // Fires on every update that leaves health at zero, including further hits on a player who
        // is already depleted.
        if (Depleted && OnValueDepleted != null)
        {
            OnValueDepleted(this);
        }
    }

    public void ApplyDamage(float damageTaken)
    {
        UpdateValue(CalculateResult(damageTaken), Vector3.zero);
    }

    public void ApplyDamage(float damageTaken, Vector3 damageDirection)
    {
        UpdateValue(CalculateResult(damageTaken), damageDirection);
    }

    public void AllowDamage()
    {
        CanTakeDamage = true;
    }

    public void DisallowDamage()
    {
        CanTakeDamage = false;
    }

    /// <summary>
    /// A non-negative multiplier scales maxValue but leaves Current as it is; a negative one turns
    /// on invulnerability instead and leaves maxValue unchanged.
    /// </summary>
    public void ApplyBonus(float multiplier)
    {
        if (multiplier >= 0)
        {
            maxValue = maxValue * multiplier;
        }
        else
        {
            cheatInvulnerability = true;
        }
    }

    /// <summary>
    /// The relative bonus applies before the absolute one, the result is floored, and health is
    /// refilled: max 100 with relative 0.25 and absolute 10 becomes 100 × 1.25 + 10 = 135.
    /// </summary>
    public void ApplyBonus(float absoluteBonus, float relativeBonus)
    {
        maxValue = maxValue * (1.0f + relativeBonus);
        maxValue = maxValue + absoluteBonus;
        maxValue = Mathf.Floor(maxValue);

        Current = maxValue;
    }

    public void ApplyInvulnerability(float absoluteBonus, float relativeBonus)
    {
        cheatInvulnerability = true;
    }
}
