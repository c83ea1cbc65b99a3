/*
 * Throws the weapon's boomerang projectile toward an anchor spawned near the player. Trigger,
 * bound to the special attack when bindControlsOnInit is set, marks the throw as launched, toggles
 * mirroring, plays the throw animation and saves the active weapon. When the animation raises the
 * projectile fire event, an anchor is placed, made the lock target, and the projectile fires.
 * OnReturn allows throwing again and restores the saved weapon. Cancel clears both flags and
 * destroys the last boomerang.
 */
using UnityEngine;

[RequireComponent(typeof(WeaponProjectileBoomerang))]
public class WeaponThrowing : WeaponComponent
{
    public bool bindControlsOnInit;
    public GameObject anchorPrefab;
    public Vector3 anchorOffset = Vector3.zero;

    public string triggerAnim;

    [HideInInspector]
    public Transform anchorPoint;

    [HideInInspector]
    public bool isLaunched;

    [HideInInspector]
    public bool throwingProjectile;

    private PlayerAnimation playerAnimation;
    private PlayerWeapon playerWeapon;

    /// <summary>
    /// Saved in Trigger and written back to the player in OnReturn.
    /// </summary>
    private PlayerWeapon.ActiveWeapon activeWeapon;

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);

        playerAnimation = Utility.GetComponent<PlayerAnimation>(playerRoot);
        playerWeapon = Utility.GetComponent<PlayerWeapon>(playerRoot);

        Get<WeaponAnimation>().onAnimationEvent += OnAnimationEvent;

        if (bindControlsOnInit)
            BindControls();
    }

    private void BindControls()
    {
        Get<WeaponControl>().onSpecialAttack += Trigger;
    }

    public void Trigger()
    {
        // isLaunched blocks a second throw until OnReturn or Cancel clears it.
        if (isLaunched)
            return;

        isLaunched = true;
        throwingProjectile = true;

        Get<WeaponLogic>().ToggleMirroring();
        playerAnimation.PlayAnimation(triggerAnim);

        activeWeapon = playerWeapon.activeWeapon;
        Debug.Log("WeaponThrowing.Trigger activeWeapon:" + playerWeapon.activeWeapon);
    }

    public void Cancel()
    {
        isLaunched = false;
        throwingProjectile = false;

        if (Get<WeaponProjectile>().lastFiredProjectile != null)
        {
            // The last projectile is expected to be a ProjectileBoomerang; the direct cast throws
            // for any other type.
            ProjectileBoomerang boomerang = (ProjectileBoomerang)Get<WeaponProjectile>().lastFiredProjectile;
            if (boomerang != null)
            {
                boomerang.ForceDestroy();
            }
        }
    }

    public void OnReturn()
    {
        isLaunched = false;
        playerWeapon.activeWeapon = activeWeapon;
        Debug.Log("WeaponThrowing.Trigger OnReturn:" + playerWeapon.activeWeapon);
    }

    public void OnAnimationEvent(string eventName)
    {
        // Other events are ignored. throwingProjectile stays true from Trigger until this event
        // arrives.
        if (eventName == WeaponProjectile.OnProjectileFireEvent)
        {
            throwingProjectile = false;
            GameObject anchorPointObj = Instantiate(anchorPrefab);

            // The offset uses the player's local axes. An anchorOffset of (1, 0, 5) puts the
            // anchor 5 units ahead of the player and 1 to the right.
            Vector3 pos = playerRoot.transform.position;
            pos += playerRoot.transform.forward * anchorOffset.z;
            pos += playerRoot.transform.right * anchorOffset.x;
            pos += playerRoot.transform.up * anchorOffset.y;
            anchorPointObj.transform.position = pos;

            // Making the anchor the lock target lets tracking aim the throw at it.
            Get<WeaponLogic>().lockTarget = anchorPointObj.transform;
            Get<WeaponProjectile>().Fire();
            
        }
    }
}
