/*
 * Runs a hold-to-fire missile sequence as a chain of weapon animations. Trigger plays the start
 * clip, and its finish callback enters the firing loop, where each FireOne animation event fires
 * one missile while the trigger is still held. Releasing during the loop plays the stow clip,
 * whose finish callback sets canFire again. Releasing during the start clip only sets canFire, so
 * PlayLoop stows instead of looping. canFire is the shared flag that CanTrigger, PlayLoop and
 * OnFire all read.
 */
using UnityEngine;

/// <summary>
/// Weapon logic to control a continous missile weapon with perfect coordination.
/// </summary>
public class WeaponLogicAutoMissile : WeaponLogicMissileLauncher
{
    public const string OnAutoMissileFire = "FireOne";

    [Header("Auto Missile")]
    public Animation animation;

    public string triggerAnimEnd;
    public string animWeaponIdle;
    public string animWeaponStart;
    public string animWeaponLoop;
    public string animWeaponEnd;

    protected bool isInitialized = false;
    protected bool isFiring;
    protected bool canFire = true;

    protected WeaponProjectile weaponProjectile;
    protected PlayerPhysics playerPhysics;

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);

        //Get components
        playerPhysics = Utility.GetComponent<PlayerPhysics>(playerRoot);
        weaponProjectile = Get<WeaponProjectile>();

        isInitialized = true;

        // OnFire receives every redirected weapon animation event and acts only on the FireOne
        // name.
        weaponAnimation.onAnimationEvent += OnFire;
    }

    protected override void Trigger()
    {
        if (CanTrigger())
        {
            // Cleared before the start clip plays, so that a release during the blend-in, which
            // sets it back to true, can be seen by PlayLoop.
            canFire = false;
            isIdle = false;

            PlayReady();
        }
        else
        {
            UI_TriggerError();
        }
    }

    protected override void TriggerRelease()
    {
        //if firing at release, release the trigger.
        if (Get<WeaponProjectile>().isFiring)
        {
            base.TriggerRelease();

            PlayStow();
            Get<WeaponProjectile>().FireStop();
            isIdle = true;
        }
        else //if still blending in to firing, set can fire to true again.
        {
            canFire = true;
        }
    }

    public override void ForceStop()
    {
        weaponAnimation.StopAnimations();
        weaponAnimation.PlayAnimation(animWeaponIdle);

        TriggerRelease();

        canFire = true;
        isFiring = false;
        isIdle = true;
    }

    protected void PlayReady()
    {
        playerPhysics.StopUpdateVelocity();
        playerAnimation.DisableAnimation();
        playerAnimation.PlayAnimation(triggerAnim);

        // WeaponAnimation clears onAnimationFinish after calling it, so PlayLoop runs once per
        // trigger and has to be subscribed again each time.
        weaponAnimation.onAnimationFinish += PlayLoop;
        weaponAnimation.PlayAnimation(animWeaponStart);
    }

    protected void PlayLoop()
    {
        // If canFire is still false, the trigger was held through the whole start clip.
        if (!canFire)
        {
            isFiring = true;

            playerAnimation.DisableAnimation();
            weaponAnimation.PlayAnimation(animWeaponLoop);
        }
        else
        {
            PlayStow();
        }
    }

    protected void PlayStow()
    {
        isFiring = false;
        isIdle = true;

        playerPhysics.AllowUpdateVelocity();
        playerAnimation.EnableAnimation();
        playerAnimation.PlayAnimation(triggerAnimEnd);
        weaponAnimation.StopAnimations();

        // When the stow clip finishes, OnStow allows a new trigger.
        weaponAnimation.onAnimationFinish += OnStow;
        weaponAnimation.PlayAnimation(animWeaponEnd);
    }

    public override bool CanTrigger()
    {
        if (!base.CanTrigger())
            return false;

        if (!canFire)
            return false;

        return true;
    }

    /// <summary>
    /// Recieve animation events.
    /// </summary>
    /// <param name="eventName"></param>
    public override void OnAnimationEvent(string eventName)
    {
        if (eventName == WeaponLogic.OnCheckHit)
        {
            OnHit();
        }

        if (eventName == "OnEmptyFireEvent")
        {
            weaponProjectile.PlayEmptySFX();
        }
    }

    public virtual void OnFire(string eventName)
    {
        if (eventName == OnAutoMissileFire)
        {
            // While the trigger is held, canFire is false, so CanTrigger fails and a missile is
            // fired. After release, the next FireOne stows the weapon instead.
            if (CanTrigger())
            {
                PlayStow();
            }
            else
            {
                weaponProjectile.Fire();
            }
        }
    }

    private void OnStow()
    {
        canFire = true;
        isIdle = true;
    }
}
