/*
 * A melee weapon that builds charge levels from the damage it deals and spends them on a special
 * attack. The collider's onAttackConnect passes the dealt health damage into CalculateCharge, and
 * each threshold reached raises chargeIndex and resets charge to zero. The special attack plays
 * the animation for the current level. That animation's events swap between the melee and gun
 * forms and fire the level's projectile, which clears the charge. The finish callback restores the
 * melee form and movement.
 */
using UnityEngine;

public class WeaponLogicDominus : WeaponLogicMelee
{
    [Header("Dominus")]
    public GameObject meleeForm;
    public GameObject gunForm;

    [Header("Charge Mechanic")]
    public float[] chargeThresholds;
    /// <summary>
    /// These arrays are indexed by the same chargeIndex as chargeThresholds, as are triggerAnims
    /// and chargeColors, so all four need one entry per level.
    /// </summary>
    public WeaponProjectile[] chargeProjectiles;
    public string[] triggerAnims;
    public Color[] chargeColors;

    [Header("Max Charge Mechanic")]
    public string triggerAnimStart;
    public string triggerAnimLoop;
    public string triggerAnimEnd;

    private float charge = 0.0f;
    /// <summary>
    /// A value of -1 means no level has been reached yet. Level index n is shown as "LV n+1".
    /// </summary>
    private int chargeIndex = -1;
    private PlayerMovement playerMovement;
    private WeaponCollider weaponCollider;
    private WeaponUIGauge uiGauge;
    private WeaponUIText uiText;

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);

        meleeForm.SetActive(true);
        gunForm.SetActive(false);

        //Get components
        playerMovement = Utility.GetComponent<PlayerMovement>(playerRoot);
        weaponCollider = Get<WeaponCollider>();
        weaponCollider.onAttackConnect += OnAttackConnect;

        WeaponUI weaponUI = Get<WeaponUI>();
        uiGauge = weaponUI.GetElement<WeaponUIGauge>();
        uiText = weaponUI.GetElement<WeaponUIText>();

        ResetCharge();
    }

    public override void BindControls()
    {
        base.BindControls();
        Get<WeaponControl>().onSpecialAttack += TriggerTransform;
    }

    private void TriggerTransform()
    {
        if (!playerAnimation.canBlendAnimations)
        {
            UI_TriggerError();
            return;
        }

        // With no level reached, the special attack is refused.
        if (chargeIndex < 0)
        {
            UI_TriggerError();
            return;
        }

        ToggleMirroring();

        playerMovement.enabled = false;
        playerAnimation.OnFinishAnimation += TransformEnd;
        playerAnimation.PlayAnimation(triggerAnims[chargeIndex]);
    }

    //used by transform animation to toggle the mode
    private void SwitchModes()
    {
        if (meleeForm.activeSelf)
        {
            meleeForm.SetActive(false);
            gunForm.SetActive(true);
        }
        else
        {
            meleeForm.SetActive(true);
            gunForm.SetActive(false);
        }
    }

    private void TransformEnd()
    {
        // The melee form is forced on here, whatever SwitchModes left active.
        meleeForm.SetActive(true);
        gunForm.SetActive(false);

        playerMovement.enabled = true;
    }

    private void CalculateCharge(float newCharge)
    {
        charge += newCharge;

        // Example with thresholds {10, 20}: at index -1, hits of 6 and then 5 bring charge to 11,
        // which reaches 10, so the index becomes 0 and charge resets to 0 (the extra 1 is
        // dropped). The next level needs 20.
        int nxtIndex = chargeIndex + 1;

        //If next index exists
        if (chargeThresholds.IsValidIndex(nxtIndex))
        {
            if (charge >= chargeThresholds[nxtIndex])
            {
                //Move forward to the next charge level
                chargeIndex++;

                //if index is out of bounds, set it to max index
                if (chargeIndex >= chargeThresholds.Length)
                {
                    chargeIndex = chargeThresholds.LastIndex();
                }

                charge = 0;
            }
        }
        else
        {
            // At the top level there is no next threshold, so charge stays pinned at the last
            // threshold.
            charge = chargeThresholds.Last();
        }
    }

    private void ResetCharge()
    {
        charge = 0;
        chargeIndex = -1;

        UpdateUI();
    }
    
    private float GetChargeProgress()
    {
        int nxtIndex = chargeIndex + 1;

        //If next index exists
        if (chargeThresholds.IsValidIndex(nxtIndex))
        {
            // Progress is the fraction of the way to the next threshold. At the top level the
            // gauge shows full.
            return charge / chargeThresholds[nxtIndex];
        }

        return 1;
    }

    private void UpdateUI()
    {
        float progress = GetChargeProgress();

        if (uiText != null)
        {
            uiText.SetText("LV " + (chargeIndex + 1)); //+1 because index 0 is the first level
        }

        if (uiGauge != null)
        {
            uiGauge.progress = Mathf.Clamp01(progress);
            uiGauge.SetColor(chargeIndex >= 0 ? chargeColors[chargeIndex] : Color.white);
        }
    }

    public override void OnAnimationEvent(string eventName)
    {
        base.OnAnimationEvent(eventName);

        if (eventName == "OnTransformEvent")
        {
            SwitchModes();
        }

        if (eventName == "OnProjectileFireEvent")
        {
            // Fires the projectile for the current level, then drops back to no level.
            chargeProjectiles[chargeIndex].Fire();
            ResetCharge();
        }
    }

    private void OnAttackConnect(float healthDamage, float dstabilityDamage, float knockback)
    {
        // The health damage arrives already scaled by the collider's CalculateDamage. Stability
        // damage and knockback do not add charge.
        CalculateCharge(healthDamage);
        UpdateUI();
    }
}
