/*
 * Turns trigger contacts into defensive reactions on the owning BaseAI. OnTriggerEnter tests the
 * entering collider against each danger kind in turn. It returns early, with no reaction, when the
 * weapon, missile or projectile belongs to this same character. Later tests never clear an earlier
 * flag, and the reaction goes by the first flag set in the order weapon, missile, slow explosion,
 * hazard.
 */
using UnityEngine;

public class AIDangerCollider : MonoBehaviour
{
    [HideInInspector]
    public BaseAI baseAI;

    void OnTriggerEnter(Collider col)
    {
        //Weapon, Missile / Reaction Subclasses
        bool isWeapon = false;
        bool isMissile = false;
        bool isSlowExplosion = false;
        bool isHazard = false;

        GameObject dangerObject = null; //If not null, Danger is imminent

        if (col.GetComponent<WeaponCollider>() != null)
        {
            //Check if collider belongs to a GameObject with this script, if true then don't make any reactions
            if (col.transform.root == transform.root)
            {
                return;
            }

            dangerObject = col.gameObject;
            isWeapon = true;
        }

        if (col.GetComponent<Missile>() != null)
        {
            //Ignore if myself is the owner
            if (col.GetComponent<Missile>().playerObject == gameObject)
            {
                return;
            }

            dangerObject = col.gameObject;
            isMissile = true;
        }

        if (col.GetComponent<SlowExplosion>() != null)
        {
            dangerObject = col.gameObject;
            isSlowExplosion = true;
        }

        if (col.GetComponent<Projectile>() != null)
        {
            //Ignore if myself is the owner
            if (col.GetComponent<Projectile>().playerObject == gameObject)
            {
                return;
            }

            dangerObject = col.gameObject;
            // Projectiles share the missile flag, so they are answered with a block just as
            // missiles are.
            isMissile = true;
        }

        if (col.gameObject.tag == "Hazard")
        {
            dangerObject = col.gameObject;
            isHazard = true;
        }

        if (dangerObject != null)
        {
            if (isWeapon)
            {
                // The integer overload excludes the upper bound, so this yields 0 or 1: a parry or
                // a block with even odds.
                switch (Random.Range(0, 2))
                {
                    case 0:
                        baseAI.ReactionParry();
                        break;
                    case 1:
                        baseAI.ReactionBlock();
                        break;
                }
            }
            else if (isMissile)
            {
                baseAI.ReactionBlock();
            }
            else if (isSlowExplosion)
            {
                baseAI.ReactionEscape(col.transform.position);
            }
            else
            {
                // Only a Hazard-tagged object reaches this branch; the escape point is 10 units
                // straight below this collider.
                baseAI.ReactionEscape(transform.position + Vector3.down * 10f);
            }
        }
    }
}
