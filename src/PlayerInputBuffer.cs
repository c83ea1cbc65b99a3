/*
 * Holds at most one weapon command pressed while the animation cannot blend yet, and replays it
 * once blending becomes possible. A Buffer call stores the command and restarts the timer. Update
 * then either sends the command to PlayerWeapon and clears it, or drops it after bufferDuration
 * seconds. A new command for a different weapon replaces the one already held.
 */
using UnityEngine;

public class PlayerInputBuffer : MonoBehaviour
{
    public float bufferDuration = 0.5f;

    private float bufferTimer = 0.0f;
    private PlayerWeapon playerWeapon;
    private PlayerAnimation playerAnimation;
    private BufferedCommand bufferedCommand;

    private void Start()
    {
        playerAnimation = GetComponent<PlayerAnimation>();
        playerWeapon = GetComponent<PlayerWeapon>();
    }

    /// <summary>
    /// Returns false and stores nothing when this weapon is already buffered or blending is already
    /// possible; otherwise stores a plain press and restarts the timer.
    /// </summary>
    public bool BufferPress(WeaponBase weapon, PlayerWeapon.ActiveWeapon active)
    {
        if (bufferedCommand != null && bufferedCommand.weapon == weapon)
        {
            return false;
        }

        if (playerAnimation.canBlendAnimations)
        {
            return false;
        }

        bufferedCommand = new BufferedCommand();
        bufferedCommand.weapon = weapon;
        bufferedCommand.weaponType = active;
        bufferedCommand.trick = false;
        bufferTimer = 0.0f;

        return true;
    }

    /// <summary>
    /// Same rules as BufferPress, but the stored command replays as a trick.
    /// </summary>
    public bool BufferTrick(WeaponBase weapon, PlayerWeapon.ActiveWeapon active)
    {
        if (bufferedCommand != null && bufferedCommand.weapon == weapon)
        {
            return false;
        }

        if (playerAnimation.canBlendAnimations)
        {
            return false;
        }

        bufferedCommand = new BufferedCommand();
        bufferedCommand.weapon = weapon;
        bufferedCommand.weaponType = active;
        bufferedCommand.trick = true;
        bufferTimer = 0.0f;

        return true;
    }

    /// <summary>
    /// Clears the buffer when the buffered weapon, not the weapon argument, is HoldAndRelease, so a
    /// hold already released is not replayed later; always returns false.
    /// </summary>
    public bool BufferRelease(WeaponBase weapon, PlayerWeapon.ActiveWeapon active)
    {
        if (bufferedCommand != null &&
            bufferedCommand.weapon != null &&
            bufferedCommand.weapon.Get<WeaponControl>().controlType == WeaponControl.Type.HoldAndRelease)
        {
            Reset();
        }

        return false;
    }

    public void Reset()
    {
        bufferedCommand = null;
        bufferTimer = 0.0f;
    }

    void Update()
    {
        if (bufferedCommand != null)
        {
            if (playerAnimation.canBlendAnimations)
            {
                // The command runs first and Reset then clears it, so each buffered command fires
                // at most once.
                bufferedCommand.Invoke(playerWeapon);
                Reset();
            }
            else
            {
                // With bufferDuration 0.5 at 60 frames per second, a command waits about 30 frames
                // before it is dropped.
                bufferTimer += Time.deltaTime;

                if (bufferTimer >= bufferDuration)
                {
                    Reset();
                }
            }
        }
    }

    private class BufferedCommand
    {
        public WeaponBase weapon;
        public PlayerWeapon.ActiveWeapon weaponType;
        public bool trick;

        public BufferedCommand()
        {
            Reset();
        }

        public void Invoke(PlayerWeapon playerWeapon)
        {
            if (!trick)
            {
                playerWeapon.OnPressWeapon(weapon, weaponType);
            }
            else
            {
                playerWeapon.OnPressWeaponTrick(weapon, weaponType);
            }
        }

        public void Reset()
        {
            weapon = null;
            weaponType = PlayerWeapon.ActiveWeapon.None;
            trick = false;
        }

        public override string ToString()
        {
            string result = "BufferedCommand";
            result += " weapon:" + (weapon != null ? weapon.gameObject.name : "(none)");
            result += " trick:" + trick;

            return result;
        }
    }
}
