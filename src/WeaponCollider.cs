/*
 * Resolves a melee hit. SetDamage stores the next attack's data, EnableCollider arms the trigger,
 * and the first qualifying contact with another player disarms it and sorts the hit into parried,
 * blocked, guard-framed or clean. Each case plays hit lag on both players and then shows effects
 * or a deflection. Every case except a parry, which returns early, then sends damage scaled by the
 * attacker's loadout through the player network engine and onAttackConnect. Initialize caches the
 * player components from the owning player root.
 */
using UnityEngine;

/// <summary>
/// Component responsbile for dealing damage to players.
/// </summary>
public class WeaponCollider : WeaponComponent
{
    [Header("Particle Effects")]
    public GameObject particleHit;
    public GameObject particleBlock;
    public GameObject particleParry;

    [Header("Colliders")]
    public Collider collider;

    [Header("Animation")]
    public string animBlocked;
    public string animParried;

    public System.Action<float, float, float> onAttackConnect; //healthDamage, stabilityDamage, knockback

    /// <summary>
    /// Holds the most recent SetDamage value, which is reused by every hit until it is replaced.
    /// </summary>
    private WeaponDamage.Damage damageData;
    private Collider colliderRoot;
    private WeaponLogicMelee weaponMelee;
    private PlayerNetwork playerNetwork;
    private PlayerAnimation playerAnimation;
    private PlayerMovement playerMovement;
    private PlayerLoadout playerLoadout;

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);

        colliderRoot = Utility.GetComponent<Collider>(playerRoot);
        playerNetwork = Utility.GetComponent<PlayerNetwork>(playerRoot);
        playerAnimation = Utility.GetComponent<PlayerAnimation>(playerRoot);
        playerMovement = Utility.GetComponent<PlayerMovement>(playerRoot);
        playerLoadout = Utility.GetComponent<PlayerLoadout>(playerRoot);
    }

    /// <summary>
    /// Set the data for the next attack.
    /// </summary>
    /// <param name="damage"></param>
    public void SetDamage(WeaponDamage.Damage damage)
    {
        damageData = damage;
    }

    /// <summary>
    /// Enable the collider for collision check;
    /// </summary>
    public virtual void EnableCollider()
    {
        collider.enabled = true;
    }

    /// <summary>
    /// Disable the collider for collision check;
    /// </summary>
    public virtual void DisableCollider()
    {
        collider.enabled = false;
    }

    protected virtual void OnTriggerEnter(Collider otherCollider)
    {
        //Has not hit self or is not a trigger.
        if (otherCollider == colliderRoot || otherCollider.isTrigger)
            return;

        // Carrying PlayerNetwork marks the object as a player. PlayerHealth, PlayerWeapon,
        // PlayerAnimation, PlayerMovement and PlayerLoadout are then read from the same object
        // without null checks, so a player object is expected to have all of them.
        PlayerNetwork targetNetwork = otherCollider.gameObject.GetComponent<PlayerNetwork>();

        //Only damages other players.
        if (targetNetwork == null)
            return;
        
        PlayerHealth targetHealth = otherCollider.gameObject.GetComponent<PlayerHealth>();

        //Can only damage if target is not invincible.
        if (!targetHealth.CanTakeDamage)
            return;
        
        // Disarming before any outcome is decided limits an armed swing to one connection until
        // EnableCollider is called again.
        DisableCollider();

        PlayerWeapon targetWeaponComponent = otherCollider.gameObject.GetComponent<PlayerWeapon>();

        //Check if they are blocking
        if (targetWeaponComponent.GetActiveWeapon() != null)
        {
            // Parry is checked before block, so a target that is both parrying and blocking counts
            // as parrying.
            WeaponParrying targetParry = targetWeaponComponent.GetActiveWeapon().Get<WeaponParrying>();

            //hit a parry
            if (targetParry != null && targetParry.isParrying)
            {
                // On a parry the attacker is deflected with animParried, both sides get 3 frames
                // of lag, parry particles spawn on the target, and no damage is sent.
                playerMovement.Deflected(animParried);
                PlayHitLag(3, playerAnimation, otherCollider.GetComponent<PlayerAnimation>());
                ShowFX(particleParry, otherCollider.transform);
                return;
            }
            else
            {
                WeaponBlocking targetBlock = targetWeaponComponent.GetActiveWeapon().Get<WeaponBlocking>();

                //hit a block
                if (targetBlock != null && targetBlock.isBlocking)
                {
                    //Kick back
                    if (damageData.isPowerAttack)
                    {
                        // A power attack breaks through the block: it counts as a successful hit
                        // for the attacker's logic and uses the longer 5-frame lag. A normal
                        // attack is deflected with animBlocked instead.
                        PlayHitLag(5, playerAnimation, otherCollider.GetComponent<PlayerAnimation>());
                        Get<WeaponLogic>().OnSuccessfulHit();
                    }
                    else
                    {
                        PlayHitLag(3, playerAnimation, otherCollider.GetComponent<PlayerAnimation>());
                        playerMovement.Deflected(animBlocked);
                    }

                    // OnBlockedHit receives the power flag in both cases, and the defender plays
                    // its guard reaction.
                    Get<WeaponLogic>().OnBlockedHit(damageData.isPowerAttack);
                    otherCollider.GetComponent<PlayerMovement>().Guard();
                }
                else if (otherCollider.GetComponent<PlayerHealth>().isGuardFraming)
                {
                    //Kick back
                    if (damageData.isPowerAttack)
                    {
                        // Guard framing is handled like a block, but the defender does not get the
                        // Guard call.
                        PlayHitLag(5, playerAnimation, otherCollider.GetComponent<PlayerAnimation>());
                        Get<WeaponLogic>().OnSuccessfulHit();
                    }
                    else
                    {
                        PlayHitLag(3, playerAnimation, otherCollider.GetComponent<PlayerAnimation>());
                        playerMovement.Deflected(animBlocked);
                    }

                    Get<WeaponLogic>().OnBlockedHit(damageData.isPowerAttack);
                }
                else
                {
                    // Clean hit: the target's loadout is notified, the lag is 5 frames for a power
                    // attack and 3 otherwise, and hit particles appear on the target.
                    otherCollider.GetComponent<PlayerLoadout>().Hit();

                    if (damageData.isPowerAttack)
                    {
                        PlayHitLag(5, playerAnimation, otherCollider.GetComponent<PlayerAnimation>());
                    }
                    else
                    {
                        PlayHitLag(3, playerAnimation, otherCollider.GetComponent<PlayerAnimation>());
                    }

                    ShowFX(particleHit, otherCollider.transform);
                    Get<WeaponLogic>().OnSuccessfulHit();
                }
            }
        }

        // Reached by clean hits, blocks, guard frames and targets with no active weapon, so
        // blocked attacks still send damage here.
        float health = CalculateDamage(damageData.healthDamage);
        float stability = CalculateDamage(damageData.stabilityDamage);

        playerNetwork.Engine.OnMeleeAttackConnect(otherCollider.gameObject, health, stability, damageData.knockback);

        if (onAttackConnect != null)
        {
            onAttackConnect(health, stability, damageData.knockback);
        }
    }

    //show effects of when my hitbox collides with another player's hitbox
    void ShowFX(GameObject fx, Transform tf)
    {
        // The effect is spawned at the target's position and parented to the target so it moves
        // with it. It faces opposite to the target's forward.
        GameObject x = GameObject.Instantiate(fx, tf.position, Quaternion.identity);
        x.transform.parent = tf;
        x.transform.forward = -tf.forward;
    }

    /// <summary>
    /// Calculate the damage against an enemy's strength.
    /// </summary>
    /// <param name="baseDamage"></param>
    /// <returns></returns>
    private float CalculateDamage(float baseDamage)
    {
        // An overweight attacker deals exactly baseDamage. Otherwise the attacker adds
        // baseStrength / 100 (a strength of 50 adds 0.5), plus a share of baseDamage that depends
        // on how far totalWeight is below baseStrength.
        float calculatedDamage = baseDamage;

        if (!playerLoadout.overweight)
        {
            calculatedDamage += playerLoadout.baseStrength / 100f;
            calculatedDamage += baseDamage * (1 - (playerLoadout.totalWeight / playerLoadout.baseStrength));
        }

        return calculatedDamage;
    }

    private void PlayHitLag(float durationInFrames, PlayerAnimation playerAnimation, PlayerAnimation targetAnimation)
    {
        // Hit lag is skipped unless both sides have a PlayerAnimation, and both always get the
        // same duration.
        if (playerAnimation == null || targetAnimation == null)
            return;

        // PlayerAnimation.FPS is one frame at 30 fps, so 3 frames is about 0.1 s and 5 frames about
        // 0.167 s.
        playerAnimation.PlayHitLag(PlayerAnimation.FPS * durationInFrames, false);
        targetAnimation.PlayHitLag(PlayerAnimation.FPS * durationInFrames, false);
    }
}
