/*
 * Drives one mech's movement from stick or AI input, and applies hit reactions, boosts and
 * lock-on. Initialize wires up the sibling components and the input events. After that, each
 * FixedUpdate reads the stick into moveDir, passes it to the weapon, animation and physics
 * components, decays and rounds it, and applies it again unless the mech is parried. Hit reactions
 * and forced steps push the Rigidbody through PlayerPhysics, which blocks normal velocity updates
 * for a while, and they add recovery handlers to the animation-finished event. The boost button
 * tells a short tap, handled on release as a quick boost or jump, apart from a hold, which starts
 * sustained boosting.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    //
    // variables : public
    //
    [Header("Input")]
    public float inputDecayRate;
    /// <summary>
    /// Seconds the boost button must be held, summed from per-call deltas in OnHoldA, before
    /// sustained boosting starts; a release before that counts as a tap.
    /// </summary>
    public float boostHoldTimer;

    [Header("Animation")]
    public float hitStunDuration;
    public float staggerDelay;
    public float knockbackDelay;
    public ParticleSystem deathFX;

    [Header("Audio")]
    public AudioSource audioSource;
    public AudioClip sfxBoostQuick;
    public AudioClip sfxBoostStart;
    public AudioClip sfxBoostLoop;
    public AudioClip sfxBoostEnd;
    public AudioClip sfxBoostFull;
    public AudioClip sfxBoostEmpty;

    [Header("Misc")]
    public UIGameCamera playerGameCamera;
    public UIGameCanvas playerGameCanvas;
    public GroundCollider groundCollider;

    [Header("Network")]
    public float lerpFactor;
    /// <summary>
    /// While true, FixedUpdate skips its second pose and velocity update and OnReleaseA ignores
    /// taps; stagger, knockback and DisableIsParried clear it.
    /// </summary>
    public bool isParried;
    public bool isBoosting;

    //
    // variables : public - read only
    //
    public bool isLockedOn { get { return lockTarget != null; } }

    //
    // variables : private
    //
    [SerializeField]
    Vector3 moveDir;
    Vector3 realMoveDir;

    PlayerInput playerInput;
    PlayerCamera playerCamera;
    PlayerHealth playerHealth;
    PlayerPoise playerPoise;
    PlayerBoost playerBoost;
    PlayerWeapon playerWeapon;
    PlayerAnimation playerAnim;
    PlayerPhysics playerPhysics;
    BoosterParticle boosterParticle;

    /// <summary>
    /// Stays false until Initialize finishes, so FixedUpdate does nothing before the sibling
    /// component references are filled.
    /// </summary>
    bool initialized;
    /// <summary>
    /// When false, movement, lock-on toggles, boost presses and forced quick boosts are ignored,
    /// and the stick direction only decays.
    /// </summary>
    bool allowInput;

    /// <summary>
    /// Time the boost button has been held in the current press; every release resets it to zero.
    /// </summary>
    float boostTimer;
    /// <summary>
    /// Boost percent seen by the previous OnBoostChanged call, so the full and empty sounds play
    /// only on the change into 1 or 0.
    /// </summary>
    float lastBoost;

    [SerializeField]
    Transform lockTarget;

    /// <summary>
    /// LateUpdate copies the local pose of a reference transform onto one hand; the animator's
    /// mirror flag chooses which hand.
    /// </summary>
    public Transform handRight;
    public Transform handRightRef;
    public Transform handLeft;
    public Transform handLeftRef;

    //
    // functions
    //
    public void Initialize()
    {
        // Every sibling is looked up before anything is initialized, because the initializers,
        // BindControls and the event subscriptions below all use these references.
        playerInput = Utility.GetComponent<PlayerInput>(gameObject);
        playerCamera = Utility.GetComponent<PlayerCamera>(gameObject);
        playerHealth = Utility.GetComponent<PlayerHealth>(gameObject);
        playerPoise = Utility.GetComponent<PlayerPoise>(gameObject);
        playerBoost = Utility.GetComponent<PlayerBoost>(gameObject);
        playerWeapon = Utility.GetComponent<PlayerWeapon>(gameObject);
        playerAnim = Utility.GetComponent<PlayerAnimation>(gameObject);
        playerPhysics = Utility.GetComponent<PlayerPhysics>(gameObject);
        boosterParticle = Utility.GetComponent<BoosterParticle>(gameObject);

        playerAnim.Initialize();
        // Initializing physics turns on canUpdateVelocity and hooks the boost-empty event, so
        // velocity updates start out enabled.
        playerPhysics.Initialize();

        BindControls();

        playerHealth.OnValueChangedWithDirection += OnHealthChanged;
        playerBoost.OnValueChanged += OnBoostChanged;

        initialized = true;
        allowInput = true;
    }

    void BindControls()
    {
        playerInput.onLockOn += ToggleLockOn;
        playerInput.onBoostStart += OnHoldA;
        playerInput.onBoostEnd += OnReleaseA;
    }

    //
    //  public - movement reactions
    //
    public void Knockback(GameObject originObject, Vector3 forceDir, float knockback)
    {
        if (playerHealth.Depleted)
        {
            return;
        }

        // Damage is disabled and poise is reset at once; the two handlers added below allow damage
        // and poise regen again when the knockback animation finishes.
        playerHealth.DisallowDamage();
        playerPoise.Reset();
        // Example: forceDir (0,0,1) with knockback 100 adds a force of (0,0,500), and
        // PlayerPhysics then blocks normal velocity updates for a clip length.
        playerPhysics.ForceInDirection(forceDir * 5f, knockback);
        playerAnim.OnFinishAnimation += playerPoise.AllowRegen;
        playerAnim.OnFinishAnimation += playerHealth.AllowDamage;
        playerAnim.OverridePlayAnimation("knockback", knockbackDelay);

        isParried = false;
        playerAnim.DisableAnimation();
        // UpdateVelocity returns early while canUpdateVelocity is false, so stick input adds no
        // force during the knockback.
        playerPhysics.canUpdateVelocity = false;
    }

    public void KnockbackDeath(Vector3 direction, float knockback)
    {
        // The animator's isDead flag makes the death force and effect play once; OnHealthChanged
        // sets PlayerAnimation.isDead after calling this method.
        if (playerAnim.animator.GetBool("isDead"))
        {
            return;
        }

        playerPhysics.canUpdateVelocity = false;
        playerAnim.DisableAnimation();
        deathFX.Play();
        // The direction is scaled by 10 before ForceInDirection multiplies it by knockback; with
        // the 2500 passed by OnHealthChanged, a unit direction gives a force of 25000.
        playerPhysics.ForceInDirection(direction * 10, knockback);
        playerAnim.OverridePlayAnimation("knockback", knockbackDelay);
    }

    public void Stagger(GameObject originObject, Vector3 forceDir, float knockback)
    {
        if (playerHealth.Depleted)
        {
            return;
        }

        // OnStagger clears the parry state, freezes velocity updates and stops the active weapon
        // before the stagger push and animation.
        OnStagger();
        playerPhysics.ForceInDirection(forceDir, knockback);
        playerAnim.OverridePlayAnimation("stagger", staggerDelay);
    }

    public void PushBack(GameObject originObject, Vector3 forceDir, float knockback)
    {
        if (playerHealth.Depleted)
        {
            return;
        }

        // No new animation starts here; the push is forceDir times 2 times knockback, and poise
        // regen is allowed again when the current animation finishes.
        playerAnim.DisableAnimation();
        playerPhysics.canUpdateVelocity = false;
        playerPhysics.ForceInDirection(forceDir * 2f, knockback);
        playerAnim.OnFinishAnimation += playerPoise.AllowRegen;
    }

    public void Damage()
    {
        if (playerHealth.Depleted)
        {
            return;
        }

        playerAnim.OnFinishAnimation += playerPoise.AllowRegen;
    }

    public void Deflected(string animationName)
    {
        // This method has no depleted-health check of its own. Tracking is switched off, then
        // restored and isParried cleared, when the deflect animation finishes.
        OnStagger();
        playerAnim.PlayAnimation(animationName);
        playerAnim.DisableTracking();
        playerAnim.OnFinishAnimation += DisableIsParried;
        playerAnim.OnFinishAnimation += playerAnim.EnableTracking;
    }

    public void Guard()
    {
        if (playerHealth.Depleted)
        {
            return;
        }

        playerAnim.OverridePlayAnimation("shieldHit", knockbackDelay);
        PlayFXBlock();
    }

    public void GuardBroken()
    {
        OnStagger();
        playerAnim.OverridePlayAnimation("shieldBreak", knockbackDelay);
        PlayFXBlockBreak();
    }

    public void EnableIsParried()
    {
        isParried = true;
    }

    public void DisableIsParried()
    {
        isParried = false;
    }

    public void DisableWeaponColliders()
    {
        // Sends the collider-off animation event to every pooled weapon; empty slots and weapons
        // without a WeaponAnimation are skipped.
        for (int i = 0; i < playerWeapon.weaponPool.Count; i++)
        {
            var weapon = playerWeapon.weaponPool[i];

            if (weapon == null)
            {
                continue;
            }

            var weaponAnim = weapon.GetComponent<WeaponAnimation>();

            if (weaponAnim == null)
            {
                continue;
            }

            weaponAnim.OnAnimationEvent("OnDisableCollider");
        }
    }

    //
    // public - forced movements
    //
    public void MeleeQuickBoost()
    {
        // The direction is normalized, so quickBoostStrength alone sets the size of the force,
        // whether the mech aims at the lock target or along its facing.
        Vector3 dir = transform.forward;

        if (lockTarget != null)
        {
            dir = lockTarget.position - transform.position;
            dir.Normalize();
        }

        playerPhysics.QuickBoostInCustomDir(dir);
    }

    public void MeleeStep()
    {
        Vector3 dir = transform.forward;

        if (lockTarget != null)
        {
            dir = lockTarget.position - transform.position;
            dir.Normalize();
        }

        playerPhysics.StepInCustomDir(dir);
    }

    public void MeleeBackStep()
    {
        Vector3 dir = transform.forward;

        if (lockTarget != null)
        {
            dir = lockTarget.position - transform.position;
            dir.Normalize();
        }

        // Same aim as MeleeStep, negated, so the step moves away from the lock target.
        playerPhysics.StepInCustomDir(-dir);
    }

    public void MeleeBackDash()
    {
        Vector3 dir = transform.forward;

        if (lockTarget != null)
        {
            dir = lockTarget.position - transform.position;
            dir.Normalize();
        }

        playerPhysics.QuickBoostInCustomDir(-dir);
    }

    /// <summary>
    /// When locked, the cross product of the target direction with up points left, and adding the
    /// target direction makes a diagonal. Example: target ahead on +z and up on +y give cross
    /// (-1,0,0), sum (-1,0,1), normalized about (-0.71,0,0.71).
    /// </summary>
    public void DashLeft()
    {
        if (lockTarget != null)
        {
            var dir = lockTarget.position - transform.position;
            dir.Normalize();

            var cross = Vector3.Cross(dir, transform.up);
            cross = cross + dir;
            cross.Normalize();

            playerPhysics.StepInCustomDir(cross);
        }
        else
        {
            playerPhysics.StepInCustomDir(-transform.right);
        }
    }

    /// <summary>
    /// Negating dir flips the cross product to the right: a target on +z gives (1,0,0) plus
    /// (0,0,1), about (0.71,0,0.71) after normalizing. Unlocked, the mech steps straight right at
    /// the default half strength.
    /// </summary>
    public void DashRight()
    {
        if (lockTarget != null)
        {
            var dir = lockTarget.position - transform.position;
            dir.Normalize();

            var cross = Vector3.Cross(-dir, transform.up);
            cross = cross + dir;
            cross.Normalize();

            playerPhysics.StepInCustomDir(cross);
        }
        else
        {
            playerPhysics.StepInCustomDir(transform.right);
        }
    }

    //
    // public - others
    //
    public void ToggleLockOn()
    {
        if (!allowInput)
        {
            return;
        }

        // A press while locked always clears the lock; otherwise the camera picks a target, which
        // may be null and leaves the mech unlocked.
        var target = lockTarget == null ? playerCamera.GetLockOnTarget() : null;
        SetLockTarget(target);
    }

    /// <summary>
    /// Passes the target to the reticule, camera and weapons; a non-null target must carry a
    /// PlayerNetwork, whose canvas shows the warning.
    /// </summary>
    public void SetLockTarget(Transform target)
    {
        lockTarget = target;
        playerGameCanvas.reticuleDisplay.Target = lockTarget;
        LockOn();

        // The locked player is warned on its own HUD.
        if (lockTarget != null)
        {
            lockTarget.GetComponent<PlayerNetwork>().playerGameCanvas.warningDisplay.ShowWarning(UIGameWarning.WarningType.ENEMYLOCK);
        }
    }

    public void ActivateBoost()
    {
        if (!playerBoost.CanBoost)
        {
            return;
        }

        if (!playerAnim.canBlendAnimations)
        {
            return;
        }

        // The boosting flag is set on all four components together; PlayerPhysics uses its copy to
        // normalize input and to drain boost on each update.
        isBoosting = true;
        playerPhysics.boosting = true;
        boosterParticle.boosting = true;
        playerAnim.isBoosting = true;
    }

    public void DeactivateBoost()
    {
        isBoosting = false;
        playerPhysics.boosting = false;
        boosterParticle.boosting = false;
        playerAnim.isBoosting = false;
        // Cooldown starts on every release, including after a tap that never started sustained
        // boosting.
        playerBoost.StartCooldown();
    }

    //
    // private: functions
    //
    void LockOn()
    {
        playerGameCamera.SetLockTarget(lockTarget);
        playerWeapon.SetLockTarget(lockTarget);
    }

    void Move()
    {
        if (playerHealth.Depleted)
        {
            return;
        }

        if (!allowInput)
        {
            return;
        }

        // Units with a BaseAI keep the moveDir set through ForceMove; all others read it from the
        // input axes each step, with y forced to 0.
        if (GetComponent<BaseAI>() == null)
        {
            moveDir.x = playerInput.MovementX;
            moveDir.z = playerInput.MovementZ;
            moveDir.y = 0;
        }

        playerWeapon.UpdateWeapons(moveDir);
        playerAnim.UpdateAnimationPoses(moveDir);
        playerPhysics.UpdateVelocity(moveDir);
    }

    public void ForceMove(float x, float z)
    {
        moveDir.x = x;
        moveDir.z = z;
    }

    /// <summary>
    /// Works like a tap in OnReleaseA but takes its direction from the caller and plays no sound
    /// and stops no weapon; the boosters flare opposite the direction.
    /// </summary>
    public void ForceQuickboost(Vector3 direction)
    {
        if (!allowInput)
        {
            return;
        }

        if (!playerBoost.CanBoost)
        {
            return;
        }

        boosterParticle.FlareBoosters(-direction);
        playerPhysics.QuickBoostInDirection(direction);
        playerAnim.QuickBoostInDirection(direction);
    }

    void ForceResetMovement()
    {
        playerPhysics.canUpdateVelocity = true;
        playerAnim.EnableAnimation();
    }

    /// <summary>
    /// Each Lerp moves an axis toward zero by a fraction of deltaTime times inputDecayRate: with
    /// deltaTime 0.02 and rate 5, 1.0 becomes 0.9, then 0.81.
    /// </summary>
    void CalculateDirectionDecay()
    {
        if (GetComponent<BaseAI>() != null)
        {
            return;
        }

        if (!allowInput)
        {
            moveDir.z = Mathf.Lerp(moveDir.z, 0f, Time.deltaTime * inputDecayRate);
            moveDir.x = Mathf.Lerp(moveDir.x, 0f, Time.deltaTime * inputDecayRate);
        }

        if (playerInput.MovementX == 0f)
        {
            moveDir.x = Mathf.Lerp(moveDir.x, 0f, Time.deltaTime * inputDecayRate);
        }

        if (playerInput.MovementZ == 0f)
        {
            moveDir.z = Mathf.Lerp(moveDir.z, 0f, Time.deltaTime * inputDecayRate);
        }
    }

    //
    // Unity
    //
    private void FixedUpdate()
    {
        if (!initialized)
        {
            return;
        }

        if (playerHealth.Depleted)
        {
            return;
        }

        Move();
        CalculateDirectionDecay();

        // Rounding to hundredths turns any value below 0.005 in size into exactly 0, so the Lerp
        // decay, which only approaches zero, ends there; 0.126 becomes 0.13.
        moveDir.x = Mathf.Round(moveDir.x * 100f) / 100f;
        moveDir.z = Mathf.Round(moveDir.z * 100f) / 100f;

        // Pose and velocity are applied again with the decayed, rounded direction, except while
        // parried.
        if (!isParried)
        {
            playerAnim.UpdateAnimationPoses(moveDir);
            playerPhysics.UpdateVelocity(moveDir);
        }
    }

    /// <summary>
    /// Runs after the animator each frame, so the copied reference pose replaces the animated one;
    /// a mirrored pose drives the right hand, otherwise the left.
    /// </summary>
    void LateUpdate()
    {
        if (playerAnim.animator.GetBool("isMirrored"))
        {
            handRight.localPosition = handRightRef.localPosition;
            handRight.localRotation = handRightRef.localRotation;
        }
        else
        {
            handLeft.localPosition = handLeftRef.localPosition;
            handLeft.localRotation = handLeftRef.localRotation;
        }
    }

    //
    // private
    //
    void OnStagger()
    {
        // With health depleted nothing is reset, but callers such as GuardBroken still play their
        // animation.
        if (playerHealth.Depleted)
        {
            return;
        }

        isParried = false;
        playerAnim.DisableAnimation();
        playerPhysics.canUpdateVelocity = false;
        playerAnim.OnFinishAnimation += playerPoise.AllowRegen;

        // Weapon logic comes from the active weapon's root, blocking and parrying from the active
        // weapon itself; each missing part is skipped.
        if (playerWeapon.GetActiveWeapon() != null)
        {
            var logic = playerWeapon.GetActiveWeaponRoot().Get<WeaponLogic>();
            if (logic != null)
            {
                logic.ForceStop();
            }

            var blocking = playerWeapon.GetActiveWeapon().Get<WeaponBlocking>();
            if (blocking != null)
            {
                blocking.Stop();
            }

            var parrying = playerWeapon.GetActiveWeapon().Get<WeaponParrying>();
            if (parrying != null)
            {
                parrying.Stop();
            }
        }
    }

    /// <summary>
    /// Each call adds one frame's deltaTime. Example: deltaTime 0.05 and boostHoldTimer 0.12 give
    /// 0.05, 0.10, 0.15, so the third call starts boosting; once physics is boosting, the timer
    /// stops growing.
    /// </summary>
    void OnHoldA()
    {
        if (!allowInput)
        {
            return;
        }

        if (!playerBoost.CanBoost)
        {
            return;
        }

        if (!playerAnim.canBlendAnimations)
        {
            return;
        }

        if (playerPhysics.boosting)
        {
            return;
        }

        if (playerBoost.canRegen)
        {
            // Boost regen pauses as soon as a press counts, before the hold threshold is reached.
            playerBoost.canRegen = false;
        }

        boostTimer += Time.deltaTime;

        if (boostTimer > boostHoldTimer)
        {
            ActivateBoost();
        }
    }

    void OnReleaseA()
    {
        // A release below the threshold is a tap. A timer exactly equal to boostHoldTimer neither
        // taps here nor started a boost in OnHoldA.
        if (boostTimer < boostHoldTimer)
        {
            if (isParried)
            {
                return;
            }

            if (!allowInput)
            {
                return;
            }

            if (!playerBoost.CanBoost)
            {
                return;
            }

            audioSource.PlayOneShot(sfxBoostQuick);

            // A stick tilt above 0.25 quick boosts along moveDir with the boosters flaring
            // backwards; a near-centred stick gives a jump boost straight up.
            if (moveDir.magnitude > 0.25f)
            {
                boosterParticle.FlareBoosters(-moveDir);
                playerPhysics.QuickBoostInDirection(moveDir);
                playerAnim.QuickBoostInDirection(moveDir);
            }
            else
            {
                boosterParticle.FlareBoosters(-Vector3.up);
                playerPhysics.JumpBoost();
                playerAnim.PlayJump();
            }

            playerWeapon.ForceStopWeapons();
        }

        boostTimer = 0;

        DeactivateBoost();
    }

    void OnHealthChanged(float value, Vector3 damageDirection)
    {
        // Only values at or below zero matter here; PlayerAnimation.isDead makes repeated zero
        // reports play the death knockback once.
        if (value <= 0)
        {
            if (playerAnim.isDead)
            {
                return;
            }

            KnockbackDeath(damageDirection, 2500f);
            playerAnim.isDead = true;
        }
    }

    /// <summary>
    /// Photon serialization: the writing side sends its moveDir, and the reading side stores it in
    /// realMoveDir rather than in its own moveDir.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(moveDir);
        }
        else if (stream.isReading)
        {
            realMoveDir = (Vector3)stream.ReceiveNext();
        }
    }

    //
    // callbacks
    //
    void OnBoostChanged(float value)
    {
        // Example: readings of 0.98 and then 1 play the full sound once, and a second 1 plays
        // nothing; lastBoost starts at 0, so an opening 0 reading is silent.
        var percent = playerBoost.CurrentPercent;
        if (lastBoost != 1f && percent == 1f)
        {
            audioSource.PlayOneShot(sfxBoostFull);
        }
        else if (lastBoost != 0 && percent == 0)
        {
            audioSource.PlayOneShot(sfxBoostEmpty);
        }

        lastBoost = percent;
    }

    //
    // public - fx
    //
    public void PlayFXHit()
    {
        boosterParticle.fxHit.Play();
    }

    public void PlayFXHitHeavy()
    {
        boosterParticle.fxHitHeavy.Play();
    }

    public void PlayFXHitBreak()
    {
        boosterParticle.fxHitBreak.Play();
    }

    public void PlayFXBlock()
    {
        boosterParticle.fxBlock.Play();
    }

    public void PlayFXBlockBreak()
    {
        boosterParticle.fxBlockBreak.Play();
    }

    public Transform GetLockTarget()
    {
        return lockTarget;
    }
}
