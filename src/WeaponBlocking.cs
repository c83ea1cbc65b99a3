/*
 * Turns the weapon into a shield that is raised while attack is held and lowered on release,
 * exposing isBlocking to attackers' hit checks. Initialize must run first: it caches the player's
 * animation and binds the controls, and Update waits for it before dropping the shield each frame
 * the player is dead.
 */
using System;
using UnityEngine;

public class WeaponBlocking : WeaponComponent
{
    [Header("Shield Values")] //-1 = 100%, 1 = 0%
    [Range(-1, 1)]
    public float damageReduction;
    [Range(-1, 1)]
    public float stabilityReduction;

    [Header("Animation")]
    public string animTriggerStart;
    public string animTriggerEnd;

    private bool _isBlocking;
    public bool isBlocking
    {
        get { return _isBlocking; }
        // The setter is private, so only TriggerStart, TriggerEnd and Break change the blocking
        // state.
        private set { _isBlocking = value; }
    }
    
    private bool initialized = false;
    private PlayerAnimation playerAnimation;

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);
        playerAnimation = Utility.GetComponent<PlayerAnimation>(playerRoot);

        BindControls();
        initialized = true;
    }

    /// <summary>
    /// Stops blocking, aka hides Shield
    /// </summary>
    public void Stop()
    {
        TriggerEnd();
    }
    
    /// <summary>
    /// Clears the block without playing the end animation, unlike Stop.
    /// </summary>
    public void Break()
    {
        isBlocking = false;
    }

    private void BindControls()
    {
        Get<WeaponControl>().onHoldAttack += TriggerStart;
        Get<WeaponControl>().onReleaseAttack += TriggerEnd;
    }

    private void TriggerStart()
    {
        isBlocking = true;

        Get<WeaponLogic>().ToggleMirroring();

        playerAnimation.PlayAnimation(animTriggerStart);
    }

    private void TriggerEnd()
    {
        // This guard keeps a release, or the per-frame death check, from replaying the end
        // animation when no block is up.
        if (isBlocking)
        {
            isBlocking = false;
            playerAnimation.PlayAnimation(animTriggerEnd);
        }
    }

    private void Update()
    {
        if (!initialized)
            return;

        if (playerAnimation.isDead)
        {
            TriggerEnd();
        }
    }
}
