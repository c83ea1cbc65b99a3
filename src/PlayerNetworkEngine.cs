/*
 * Carries hits from an attacking player to the target's own engine. The attacker's Connect method
 * finds the target's PlayerNetwork and calls that player's Received method with both player
 * numbers. The Received side looks the attacker up by number in GameMain.Players and applies
 * health and poise damage to its own player. Initialize must run first, because the handlers use
 * the component references it fetches.
 */
using UnityEngine;

/// <summary>
/// Responsible for intra-player RPC actions. Anything connecting one player to another belongs to here.
/// </summary>
public class PlayerNetworkEngine : MonoBehaviour
{
    //
    // variables : public - hidden
    //
    [HideInInspector] public PlayerNetwork playerNetwork;
    [HideInInspector] public PlayerAnimation playerAnimation;
    [HideInInspector] public PlayerMovement playerMovement;
    [HideInInspector] public PlayerHealth playerHealth;
    [HideInInspector] public PlayerPoise playerPoise;
    [HideInInspector] public PlayerWeapon playerWeapon;

    //
    // functions
    //
    public void Initialize()
    {
        playerNetwork = GetComponent<PlayerNetwork>();
        playerAnimation = GetComponent<PlayerAnimation>();
        playerMovement = GetComponent<PlayerMovement>();
        playerHealth = GetComponent<PlayerHealth>();
        playerPoise = GetComponent<PlayerPoise>();
        playerWeapon = GetComponent<PlayerWeapon>();
    }

    //
    // RPC functions
    //
    public void OnMeleeAttackConnect(GameObject targetObject, float damageTaken, float poiseDamageTaken, float knockback)
    {
        var target = targetObject.GetComponent<PlayerNetwork>();

        // Targets without a PlayerNetwork are ignored, so hits on other objects do nothing here.
        if (target == null)
        {
            return;
        }

        // Called directly on the target's engine; the PunRPC attribute on the receiver also lets
        // Photon invoke it.
        target.Engine.OnMeleeAttackReceived(
            playerNetwork.playerNumber,
            target.playerNumber,
            damageTaken,
            poiseDamageTaken,
            knockback);
    }

    [PunRPC]
    protected void OnMeleeAttackReceived(
        int originId,
        int targetId,
        float damageTaken,
        float poiseDamageTaken,
        float knockback)
    {
        // The attacker is found by player number, so it must be registered in GameMain.Players.
        var originObject = GameMain.Players.GetPlayer(originId).gameObject;

        // Unit vector from the attacker to this player, used as the hit direction for both health
        // and poise.
        var direction = gameObject.transform.position - originObject.transform.position;
        direction.Normalize();

        playerHealth.ApplyDamage(damageTaken, direction);
        playerPoise.ApplyDamage(originObject, poiseDamageTaken, knockback, direction);

        if (playerWeapon.GetActiveWeapon() != null)
        {
            var blocking = playerWeapon.GetActiveWeapon().Get<WeaponBlocking>();
            if (blocking != null &&
                blocking.isBlocking)
            {
                // If this player is blocking, it is pushed along -direction, which points back
                // toward the attacker, with a force of 2 times knockback.
                playerMovement.PushBack(originObject, -direction, knockback);
            }
        }
    }

    public void OnRangeAttackConnect(
        GameObject originObject,
        GameObject targetObject,
        float damageTaken,
        float poiseDamageTaken,
        float knockback,
        Vector3 direction)
    {
        var target = targetObject.GetComponent<PlayerNetwork>();

        if (target == null)
        {
            return;
        }

        target.Engine.OnRangeAttackReceived(
            playerNetwork.playerNumber,
            target.playerNumber,
            damageTaken,
            poiseDamageTaken,
            knockback,
            direction);
    }

    [PunRPC]
    protected void OnRangeAttackReceived(
        int originId,
        int targetId,
        float damageTaken,
        float poiseDamageTaken,
        float knockback,
        Vector3 direction)
    {
        var originObject = GameMain.Players.GetPlayer(originId).gameObject;

        // Unlike the melee case, the direction comes from the attacker's call and goes only to
        // poise; health damage takes no direction.
        playerHealth.ApplyDamage(damageTaken);
        playerPoise.ApplyDamage(originObject, poiseDamageTaken, knockback, direction);
    }
}
