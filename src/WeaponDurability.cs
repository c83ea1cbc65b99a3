/*
 * Tracks a guard meter that starts full after Initialize, refills by regenRate each physics step
 * while the player is not blocking, and drains by the stability change while blocking. Every
 * change goes through UpdateValue, which refreshes the text and raises OnValueChanged. At zero or
 * below, it also breaks the block and tells PlayerMovement the guard broke. FixedUpdate does
 * nothing until Initialize has run.
 */
using System;
using UnityEngine;

public class WeaponDurability : WeaponComponent
{
    [Header("Values")]
    public float maxValue;
    public float regenRate;
    public string depleteAnim;
    
    #region [UI]
    [Header("User Interface")]
    public Color colorDefault = Color.white;
    public Color colorDepleted = Color.red;
    #endregion

    public Action<float> OnValueChanged;

    private float _current;

    private bool initialized;
    private bool guardBreak;

    private PlayerPoise playerStability;
    private PlayerMovement playerMovement;
    private PlayerAnimation playerAnimation;

    private WeaponBlocking weaponBlocking;
    private WeaponUI weaponUI;
    private WeaponUIText weaponText;

    public float Current
    {
        get => _current;
        private set { _current = value; }
    }

    /// <summary>
    /// Clamped to 0..1 for display; for example, Current 30 of maxValue 100 gives 0.3, shown as
    /// "30%".
    /// </summary>
    public float CurrentPercent
    {
        get => Mathf.Clamp01(_current / maxValue);
    }

    public string CurrentPercentString
    {
        get => string.Format("{0:0%}", CurrentPercent);
    }

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);

        playerStability = Utility.GetComponent<PlayerPoise>(playerRoot);
        playerMovement = Utility.GetComponent<PlayerMovement>(playerRoot);
        playerAnimation = Utility.GetComponent<PlayerAnimation>(playerRoot);

        weaponBlocking = Utility.GetComponent<WeaponBlocking>(gameObject);
        weaponUI = Utility.GetComponent<WeaponUI>(gameObject);
        weaponText = weaponUI.GetElement<WeaponUIText>();

        playerStability.OnValueChangedWithDelta += OnStabilityChanged;

        Current = maxValue;

        // Converts a per-second rate into a per-fixed-step amount: 10 per second with a 0.02
        // second step becomes 0.2 added each FixedUpdate.
        regenRate = regenRate / (1.0f / Time.fixedDeltaTime);

        initialized = true;

        if (weaponText != null)
        {
            weaponText.SetText(CurrentPercentString);
        }
    }

    public virtual bool CanRegen()
    {
        return !weaponBlocking.isBlocking;
    }

    private float CalculateResult(float damage)
    {
        return Current - damage;
    }

    private void UpdateValue(float newValue)
    {
        Current = newValue;

        UpdateUI();

        if (OnValueChanged != null)
        {
            OnValueChanged(Current);
        }

        // Break and GuardBroken run on every update that leaves Current at zero or below, before
        // the clamp brings it back to 0.
        if (Current <= 0.0f)
        {
            weaponBlocking.Break();
            playerMovement.GuardBroken();

            guardBreak = true;
        }
        else if (CurrentPercent >= 0.2f)
        {
            if (guardBreak) guardBreak = false;
        }

        // The clamp runs after OnValueChanged, so listeners can receive a value above maxValue or
        // below zero.
        Current = Mathf.Clamp(Current, 0.0f, maxValue);
    }

    private void UpdateUI()
    {
        if (weaponText != null)
        {
            weaponText.SetText(CurrentPercentString);
            // The text turns colorDepleted below 20 percent, the same level at which guardBreak
            // clears.
            weaponText.SetColor(CurrentPercent < 0.2f ? colorDepleted : colorDefault);
        }
    }

    private void FixedUpdate()
    {
        if (!initialized) return;

        if (CanRegen())
        {
            UpdateValue(Current + regenRate);
        }
    }

    private void OnStabilityChanged(float val, float delta)
    {
        if (!weaponBlocking.isBlocking) return;

        UpdateValue(CalculateResult(delta));
    }
}
