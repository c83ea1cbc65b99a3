/*
 * Gathers WeaponPassive bonuses from the player's hierarchy and applies each kind to the matching
 * player component. Initialize caches those components, then walks the active children of the
 * player root and adds their passives to the list. ApplyPassives then sums the absolute and
 * relative bonuses for each type and passes the totals to that component's bonus method.
 * Invulnerability and infinite ammo apply only in attract mode. The passives list must already
 * exist, because FindPassives appends to it.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(WeaponBase))]
public class WeaponPassives : WeaponComponent
{
    // Types of passive combat influence that this weapon adds
    public List<WeaponPassive> passives;

    /// <summary>
    /// Cached in Initialize so that ApplyPassives can bind their bonus methods.
    /// </summary>
    private PlayerHealth playerHealth;
    private PlayerPoise playerStability;
    private PlayerBoost playerBoost;
    private PlayerPhysics playerPhysics;
    private PlayerWeapon playerWeapon;

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);

        playerHealth = Utility.GetComponent<PlayerHealth>(playerRoot);
        playerStability = Utility.GetComponent<PlayerPoise>(playerRoot);
        playerBoost = Utility.GetComponent<PlayerBoost>(playerRoot);
        playerPhysics = Utility.GetComponent<PlayerPhysics>(playerRoot);
        playerWeapon = Utility.GetComponent<PlayerWeapon>(playerRoot);

        FindPassives(playerRoot.transform);

        ApplyPassives();
    }

    /// <summary>
    /// Walks the hierarchy depth first. The active check comes before the recursion, so an inactive
    /// child is skipped together with its whole subtree. Contains stops duplicates, including
    /// passives already assigned in the inspector.
    /// </summary>
    private void FindPassives(Transform root)
    {
        for (int i = 0; i < root.childCount; ++i)
        {
            GameObject child = root.GetChild(i).gameObject;
            if (!child.activeSelf)
                continue;

            WeaponPassive[] passives = child.GetComponents<WeaponPassive>();
            if (passives.Length > 0)
            {
                foreach (WeaponPassive p in passives)
                {
                    if (!this.passives.Contains(p))
                        this.passives.Add(p);
                }
            }

            FindPassives(child.transform);
        }
    }

    private void ApplyPassives()
    {
        // Each call sums one type. A type with no matching passive never calls its method.
        ApplyPassive(WeaponPassive.Type.Health, playerHealth.ApplyBonus);
        ApplyPassive(WeaponPassive.Type.Boost, playerBoost.ApplyBonus);
        ApplyPassive(WeaponPassive.Type.Stability, playerStability.ApplyBonus);
        ApplyPassive(WeaponPassive.Type.Ammo, playerWeapon.ApplyAmmoBonus);
        ApplyPassive(WeaponPassive.Type.FowardMovement, playerPhysics.ApplyForwardMovementBonus);
        ApplyPassive(WeaponPassive.Type.BackwardMovement, playerPhysics.ApplyBackwardMovementBonus);
        ApplyPassive(WeaponPassive.Type.SidewardMovement, playerPhysics.ApplySidewardMovementBonus);
        ApplyPassive(WeaponPassive.Type.QuickBoostStrength, playerPhysics.ApplyQuickBoostBonus);
        ApplyPassive(WeaponPassive.Type.JumpBoostStrength, playerPhysics.ApplyJumpBoostBonus);

        // These two types are applied only while the session is in attract mode.
        if (GameSession.Instance.attractMode)
        {
            ApplyPassive(WeaponPassive.Type.Invulnerability, playerHealth.ApplyInvulnerability);
            ApplyPassive(WeaponPassive.Type.InfiniteAmmo, playerWeapon.ApplyAmmoCheat);
        }
    }

    private void ApplyPassive(WeaponPassive.Type type, System.Action<float, float> applyValue)
    {
        if (applyValue == null)
            return;

        // Bonuses of one type add up. Two Health passives with absolute 10 and 5 and relative 0.1
        // and 0.2 give applyValue(15, 0.3).
        int affectors = 0;
        float absolute = 0;
        float relative = 0;

        foreach (WeaponPassive p in passives)
        {
            if (p.type == type)
            {
                absolute += p.absoluteBonus;
                relative += p.relativeBonus;
                ++affectors;
            }
        }
        
        // The count only gates the call, so a matching passive with zero bonuses still calls
        // applyValue(0, 0).
        if (affectors > 0)
            applyValue(absolute, relative);
    }
}
