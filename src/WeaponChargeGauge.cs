using UnityEngine;

/// <summary>
/// Component that allows weapons to have a charge gauge within it.
/// </summary>
public class WeaponChargeGauge : WeaponComponent
{
    public float maxCharge = 10;
    public float chargeGain = 1;
    public float chargeDrain = 1;

    public bool startFull;

    [Header("User Interface")]
    public bool updateUIGauge = true;
    public Color colorDefault = Color.white;
    public Color colorDraining = Color.yellow;

    public System.Action<float> onValueChanged;

    protected float currentCharge;
    protected bool draining;
    protected WeaponUI weaponUI;
    private bool initialized;

    /// <summary>
    /// Gets the remaining charge in float type.
    /// </summary>
    public float Remaining
    {
        // Can read past the range for a frame, because Update subtracts before clamping; Remaining
        // hides that.
        get { return Mathf.Clamp(currentCharge, 0, maxCharge); }
    }

    /// <summary>
    /// Gets the remaining charge in percentage between 0 to 1.
    /// </summary>
    public float RemainingPercent
    {
        // maxCharge of zero gives NaN or infinity before clamping.
        get { return Mathf.Clamp01(currentCharge / maxCharge); }
    }

    /// <summary>
    /// Gets the remaining charge into a string e.g. 0%, 50%, 100%
    /// </summary>
    public string RemainingPercentString
    {
        get { return string.Format("{0:0%}", RemainingPercent); }
    }

    /// <summary>
    /// Checks if the gauge is full;
    /// </summary>
    public bool Full
    {
        get { return currentCharge >= maxCharge; }
    }

    /// <summary>
    /// Checks if the gauge is empty;
    /// </summary>
    public bool Empty
    {
        get { return currentCharge <= 0; }
    }

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);

        if (startFull)
        {
            currentCharge = maxCharge;
        }

        weaponUI = Get<WeaponUI>();
        initialized = true;
    }

    /// <summary>
    /// Sets if the charge gauge should start draining
    /// </summary>
    public void SetDraining(bool val)
    {
        draining = val;
    }

    void Update()
    {
        //Update Remaining Charge
        if (draining)
        {
            // Overshoot below zero persists for one frame: at 0.2 charge, drain 1 and delta 0.5 it
            // reads -0.3, then snaps to 0.
            if (currentCharge > 0)
            {
                currentCharge -= chargeDrain * Time.deltaTime;
            }
            else
            {
                currentCharge = 0;
            }
        }
        else
        {
            if (currentCharge < maxCharge)
            {
                currentCharge += chargeGain * Time.deltaTime;
            }
            else
            {
                currentCharge = maxCharge;
            }
        }

        UpdateUI();

        if (onValueChanged != null)
        {
            onValueChanged(Remaining);
        }
    }

    private void UpdateUI()
    {
        if (!initialized || weaponUI == null) return;

        WeaponUIGauge uiGauge = weaponUI.GetElement<WeaponUIGauge>();

        /* Gauge Update */
        if (updateUIGauge && uiGauge != null)
        {
            uiGauge.progress = RemainingPercent;
            uiGauge.SetColor(draining ? colorDraining : colorDefault);
        }
    }
}
