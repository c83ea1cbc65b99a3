/*
 * Runs a parry move with a cooldown. Initialize subscribes Trigger to
 * WeaponControl.onSpecialAttack. Trigger shows the UI error and stops when animations cannot blend
 * or the cooldown is running; otherwise it plays animTrigger and starts Cooldown. isParrying is
 * set and cleared only by the OnParryEnable and OnParryDisable animation events or by Stop, so the
 * parry window follows the animation rather than the input.
 */
using System.Collections;
using UnityEngine;

public class WeaponParrying : WeaponComponent
{
    public const string OnParryEnable = "OnParryEnable";
    public const string OnParryDisable = "OnParryDisable";

    public string animTrigger;
    public float cooldown = 1.0f;

    private bool _isParrying;

    private bool isOnCooldown;

    private float cooldownTimer;

    private WeaponUIGauge uiGauge;
    private WeaponAnimation weaponAnimation;
    private PlayerAnimation playerAnimation;

    #region [UI]
    [Header("User Interface")]
    public Color colorDefault = Color.white;
    public Color colorCooldown = Color.yellow;
    #endregion

    public bool isParrying
    {
        get => _isParrying;
        private set { _isParrying = value; }
    }

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);

        weaponAnimation = Utility.GetComponent<WeaponAnimation>(gameObject);
        playerAnimation = Utility.GetComponent<PlayerAnimation>(playerRoot);

        weaponAnimation.onAnimationEvent += OnAnimationEvent;

        // The gauge is optional; without WeaponUI the cooldown still runs, but nothing is drawn.
        WeaponUI ui = Get<WeaponUI>();

        if (ui != null)
        {
            uiGauge = ui.GetElement<WeaponUIGauge>();
        }

        BindControls();
    }

    public void Stop()
    {
        isParrying = false;
    }

    private void BindControls()
    {
        Get<WeaponControl>().onSpecialAttack += Trigger;
    }

    private void Trigger()
    {
        if (!playerAnimation.canBlendAnimations)
        {
            Get<WeaponLogic>().UI_TriggerError();
            return;
        }

        if (isOnCooldown)
        {
            Get<WeaponLogic>().UI_TriggerError();
            return;
        }

        Get<WeaponLogic>().UI_Trigger();

        // Mirroring is set from the hand slot before the animation starts, so a left-hand parry
        // plays mirrored.
        Get<WeaponLogic>().ToggleMirroring();

        playerAnimation.PlayAnimation(animTrigger);

        StartCoroutine(Cooldown());
    }

    protected virtual IEnumerator Cooldown()
    {
        float progress = 0.0f;

        isOnCooldown = true;
        cooldownTimer = 0.0f;

        // Each frame adds deltaTime after the end-of-frame wait; with cooldown 1.0 at about 60
        // frames per second, the loop runs about 60 times before progress reaches 1.
        while (progress < 1.0f)
        {
            yield return new WaitForEndOfFrame();

            cooldownTimer += Time.deltaTime;
            progress = cooldownTimer / cooldown;

            UpdateCooldown(progress);
        }

        UpdateCooldown(1.0f);

        isOnCooldown = false;
    }

    private void UpdateCooldown(float progress)
    {
        if (uiGauge != null)
        {
            // Below 1 the gauge shows progress in the cooldown color; at 1 only the color returns
            // to default.
            if (progress < 1.0f)
            {
                uiGauge.SetColor(colorCooldown);
                uiGauge.progress = progress;
            }
            else
            {
                uiGauge.SetColor(colorDefault);
            }
        }
    }

    private void OnAnimationEvent(string eventName)
    {
        if (eventName == OnParryEnable)
        {
            isParrying = true;
        }

        if (eventName == OnParryDisable)
        {
            isParrying = false;
        }
    }
}
