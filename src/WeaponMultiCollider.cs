/*
 * Switches a whole array of colliders on and off together, so one weapon can hit through several
 * shapes; trigger contacts go unchanged to WeaponCollider's handling.
 */
using UnityEngine;

public class WeaponMultiCollider : WeaponCollider
{
    [Header("Multi Collider")]
    public Collider[] colliders;

    public override void EnableCollider()
    {
        foreach (var collider in colliders)
        {
            collider.enabled = true;
        }
    }

    public override void DisableCollider()
    {
        foreach (var collider in colliders)
        {
            collider.enabled = false;
        }
    }

    protected override void OnTriggerEnter(Collider otherCollider)
    {
        base.OnTriggerEnter(otherCollider);
    }
}
