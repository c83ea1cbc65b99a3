/*
 * Keeps an autogun firing for as long as the attack input is held. Trigger and TriggerRelease only
 * flip isFiring. Each frame, Update matches that flag against the projectile component's firing
 * state, playing the start or end player animation and stopping fire as needed. Update also
 * releases the trigger when the locked target is depleted, the ammunition is empty or the player
 * is dead.
 */
using UnityEngine;

/// <summary>
/// Weapon Logic for autogun weapons, weapons that fire for as long as the attack button is held.
/// </summary>
[RequireComponent(typeof(WeaponProjectileAutogun))]
public class WeaponLogicAutogun : WeaponLogicGun
{
    [Header("Autogun Animations")]
    public string triggerAnimStart;
    public string triggerAnimEnd;

    private bool isInitialized = false;
    private bool isFiring;
    private PlayerWeapon playerWeapon;

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);

        //Get components
        playerWeapon = Utility.GetComponent<PlayerWeapon>(playerRoot);

        isInitialized = true;
    }

    public override void ForceStop()
    {
        TriggerRelease();
        isIdle = true;
    }

    public override void BindControls()
    {
        // Bound to hold and release instead of a single press, so isFiring tracks the button.
        Get<WeaponControl>().onHoldAttack += Trigger;
        Get<WeaponControl>().onReleaseAttack += TriggerRelease;
    }
    
    protected override void Trigger()
    {
        if (CanTrigger())
        {
            Get<WeaponLogic>().ToggleMirroring();

            isFiring = true;
            isIdle = false;
        }
        else
        {
            UI_TriggerError();
            return;
        }
    }

    protected override void TriggerRelease()
    {
        if (isFiring)
        {
            isFiring = false;
        }
        
        isIdle = true;
    }

    private void Update()
    {
        if (!isInitialized)
        {
            return;
        }

        /* Toggles animation when using weapon at rest off of a shot */
        if (!Get<WeaponProjectile>().isFiring && isFiring)
        {
            // The start animation plays only if base layer 0 is in neither triggerAnimStart nor
            // triggerAnim, so it is not restarted every frame.
            if(!playerAnimation.animator.GetCurrentAnimatorStateInfo(0).IsName(triggerAnimStart))
                if (!playerAnimation.animator.GetCurrentAnimatorStateInfo(0).IsName(triggerAnim))
                    playerAnimation.PlayAnimation(triggerAnimStart);
        }

        /* Stop fire when not using weapon off of shot */
        if (Get<WeaponProjectile>().isFiring && !isFiring)
        {
            // The input is released but the projectile is still firing: play the end animation and
            // stop firing.
            playerAnimation.PlayAnimation(triggerAnimEnd);
            Get<WeaponProjectile>().FireStop();
        }

        /* Stop fire when power source is empty */
        if(lockTarget && lockTarget.GetComponent<PlayerHealth>().Depleted)
        {
            // The lock-target check comes first. Ammunition and death are checked only when there
            // is no depleted lock target.
            TriggerRelease();
        }
        else if (Get<WeaponAmmunition>().Empty || playerAnimation.isDead)
        {
            TriggerRelease();
        }
    }

    public override bool CanTrigger()
    {
        if (!playerAnimation.canBlendAnimations)
        {
            // A blocked blend also clears isFiring, so Update stops any ongoing fire on the next
            // frame.
            isFiring = false;
            return false;
        }

        // A hold that is already active cannot trigger again.
        if (isFiring)
            return false;

        if (!base.CanTrigger())
            return false;

        return true;
    }
}
