/*
 * Drains the player's boost every frame while this component is enabled and keeps regeneration off
 * meanwhile, so enabling and disabling the component is the on/off switch. When the boost pool
 * reports zero, draining stops and OnBoostDrained is raised.
 */
using System;
using UnityEngine;

/// <summary>
/// Component that allows weapons to drain the user's boost;
/// </summary>
public class WeaponBoostDrain : WeaponComponent
{
    public float drain;
    public System.Action OnBoostDrained;

    private bool shouldDrain;
    private PlayerBoost playerBoost;

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);

        playerBoost = Utility.GetComponent<PlayerBoost>(playerRoot);
        playerBoost.OnValueZero += OnBoostDeplete;
    }

    public bool CanEnable()
    {
        return !playerBoost.Overloaded;
    }
    
    private void OnEnable()
    {
        // Before Initialize, playerBoost is null, so an enable at load time does not start
        // draining.
        if (playerBoost != null)
        {
            shouldDrain = true;
            playerBoost.canRegen = false;
        }
    }

    private void OnDisable()
    {
        if (playerBoost != null)
        {
            shouldDrain = false;
            playerBoost.canRegen = true;
        }
    }

    private void Update()
    {
        if (playerBoost != null && shouldDrain)
        {
            // Set again every frame so regeneration stays off for as long as draining lasts.
            playerBoost.canRegen = false;
            playerBoost.ApplyDrain(drain * Time.deltaTime);
        }
    }
    
    // Fully drained callback
    private void OnBoostDeplete()
    {
        // The component stays enabled, so canRegen stays false until OnDisable sets it back.
        shouldDrain = false;

        if (OnBoostDrained != null)
            OnBoostDrained();
    }
}
