/*
 * Turns movement input and boost actions into forces on the mech's Rigidbody. UpdateVelocity takes
 * a local input direction each physics step and applies scaled forward, backward and side forces,
 * or hover and boost forces while boosting, and it switches gravity. Impulse methods such as quick
 * boosts, steps and knockbacks add one force, then start a coroutine that turns off gravity and
 * velocity updates for one clip length. velocityLock makes sure only the newest such lock restores
 * them. The bonus methods rescale the movement and boost coefficients.
 */
using System.Collections;
using UnityEngine;

public class PlayerPhysics : MonoBehaviour
{
    //
    // variables : public
    //
    [Header("Boost")]
    public float boostMultiplier;
    public float quickBoostStrength;
    public float jumpBoostStrength;

    [Header("Base Physics")]
    public float acceleration;
    public float hoverAcceleration;

    [Header("Directional Movement")]
    public float moveForwardCoef;
    public float moveSidewardCoef;
    public float moveBackwardCoef;

    [Header("Misc")]
    public Rigidbody rigidbody;
    public Animator animator;
    public GroundCollider groundCollider;

    //
    // variables : public - hidden
    //
    [HideInInspector]
    public bool grounded;

    [HideInInspector]
    public bool boosting;

    /// <summary>
    /// While false, UpdateVelocity does nothing; impulses, hit reactions and ForceGravityOff clear
    /// it.
    /// </summary>
    [HideInInspector]
    public bool canUpdateVelocity;

    //
    // variables : private
    //
    PlayerBoost playerBoost;
    PlayerAnimation playerAnim;
    /// <summary>
    /// Raised by each impulse coroutine and by ForceGravityOff; a coroutine restores movement only
    /// if the counter still holds its own value.
    /// </summary>
    int velocityLock;

    //
    // functions
    //
    public void Initialize()
    {
        playerBoost = Utility.GetComponent<PlayerBoost>(gameObject);
        playerAnim = Utility.GetComponent<PlayerAnimation>(gameObject);

        // When boost runs out, the boosting flag here is cleared, which ends boosted movement and
        // drain in UpdateVelocity.
        playerBoost.OnValueZero += ForceBoostOff;

        canUpdateVelocity = true;
    }

    IEnumerator WaitAndAllowVelocityUpdate(string clipName)
    {
        rigidbody.useGravity = false;
        canUpdateVelocity = false;
        // Only the latest lock lifts: a later boost or knockback, or ForceGravityOff, takes over.
        int id = ++velocityLock;
        // Every caller waits the length of PlayerAnimation's qbForward clip.
        yield return new WaitForSeconds(playerAnim.GetClipLength("qbForward"));
        if (id != velocityLock)
        {
            yield break;
        }
        canUpdateVelocity = true;
        rigidbody.useGravity = true;
    }

    //
    // movement values
    //
    public void ApplyForwardMovementBonus(float absoluteBonus, float relativeBonus)
    {
        moveForwardCoef = ApplyBonus(moveForwardCoef, absoluteBonus, relativeBonus);
    }

    public void ApplyBackwardMovementBonus(float absoluteBonus, float relativeBonus)
    {
        moveBackwardCoef = ApplyBonus(moveBackwardCoef, absoluteBonus, relativeBonus);
    }

    public void ApplySidewardMovementBonus(float absoluteBonus, float relativeBonus)
    {
        moveSidewardCoef = ApplyBonus(moveSidewardCoef, absoluteBonus, relativeBonus);
    }

    public void ApplyQuickBoostBonus(float absoluteBonus, float relativeBonus)
    {
        quickBoostStrength = ApplyBonus(quickBoostStrength, absoluteBonus, relativeBonus);
    }

    public void ApplyJumpBoostBonus(float absoluteBonus, float relativeBonus)
    {
        jumpBoostStrength = ApplyBonus(jumpBoostStrength, absoluteBonus, relativeBonus);
    }

    /// <summary>
    /// The relative bonus applies first, then the absolute one: root 10, relative 0.2 and absolute
    /// 3 give 10 × 1.2 + 3 = 15. Repeated calls compound.
    /// </summary>
    float ApplyBonus(float rootValue, float absoluteBonus, float relativeBonus)
    {
        var value = rootValue;
        value *= 1f + relativeBonus;
        value += absoluteBonus;
        return value;
    }

    //
    // public
    //
    public void UpdateVelocity(Vector3 inputDir)
    {
        if (!canUpdateVelocity)
        {
            return;
        }

        // In the air with blending allowed, gravity is on unless boosting; on the ground, or while
        // blending is off, it is switched off.
        if (!grounded && playerAnim.canBlendAnimations)
        {
            rigidbody.useGravity = !boosting;
        }
        else if (rigidbody.useGravity)
        {
            rigidbody.useGravity = false;
        }

        var direction = Vector3.zero;

        if (boosting)
        {
            // Normalizing gives full strength to any tilt while boosting; a zero vector stays
            // zero.
            inputDir.Normalize();
        }

        // Forward and backward use separate coefficients, chosen by the sign of z; z = 0 adds
        // nothing either way.
        if (inputDir.z > 0)
        {
            direction += transform.forward * moveForwardCoef * inputDir.z * acceleration;
        }
        else
        {
            direction += transform.forward * moveBackwardCoef * inputDir.z * acceleration;
        }

        direction += transform.right * moveSidewardCoef * inputDir.x * acceleration;

        if (boosting)
        {
            playerBoost.LoopBoost();

            if (grounded)
            {
                // Because the input was normalized above, both axes fall under 0.1 only with zero
                // input, which turns the force into a pure upward hover; for example, (0.05, 0,
                // 0.05) becomes about (0.71, 0, 0.71) and moves at boosted strength.
                if (Mathf.Abs(inputDir.x) < 0.1f && Mathf.Abs(inputDir.z) < 0.1f)
                {
                    direction = transform.up * hoverAcceleration;
                }
                else
                {
                    direction *= boostMultiplier;
                }
            }
            else
            {
                if (Mathf.Abs(inputDir.x) < 0.1f && Mathf.Abs(inputDir.z) < 0.1f)
                {
                    direction = transform.up * hoverAcceleration;
                }
                else
                {
                    direction *= boostMultiplier;
                }

                // Only airborne boosting sets weightY; apart from that, the grounded branch is the
                // same.
                playerAnim.weightY = 1;
            }
        }

        if (playerAnim.canBlendAnimations)
        {
            // The force is scaled by deltaTime and skipped entirely while animations cannot blend.
            rigidbody.AddForce(direction * Time.deltaTime);
        }
    }

    public void ForceInDirection(Vector3 forceDir, float knockback)
    {
        // The force is forceDir times knockback with no strength coefficient, so callers scale
        // forceDir beforehand.
        rigidbody.AddForce(forceDir * knockback);
        StartCoroutine(WaitAndAllowVelocityUpdate("quickboost"));
    }

    public void QuickBoostInCustomDir(Vector3 dir)
    {
        rigidbody.AddForce(dir * quickBoostStrength);
        StartCoroutine(WaitAndAllowVelocityUpdate("quickboost"));
    }

    public void StepInCustomDir(Vector3 dir)
    {
        StepInCustomDir(dir, 0.5f);
    }

    /// <summary>
    /// Example: dir (1,0,0), quickBoostStrength 800 and the default factor 0.5 give a world-space
    /// force of (400,0,0).
    /// </summary>
    public void StepInCustomDir(Vector3 dir, float strengthFactor)
    {
        rigidbody.AddForce(dir * quickBoostStrength * strengthFactor);
        StartCoroutine(WaitAndAllowVelocityUpdate("quickboost"));
    }

    public void QuickBoostInDirection(Vector3 dir)
    {
        // Boost is spent when blending is allowed, otherwise the quick boost is cancelled; the
        // force below is applied either way.
        if (playerAnim.canBlendAnimations)
        {
            playerBoost.QuickBoost();
        }
        else
        {
            playerBoost.QuickBoostCancel();
        }

        // dir is local and not normalized: (1,0,1) becomes right plus forward, a force of about
        // 1.41 times quickBoostStrength.
        var computedDir = Vector3.zero;
        computedDir += transform.forward * dir.z;
        computedDir += transform.up * dir.y;
        computedDir += transform.right * dir.x;

        rigidbody.AddForce(computedDir * quickBoostStrength);
        StartCoroutine(WaitAndAllowVelocityUpdate("quickboost"));
    }

    public void QuickBoostForward(float speed)
    {
        if (playerAnim.canBlendAnimations)
        {
            playerBoost.QuickBoost();
        }
        else
        {
            playerBoost.QuickBoostCancel();
        }

        rigidbody.AddForce(transform.forward * speed);
        StartCoroutine(WaitAndAllowVelocityUpdate("quickboost"));
    }

    public void JumpBoost()
    {
        if (playerAnim.canBlendAnimations)
        {
            playerBoost.QuickBoost();
        }
        else
        {
            playerBoost.QuickBoostCancel();
        }

        rigidbody.AddForce(transform.up * quickBoostStrength);
        StartCoroutine(WaitAndAllowVelocityUpdate("quickboost"));
    }

    public void FallBoost()
    {
        // Unlike the other impulses, this one refuses while updates are locked, and it spends
        // boost without checking blending.
        if (!canUpdateVelocity)
        {
            return;
        }

        playerBoost.QuickBoost();

        rigidbody.AddForce(-transform.up * quickBoostStrength);

        StartCoroutine(WaitAndAllowVelocityUpdate("quickboost"));
    }

    public void AllowUpdateVelocity()
    {
        canUpdateVelocity = true;
    }

    public void StopUpdateVelocity()
    {
        canUpdateVelocity = false;
    }

    void ForceBoostOff()
    {
        boosting = false;
    }

    void ForceBoostOn()
    {
        boosting = true;
    }

    public Vector3 GetVelocity()
    {
        return rigidbody.velocity;
    }

    public void SetGrounded(bool val)
    {
        grounded = val;
        animator.SetBool("isGrounded", grounded);
    }

    public void ForceGravityOff()
    {
        rigidbody.useGravity = false;
        rigidbody.velocity = Vector3.zero;
        canUpdateVelocity = false;
        // Raising velocityLock makes any pending coroutine exit without restoring movement, so
        // updates stay off until AllowUpdateVelocity is called.
        velocityLock++;
    }
}
