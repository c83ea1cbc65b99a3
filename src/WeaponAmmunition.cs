/*
 * Ammunition counter for a weapon. Initialize fills it to ammoMax and finds the weapon UI's text
 * and gauge elements; ConsumeAmmo subtracts the drain and clamps the result, and every change
 * refreshes the UI. Listeners receive the new count through onConsume and are told through onEmpty
 * when it reaches zero. Bonuses scale the capacity or, with a negative multiplier, make firing
 * free.
 */
using UnityEngine;

[RequireComponent(typeof(WeaponBase))]
public class WeaponAmmunition : WeaponComponent
{
    public int ammoMax;
    /// <summary>
    /// Ammo used per shot by ConsumeAmmo(); zero or less counts as infinite.
    /// </summary>
    public int ammoDrain = 1;

    public System.Action<int> onConsume;
    public System.Action onEmpty;

    [Header("User Interface")]
    public bool updateUIText = true;
    public bool updateUIGauge = true;

    public Color colorDefault = Color.white;
    public Color colorLow = Color.yellow;
    public Color colorDepleted = Color.red;

    [HideInInspector]
    public int ammoLeft;

    private WeaponUIText uiText;
    private WeaponUIGauge uiGauge;

    public int Remaining
    {
        get { return Mathf.Clamp(ammoLeft, 0, ammoMax); }
    }

    public float RemainingPercent
    {
        // Fraction of capacity left, clamped to 0..1. For example, 3 of 20 gives 0.15, which
        // UpdateUI colors as low.
        get { return Mathf.Clamp01((float)ammoLeft / (float)ammoMax); }
    }

    public string RemainingPercentString
    {
        // Formats as a whole percentage, so 0.15 becomes 15%.
        get { return string.Format("{0:0%}", RemainingPercent); }
    }

    public bool Full
    {
        get { return Remaining >= ammoMax; }
    }

    public bool Empty
    {
        get { return Remaining <= 0; }
    }

    public bool IsInfinite
    {
        get { return ammoDrain <= 0; }
    }

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);

        ammoLeft = ammoMax;

        WeaponUI ui = Get<WeaponUI>();
        if (ui != null)
        {
            uiText = ui.GetElement<WeaponUIText>();
            uiGauge = ui.GetElement<WeaponUIGauge>();
        }

        UpdateUI();
    }

    public void ConsumeAmmo()
    {
        ConsumeAmmo(ammoDrain);
    }

    public void ConsumeAmmo(int amount)
    { 
        ammoLeft -= amount;
        // Clamping also stops a negative amount from raising ammo above ammoMax.
        ammoLeft = Mathf.Clamp(ammoLeft, 0, ammoMax);

        UpdateUI();

        if (onConsume != null)
        {
            onConsume.Invoke(ammoLeft);
        }

        // onEmpty fires on every consume made while at zero, not only the first time the count
        // reaches zero.
        if (ammoLeft == 0 && onEmpty != null)
        {
            onEmpty.Invoke();
        }
    }

    public void RestoreAmmo()
    {
        ammoLeft = ammoMax;
        UpdateUI();
    }

    public void ApplyBonus(float multiplier)
    {
        if (multiplier >= 0.0f)
        {
            // Scales capacity without touching ammoLeft, so 30 * 1.5 gives 45. A negative
            // multiplier leaves capacity alone and sets the drain to 0.
            ammoMax = Mathf.RoundToInt(ammoMax * multiplier);
        }
        else
        {
            ammoDrain = 0;
        }
        UpdateUI();
    }

    public void ApplyBonus(float absoluteBonus, float relativeBonus)
    {
        float bonus = ammoMax;
        bonus *= (1.0f + relativeBonus);
        bonus += absoluteBonus;
        // For example, ammoMax 20 with relative 0.5 and absolute 5 gives 20 * 1.5 + 5 = 35. The
        // cast drops any fraction, and ammo is refilled to the new maximum.
        ammoMax = (int)bonus;
        ammoLeft = ammoMax;

        UpdateUI();
    }

    private void UpdateUI()
    {
        if (updateUIText && uiText != null)
        {
            uiText.SetText(ammoLeft.ToString());

            // Text and gauge share the same thresholds: depleted at 0, low at 20% or less, default
            // above that.
            if (RemainingPercent <= 0.0f)
            {
                uiText.SetColor(colorDepleted);
            }
            else if (RemainingPercent <= 0.2f)
            {
                uiText.SetColor(colorLow);
            }
            else
            {
                uiText.SetColor(colorDefault);
            }
        }

        if (updateUIGauge && uiGauge != null)
        {
            uiGauge.progress = RemainingPercent;

            if (RemainingPercent <= 0.0f)
            {
                uiGauge.SetColor(colorDepleted);
            }
            else if (RemainingPercent <= 0.2f)
            {
                uiGauge.SetColor(colorLow);
            }
            else
            {
                uiGauge.SetColor(colorDefault);
            }
        }
    }
}
