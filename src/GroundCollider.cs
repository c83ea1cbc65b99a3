using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Trigger at a mech's feet: the mech's PlayerPhysics is grounded while this overlaps solid
/// geometry (non-trigger colliders) that is not part of the mech itself.
/// </summary>
public class GroundCollider : MonoBehaviour
{
    public PlayerPhysics playerPhysics;

    private readonly List<Collider> contacts = new List<Collider>();

    void Awake()
    {
        if (playerPhysics == null)
        {
            playerPhysics = GetComponentInParent<PlayerPhysics>();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.isTrigger || other.transform.root == transform.root || contacts.Contains(other))
        {
            return;
        }

        contacts.Add(other);
        Refresh();
    }

    void OnTriggerExit(Collider other)
    {
        if (contacts.Remove(other))
        {
            Refresh();
        }
    }

    /// <summary>
    /// Geometry destroyed or switched off while overlapping sends no exit, so it is dropped here.
    /// </summary>
    void FixedUpdate()
    {
        if (contacts.RemoveAll(c => c == null || !c.enabled || !c.gameObject.activeInHierarchy) > 0)
        {
            Refresh();
        }
    }

    /// <summary>
    /// SetGrounded is called only on a change, as it also sets the animator's isGrounded.
    /// </summary>
    void Refresh()
    {
        bool grounded = contacts.Count > 0;
        if (grounded != playerPhysics.grounded)
        {
            playerPhysics.SetGrounded(grounded);
        }
    }
}
