using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;

/// <summary>
/// Drives one computer-controlled mech by forcing input on its own Player components; does nothing
/// until Initialize has run.
/// </summary>
public class BaseAI : MonoBehaviour
{
    public AIVariableReference variableReference;
    public AIVariableReference.AIType activeAIType;
    public GameObject dangerColliderPrefab;

    // Private accessors
    PlayerWeapon playerWeapon = null;
    PlayerMovement playerMovement = null;
    PlayerPoise playerPoise = null;
    PlayerHealth playerHealth = null;
    PlayerAnimation playerAnimation = null;
    PlayerBoost playerBoost = null;
    PlayerNetwork playerNetwork = null;
    SmoothMouseLook smoothMouseLook = null;

    // Weapon tendency
    [Header("Weapon tendency")]
    [SerializeField] bool watchingMeleeDistance   = false;
    [SerializeField] bool watchingRangedDistance  = false;
    [SerializeField] bool watchingMissileDistance = false;

    // Distance check
    [Header("Misc")]
    [SerializeField] float distanceToTarget = 0f;
    [SerializeField] float internalTimer    = 0f;

    // Truths
    [SerializeField] bool isLockedOn = false;
    [SerializeField] bool isBusy = false;
    [SerializeField] bool isDodging = false;

    bool targetInReach
    {
        get
        {
            // True when the target is inside any of the three preferred distances, so in practice
            // the missile distance (largest by default) decides it.
            return (distanceToTarget < preferredMeleeDistance ||
                    distanceToTarget < perferredRangedDistance ||
                    distanceToTarget < preferredMissileDistance);

        }
    }
    
	bool isInitialized = false;

    // Current
    float currentMoveX = 0f;
    float currentMoveZ = 0f;

    // Target
    float targetMoveX = 0f;
    float targetMoveZ = 0f;

    Coroutine heldWeaponRoutine;

    // Values
    [HeaderAttribute("Editor Values")]
    [SerializeField] float delayBeforeActions       = 0.25f;
    [SerializeField] float rangedChance             = 0.25f;
    [SerializeField] float trickChance              = 0.25f;
    [SerializeField] float reactionChance           = 0.25f;
    [SerializeField] float flubChance               = 0.25f; // chance to do something random

    [SerializeField] float preferredMeleeDistance   = 30f;
    [SerializeField] float perferredRangedDistance  = 75f;
    [SerializeField] float preferredMissileDistance = 120f;

    [SerializeField] float dangerColliderRadius = 15f;

    [SerializeField] float threatTimer = 0f; // time interval to check for threats
    [SerializeField] float threatTime = 1.5f;

    AIDangerCollider dangerCollider;

    public List<Threat> threats = new List<Threat>();
    /// <summary>
    /// A candidate lock target; value starts at -100 so any scored enemy beats an empty
    /// placeholder.
    /// </summary>
    public class Threat
    {
        public GameObject go;
        public float distance = 0f;
        public float direction = 0f;
        public float value = -100f;

        public Threat(GameObject obj) { go = obj; }
    };

    #region General Initialization

    /// <summary>
    /// Must run after the Player components exist; it caches them, hides the human camera and
    /// interface, and only then lets Update act.
    /// </summary>
    public void Initialize(AIVariableReference variableReference)
    {
        this.variableReference = variableReference;

        playerWeapon    = GetComponent<PlayerWeapon>();
        playerMovement  = GetComponent<PlayerMovement>();
        playerPoise     = GetComponent<PlayerPoise>();
        playerHealth    = GetComponent<PlayerHealth>();
        playerAnimation = GetComponent<PlayerAnimation>();
        playerBoost     = GetComponent<PlayerBoost>();
        playerNetwork   = GetComponent<PlayerNetwork>();

        // The look script is switched on here because Seek turns the mech through it.
        smoothMouseLook = GetComponent<PlayerCamera>().playerGameCamera.smoothMouse;
        smoothMouseLook.enabled = true;

        PlayerCamera playerCamera = GetComponent<PlayerCamera>();
        playerCamera.playerGameCamera.mainCamera.enabled = false;

        transform.Find("PlayerInterface").gameObject.SetActive(false);

        InitializeDangerCollider();
        InitializeAIType();
        InitializeThreats();

        isInitialized = true;
    }

    /// <summary>
    /// Builds a trigger sphere child of radius dangerColliderRadius; the kinematic, gravity-free
    /// rigidbody lets trigger events fire without physics moving it.
    /// </summary>
    private void InitializeDangerCollider()
    {
        // Create a child gameobject
        GameObject go = new GameObject("DangerCollider");
        go.transform.SetParent(this.gameObject.transform, false);
        // Ignore Raycast, so shots and beams aimed at the mech are not stopped by the sphere.
        go.layer = 2;

        Rigidbody rb = go.AddComponent<Rigidbody>();
        rb.isKinematic = true;
        rb.useGravity = false;

        SphereCollider sc = go.AddComponent<SphereCollider>();
        sc.isTrigger = true;
        sc.radius = dangerColliderRadius;

        dangerCollider = go.AddComponent<AIDangerCollider>();
        dangerCollider.baseAI = this;
    }

    /// <summary>
    /// Editor values stay in force when there is no PlayerNetwork; otherwise the difficulty for
    /// this player number overwrites all tuning values.
    /// </summary>
    private void InitializeAIType()
    {
        PlayerNetwork playerNetwork = GetComponent<PlayerNetwork>();

        if (playerNetwork != null)
        {
            ComputerLevel computerLevel = GameSession.Instance.GetComputerLevel(playerNetwork.playerNumber);

            activeAIType = variableReference.GetActiveAIType(computerLevel);

            delayBeforeActions       = activeAIType.delayBeforeActions;
            rangedChance             = activeAIType.rangedChance;
            trickChance              = activeAIType.trickChance;
            reactionChance           = activeAIType.reactionChance;
            flubChance               = activeAIType.flubChance;
            preferredMeleeDistance   = activeAIType.preferredMeleeDistance;
            preferredMissileDistance = activeAIType.preferredMissileDistance;
            perferredRangedDistance  = activeAIType.perferredRangedDistance;
        }
    }

    /// <summary>
    /// Only players on another team and with another number become threats, so allies and self are
    /// never locked on.
    /// </summary>
    private void InitializeThreats()
    {
        List<LocalPlayer> list = GameMain.Players.GetAllPlayers();

        // Add threats
        for (int i = 0; i < list.Count; i++)
        {
            PlayerNetwork playerNetwork = list[i].GetComponent<PlayerNetwork>();

            // Relies on this.playerNetwork having been cached in Initialize before this runs.
            if (playerNetwork.playerNumber != this.playerNetwork.playerNumber && playerNetwork.teamNumber != this.playerNetwork.teamNumber)
            {
                threats.Add(new Threat(list[i].gameObject));
            }
        }
    }
    #endregion

    #region Tactical Decisions
    #region Offensive Decisions

    /// <summary>
    /// Called each time the action timer runs out; picks ranged or melee when in reach, otherwise
    /// closes distance.
    /// </summary>
    void ChooseAction() // determines our first condition for approaching the target
    {
        // Check if we need to pass this opportunity
        if (activeAIType.forceDormant) return;

        // Are we busy?
        if (isBusy) return;

        // Clearing the watch flags first means an early return below leaves the AI only moving,
        // not attacking.
        ResetState(); // we're going to choose another action, so reset state

        // Is our target in our sights?
        if (playerMovement.GetLockTarget() == null) return;

        // Possibility to activate a trick weapon
        if (playerWeapon.AI_HasTrickWeapon())
        {
            if (playerAnimation.canBlendAnimations && UnityEngine.Random.value < trickChance)
            {
                playerWeapon.AI_UseRandomTrick();
            }
        }

        if (targetInReach)
        {
            // With rangedChance 0.25, one action in four starts as ranged and three as melee.
            if (Random.value < rangedChance) // ranged attack
            {
                SetAttackMode_Ranged();
            }
            else // any distance attack
            {
                SetAttackMode_Melee();
            }
        }
        else
        {
            SetOffensiveMovement();
        }
    }

    void ResetState() // resets boolean state of decisions
    {
        watchingMeleeDistance   = false;
        watchingMissileDistance = false;
        watchingRangedDistance  = false;

        playerMovement.DeactivateBoost();
    }
    #endregion

    #region Defensive Decisions

    /// <summary>
    /// Rolled every frame from AttackDistanceCheck, so the odds are per frame: about 10% when free
    /// to act, 1% mid-animation.
    /// </summary>
    void RandomDodge() // attempts to evade incoming fire
    {
        // Check if we need to pass this opportunity
        if (activeAIType.forceDormant) return;

        // Are we hitstopped?
        if (playerMovement.isParried) return;

        // Can we choose another action?
        if (isDodging) return;

        // Are we overloaded?
        if (playerBoost.Overloaded) return;

        // Do we have enough boost for a quickboost?
        if (playerBoost.Current <= playerBoost.quickBoostDrain) return;

        if (playerAnimation.canBlendAnimations) // we're in good stead to make another action
        {
            if (Random.value > 0.1f) // 10% chance to activate each frame
                return;
        }
        else // we're busy, lower chances
        {
            if (Random.value > 0.01f) // 1% chance to activate
                return;
        }

        // Animate cooldown
        StartCoroutine(IsDodging());

        // Evasive threshold
        float moveX = Random.Range(-1f, 1f);        // Left or right
        float moveY = Random.Range(-1f, 1f);        // Forward or backward
        float moveZ = 0f;

        // A vertical dodge replaces the horizontal roll entirely, so the vector is straight up.
        if (Random.value < 0.25f) // Vertical direction chance
        {
            moveZ = 1f;
            moveX = 0f;
            moveY = 0f;
        }

        // Sound effect
        playerMovement.audioSource.PlayOneShot(playerMovement.sfxBoostQuick);

        // Y and Z are swapped into Vector3 so the second random value becomes forward/back.
        playerMovement.ForceQuickboost(Vector3.Normalize(new Vector3(moveX, moveZ, moveY)));
    }

    /// <summary>
    /// Same as RandomDodge but without the per-frame roll or boost check, for reactions that
    /// already rolled their chance.
    /// </summary>
    void ForceRandomDodge() // forces an evasive dodge
    {
        // Check if we need to pass this opportunity
        if (activeAIType.forceDormant) return;

        // Are we hitstopped?
        if (playerMovement.isParried) return;

        // Can we choose another action?
        if (isDodging) return;

        // Are we overloaded?
        if (playerBoost.Overloaded) return;

        // Animate cooldown
        StartCoroutine(IsDodging());

        // Evasive threshold
        float moveX = Random.Range(-1f, 1f);        // Left or right
        float moveY = Random.Range(-1f, 1f);        // Forward or backward
        float moveZ = 0f;

        if (Utility.RandomBool(25)) // Vertical direction chance
        {
            moveZ = 1f;
            moveX = 0f;
            moveY = 0f;
        }

        // Sound effect
        playerMovement.audioSource.PlayOneShot(playerMovement.sfxBoostQuick);

        playerMovement.ForceQuickboost(Vector3.Normalize(new Vector3(moveX, moveZ, moveY)));
    }

    /// <summary>
    /// Used by ReactionEscape with a precomputed direction; plays no sound, unlike the random
    /// dodges.
    /// </summary>
    void ForceEscapeDodge(Vector3 dir)
    {
        // Check if we need to pass this opportunity
        if (activeAIType.forceDormant) return;

        // Are we hitstopped?
        if (playerMovement.isParried) return;

        // Can we choose another action?
        if (isDodging) return;

        // Are we overloaded?
        if (playerBoost.Overloaded) return;

        // Animate cooldown
        StartCoroutine(IsDodging());

        playerMovement.ForceQuickboost(dir);
    }
    #endregion
    #endregion
    #region Movement Decisions

    void SetRandomMovement()
    {
        // Check if we need to pass this opportunity
        if (activeAIType.forceDormant) return;

        float leftRight = Random.Range(-1f, 1f); // random direction
        // The two axes sum in magnitude to 1, e.g. leftRight -0.3 gives forward 0.7.
        float forwBack = 1.0f - Mathf.Abs(leftRight); // assumption of direction
        playerMovement.ForceMove(leftRight, forwBack);

        if (Random.value < 0.5f)
        {
            playerMovement.ActivateBoost();
        }
    }

    void MoveForward()
    {
        playerMovement.ForceMove(0f, 2f); // move foward

        if (Random.value < 0.5f)
        {
            playerMovement.ActivateBoost();
        }
    }

    void SetOffensiveMovement()
    {
        // Check if we need to pass this opportunity
        if (activeAIType.forceDormant) return;

        // Only targets are set; Update lerps the current values toward them, so this move uses
        // last frame's smoothed values.
        targetMoveZ = Random.Range( 0.5f, 1f); // move forward
        targetMoveX = 1f - targetMoveZ; // left or right

        playerMovement.ForceMove(currentMoveX, currentMoveZ);

        if (Random.value < 0.5f)
        {
            playerMovement.ActivateBoost();
        }
    }

    void SetDefensiveMovement()
    {
        // Check if we need to pass this opportunity
        if (activeAIType.forceDormant) return;

        // Range(-0.5, -1) still yields a value in [-1, -0.5]; e.g. -0.7 gives sideways 0.3.
        targetMoveZ = Random.Range( -0.5f, -1f); // move back
        targetMoveX = 1f + targetMoveZ; // left or right

        playerMovement.ForceMove(currentMoveX, currentMoveZ);

        if (Random.value < 0.5f)
        {
            playerMovement.ActivateBoost();
        }
    }
    #endregion
    #region Attack Modes

    /// <summary>
    /// Falls back to melee when out of ammo; melee in turn can fall back to ranged or flee, and
    /// ammo is checked first to avoid looping.
    /// </summary>
    void SetAttackMode_Ranged()
    {
        if (!playerWeapon.AI_HasAnyAmmoLeft())
        {
            SetAttackMode_Melee();
            return;
        }

        // Set the weapon distance tendencies
        watchingMissileDistance = true;
        watchingRangedDistance = true;
        watchingMeleeDistance = true;

        // Defensive distance
        SetDefensiveMovement();

        // Holds this mode for three action delays, e.g. 0.25 gives 0.75 seconds before a new
        // choice.
        internalTimer = (delayBeforeActions * 3f);
    }

    void SetAttackMode_Melee()
    {
        if (!playerWeapon.AI_HasMeleeWeapon())
        {
            if (playerWeapon.AI_HasAnyAmmoLeft())
                SetAttackMode_Ranged();
            else
                SetAttackMode_Flee();

            return;
        }

        // Set the weapon distance tendencies
        watchingMeleeDistance   = true; // we only want to attack when we're close to the target

        // Offensive distance
        SetOffensiveMovement();

        internalTimer = (delayBeforeActions * 3f);
    }

    void SetAttackMode_Flee()
    {
        ResetState();

        // Defensive distance
        SetDefensiveMovement();

        internalTimer = (delayBeforeActions * 3f);
    }
    #endregion
    #region Check Methods

    void AttackDistanceCheck()
    {
        if (playerMovement.GetLockTarget() == null) return;
        if (playerMovement.isParried) return; // hitstopped

        // Get the distance to the target
        distanceToTarget = Vector3.Distance(playerMovement.GetLockTarget().position, transform.position);

        // Branch order sets priority: melee range first, then missile range, then ranged range.
        if (watchingMeleeDistance && distanceToTarget <= preferredMeleeDistance)
        {
            if (playerWeapon.AI_HasMeleeWeapon())
            {
                if (playerAnimation.canBlendAnimations)
                {
                    UseMeleeWeapon();
                }
            }

            RandomDodge();
        }
        else if (watchingMissileDistance && distanceToTarget <= preferredMissileDistance && playerAnimation.canBlendAnimations)
        {
            if (playerWeapon.AI_HasAnyAmmoLeft())
            {
                UseRangedWeapon();
            }

            RandomDodge();
        }
        else if (watchingRangedDistance && distanceToTarget <= perferredRangedDistance && playerAnimation.canBlendAnimations)
        {
            if (playerWeapon.AI_HasAnyAmmoLeft())
            {
                UseRangedWeapon();
            }

            RandomDodge();
        }
        else
        {
            SetOffensiveMovement();
        }
    }
    #endregion

    #region Weapon Activation
    // Weapon activation
    public void UseMeleeWeapon()
    {
        if (!playerWeapon.AI_HasMeleeWeapon())
		{
			return;
		}

        // Can we act?
        if (isBusy) return;

        int selection = 0; // default index selection of the weapon pool

        bool randomUse = false;

        if (Random.value < flubChance)
        {
            randomUse = true;
        }

        // Up to three tries to find a weapon off cooldown; a random pick never breaks early, so
        // the last random roll wins.
        for (int i = 0; i < 3; i++)
        {
            if (randomUse)
            {
                selection = Random.Range(0, playerWeapon.meleeWeaponPool.Count);
            }
            else
            {
                selection = playerWeapon.AI_MeleeWeaponWithAmmoLeft();
            }

            // Cooldown and ammo checks
            if (!randomUse)
            {
                WeaponLogicGun weaponLogic = playerWeapon.meleeWeaponPool[selection].GetComponent<WeaponLogicGun>();
                if (weaponLogic != null)
                {
                    if (!weaponLogic.isOnCooldown) // weapon is off cooldown, we're good to fire it
                    {
                        break;
                    }
                }
                else
                {
                    // Explosive weapon, exit the for loop and use it
                    break;
                }
            }
        }
         
        // Checked again after the loop because all three tries may have ended on a cooling or
        // empty weapon.
        WeaponLogicGun desiredWeaponLogic = playerWeapon.meleeWeaponPool[selection].GetComponent<WeaponLogicGun>();
        WeaponAmmunition desiredWeaponAmmo = playerWeapon.meleeWeaponPool[selection].GetComponent<WeaponAmmunition>();

        // Go on cooldown, we've failed
        if (desiredWeaponLogic != null && desiredWeaponLogic.isOnCooldown) // probably a ranged weapon
        {
            SetAttackMode_Flee();
            return;
        }

        // Try a weapon with ammo, we've failed
        if (desiredWeaponAmmo != null && desiredWeaponAmmo.Empty) // probably an empty missile pod
        {
            SetAttackMode_Flee();
            return;
        }

        // Activate this weapon - melee weapons must have a short range
        UseWeapon(playerWeapon.meleeWeaponPool[selection]);
    }

    public void UseRangedWeapon()
    {
        if (!playerWeapon.AI_HasAnyAmmoLeft())
		{
			return;
		}

        // Can we act?
        if (isBusy) return;

        int selection = 0; // default index selection of the weapon pool

        bool randomUse = false;

        if (Random.value < flubChance)
        {
            randomUse = true;
        }

        for (int i = 0; i < 3; i++)
        {
            // Must be random use
            if (randomUse)
            {
                selection = Random.Range(0, playerWeapon.rangedWeaponPool.Count);
            }
            else
            {
                selection = playerWeapon.AI_RangedWeaponWithAmmoLeft();
            }

            // Cooldown and ammo checks
            if (!randomUse)
            {
                WeaponLogicGun weaponLogic = playerWeapon.rangedWeaponPool[selection].GetComponent<WeaponLogicGun>();
                if (weaponLogic != null)
                {
                    if (!weaponLogic.isOnCooldown) // weapon is off cooldown, we're good to fire it
                    {
                        break;
                    }
                }
                else
                {
                    // Explosive weapon, exit the for loop and use it
                    break;
                }
            }
        }

        WeaponLogicGun desiredWeaponLogic = playerWeapon.rangedWeaponPool[selection].GetComponent<WeaponLogicGun>();
        WeaponAmmunition desiredWeaponAmmo = playerWeapon.rangedWeaponPool[selection].GetComponent<WeaponAmmunition>();

        // Go on cooldown, we've failed
        if (desiredWeaponLogic != null && desiredWeaponLogic.isOnCooldown) // probably a melee weapon
        {
            SetAttackMode_Melee();
            return;
        }

        // Try a weapon with ammo, we've failed
        if (desiredWeaponAmmo != null && desiredWeaponAmmo.Empty) // probably an empty missile pod
        {
            SetAttackMode_Flee();
            return;
        }

        UseWeapon(playerWeapon.rangedWeaponPool[selection]);
    }

    public void UseBlockWeapon()
    {
        if (!playerWeapon.AI_HasBlockWeapon())
		{
			return; // no block weapons in the pool
		}

        // Can we act?
        if (isBusy) return;

        int selection = Random.Range(0, playerWeapon.blockWeaponPool.Count);

        UseWeapon(playerWeapon.blockWeaponPool[selection]);
    }

    public void UseParryWeapon()
    {
        if (!playerWeapon.AI_HasParryWeapon())
		{
			return; // no parry weapons in the pool
		}

        // Can we act?
        if (isBusy) return;

        int selection = Random.Range(0, playerWeapon.parryWeaponPool.Count);

        UseWeapon(playerWeapon.parryWeaponPool[selection]);
    }

    /// <summary>
    /// Stops boosting before firing; how the weapon is driven depends on its WeaponControl type.
    /// </summary>
    public void UseWeapon(WeaponBase weapon) // main method of using weapons
    {
        playerMovement.DeactivateBoost();

        if (weapon.gameObject.GetComponent<WeaponControl>().controlType == WeaponControl.Type.OneShot)
        {
            UseOneShotWeapon(weapon);
        }
        else if (weapon.gameObject.GetComponent<WeaponControl>().controlType == WeaponControl.Type.HoldAndRelease)
        {
            heldWeaponRoutine = StartCoroutine(UseHeldWeapon(weapon));
        }
        else if (weapon.gameObject.GetComponent<WeaponControl>().controlType == WeaponControl.Type.Directional)
        {
            StartCoroutine(UseDirectionalWeapon(weapon));
        }
    }

    public void UseOneShotWeapon(WeaponBase weapon)
    {
        playerWeapon.SetActiveWeapon(weapon);
        playerWeapon.OnPressWeapon(weapon, playerWeapon.activeWeapon);
    }

    /// <summary>
    /// Keeps isBusy set for 1.5 to 3 seconds so no other weapon or action starts while held.
    /// </summary>
    public IEnumerator UseHeldWeapon(WeaponBase weapon)
    {
        isBusy = true;

        playerWeapon.SetActiveWeapon(weapon);
        playerWeapon.OnPressWeapon(weapon, playerWeapon.activeWeapon);

        yield return new WaitForSeconds(Random.Range(1.5f, 3f));

        playerWeapon.OnReleaseWeapon(weapon, playerWeapon.activeWeapon);

        isBusy = false;
    }

    /// <summary>
    /// Stops the hold routine so it can't release again later, then releases now and frees the AI.
    /// </summary>
    public void DropHeldWeapon(WeaponBase weapon)
    {
        if (heldWeaponRoutine != null)
        {
            StopCoroutine(heldWeaponRoutine);
            heldWeaponRoutine = null;
        }
        playerWeapon.OnReleaseWeapon(weapon, playerWeapon.activeWeapon);
        isBusy = false;
    }

    /// <summary>
    /// Picks one of five directions, snaps both current and target so Update's lerp does not drift,
    /// then presses after a short delay.
    /// </summary>
    public IEnumerator UseDirectionalWeapon(WeaponBase weapon)
    {
        isBusy = true;

        switch (Random.Range(0, 5))
        {
            case 0: // none
                targetMoveX = 0;
                targetMoveZ = 0;
                currentMoveX = 0;
                currentMoveZ = 0;
                break;

            // Labels follow the original intent; positive X is passed as the left/right input
            // value as-is.
            case 1: // left
                targetMoveX = 1f;
                targetMoveZ = 0f;
                currentMoveX = 1f;
                currentMoveZ = 0f;
                break;

            case 2: // right
                targetMoveX = -1f;
                targetMoveZ = 0f;
                currentMoveX = -1f;
                currentMoveZ = 0f;
                break;

            case 3: // forward
                targetMoveX = 0f;
                targetMoveZ = 1f;
                currentMoveX = 0f;
                currentMoveZ = 1f;
                break;

            case 4: // back
                targetMoveX = 0f;
                targetMoveZ = -1f;
                currentMoveX = 0f;
                currentMoveZ = -1f;
                break;

            default:
                break;
        }

        playerMovement.ForceMove(currentMoveX, currentMoveZ);
        yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));

        playerWeapon.SetActiveWeapon(weapon);
        playerWeapon.OnPressWeapon(weapon, playerWeapon.activeWeapon);

        isBusy = false;
    }
    #endregion

    #region Reaction Methods
    public void ReactionEscape(Vector3 point) // dodges away from the point
    {
        // Check if we need to pass this opportunity
        if (activeAIType.forceDormant) return;

        if (!playerHealth.Alive || playerMovement.isParried) return;

        // Acts only when Random.value is within reactionChance, e.g. 0.25 means one call in four
        // reacts.
        if (Random.value > reactionChance) return; // act based on chance

        // Direction from the danger point to this mech, so the dodge moves away from it; in the
        // mech's own axes, which the quickboost reads.
        ForceEscapeDodge(transform.InverseTransformDirection(Vector3.Normalize(transform.position - point)));

        internalTimer = delayBeforeActions;
    }

    public void ReactionDodge() // non-directional avoidance
    {
        // Check if we need to pass this opportunity
        if (activeAIType.forceDormant) return;

        // No dodge while guarding, under hyper armour or parried, since those states already cover
        // the hit.
        if (!playerHealth.Alive || playerHealth.isGuardFraming || playerPoise.isHyperArmorActive || playerMovement.isParried) return;
        if (playerMovement.GetLockTarget() == null) return;
        if (Random.value > reactionChance) return; // act based on chance

        ForceRandomDodge();

        internalTimer = delayBeforeActions;
    }

    /// <summary>
    /// Falls back to block when no parry weapon, and to dodge when the animation can't blend.
    /// </summary>
    public void ReactionParry() // uses parry
    {
        // Check if we need to pass this opportunity
        if (activeAIType.forceDormant) return;

        if (!playerHealth.Alive || playerMovement.isParried) return;

        // No parry weapon?
        if (!playerWeapon.AI_HasParryWeapon())
        {
            ReactionBlock();
            return;
        }

        // Check animation state
        if (!playerAnimation.canBlendAnimations)
        {
            ReactionDodge();
            return;
        }

        // Act based on chance
        if (Random.value > reactionChance) return; // act based on chance

        // Start the parry
        UseParryWeapon();
        internalTimer = delayBeforeActions;
    }

    public void ReactionBlock() // uses block
    {
        // Check if we need to pass this opportunity
        if (activeAIType.forceDormant) return;

        if (!playerHealth.Alive || playerMovement.isParried) return;

        if (!playerWeapon.AI_HasBlockWeapon() || !playerAnimation.canBlendAnimations)
        {
            ReactionDodge();
            return;
        }

        // Act based on chance
        if (Random.value > reactionChance) return; // act based on chance

        // Start the block
        UseBlockWeapon();
        internalTimer = delayBeforeActions;
    }
    #endregion

    #region Intervals
    /// <summary>
    /// Frozen while busy so a held or directional weapon finishes before the next choice; waits at
    /// zero until animations can blend.
    /// </summary>
    private void CountInternalTimer()
    {
        if (isBusy) return;

        if (internalTimer > 0)
        {
            internalTimer -= Time.deltaTime;
        }
        else
        {
            if (playerAnimation.canBlendAnimations)
            {
                internalTimer = delayBeforeActions;
                ChooseAction();
            }
        }
    }

    private void CountThreatTimer()
    {
        if (threatTimer > 0)
        {
            threatTimer -= Time.deltaTime;
        }
        else
        {
            if (playerMovement.GetLockTarget() != null)
            {
                // With a lock the recheck interval doubles, e.g. 1.5 becomes 3 seconds, so targets
                // switch less often.
                threatTimer = threatTime * 2f;
            }
            else
            {
                threatTimer = threatTime;
            }

            ThreatCheck();
        }
    }

    private void ThreatCheck()
    {
        // Check if we need to pass this opportunity
        if (activeAIType.forceDormant) return;

        // Placeholder with value -100 and no object; if no threat scores above it, the lock is
        // left unchanged.
        Threat highestThreat = new Threat(null);

        for (int i = 0; i < threats.Count; i++)
        {
            Vector3 difVec = threats[i].go.transform.position - transform.position;
            threats[i].value = 0; // reset
            threats[i].distance = difVec.magnitude;

            // Threatening?
            if (threats[i].distance < 30)
            {    
                threats[i].value += 10; // very close
            }
            else if (threats[i].distance < 60f)
            {
                threats[i].value += 5; // pretty close
            }
            else if (threats[i].distance < 90f)
            {
                threats[i].value -= 5; // pretty far 
            }
            else
            {
                threats[i].value -= 10; // too far
            }

            // Facing?
            threats[i].direction = Vector3.Dot(transform.forward, difVec.normalized);
            threats[i].value += Mathf.Lerp(-10, 10, threats[i].direction);

            if (threats[i].value > highestThreat.value)
            {
                highestThreat = threats[i]; // new highest threat!
            }
        }

        if (highestThreat.go != null)
            playerMovement.SetLockTarget(highestThreat.go.transform);
    }

    private void Seek()
    {
        // Check if we need to pass this opportunity
        if (activeAIType.forceDormant) return;

        // Turning with no target sweeps the view until a threat is locked again.
        if (smoothMouseLook != null) // strafe left or right
        {
            smoothMouseLook.Turn(2);
        }

        targetMoveZ = Random.Range(0.5f, 1f); // move forward
        targetMoveX = 1f - targetMoveZ;       // left or right

        playerMovement.ForceMove(currentMoveX, currentMoveZ);
    }

    /// <summary>
    /// Lerp factor 10*deltaTime eases movement in over about a tenth of a second; threat checks run
    /// even without a lock.
    /// </summary>
    void Update()
    {
        if (!isInitialized || playerAnimation.isDead)
			return;

        // Check if we need to pass this opportunity
        if (activeAIType.forceDormant) return;

        // Smooth movement values
        currentMoveX = Mathf.Lerp(currentMoveX, targetMoveX, 10f * Time.deltaTime);
        currentMoveZ = Mathf.Lerp(currentMoveZ, targetMoveZ, 10f * Time.deltaTime);

        CountThreatTimer();

        if (playerMovement.GetLockTarget() == null)
        {
            Seek();
            return;
        }
        else
        {
            CountInternalTimer();
            AttackDistanceCheck();
        }
    }

    /// <summary>
    /// Blocks a new dodge for half a second after each one.
    /// </summary>
    IEnumerator IsDodging()
    {
        isDodging = true;
        yield return new WaitForSeconds(0.5f);
        isDodging = false;
    }
    #endregion
}
