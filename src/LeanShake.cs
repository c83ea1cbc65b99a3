/*
 * Shakes this GameObject by adding a fresh random offset to its position on every tween update.
 * The plain variants move the world position and the UI variants move a RectTransform's anchored
 * position. The start position is stored when the shake begins and written back when the tween
 * completes, or on any update while the game is paused (timeScale 0).
 */
using UnityEngine;
using UnityEngine.UI;

public class LeanShake : MonoBehaviour
{
    /// <summary>
    /// Captured at the start of the latest Animate or AnimateUI call and shared by both variants,
    /// so Stop and StopUI restore whichever start was captured last.
    /// </summary>
    private Vector3 initialPosition;
    /// <summary>
    /// Half-width of the random offset on each axis: every update adds a value in [-x, x] and [-y,
    /// y].
    /// </summary>
    public Vector2 shakeStrength = Vector2.one;
    public float duration = 0.2f;


    public void Animate()
    {
        Animate(shakeStrength.x, shakeStrength.y, duration);
    }

    public void Animate(float strengthX, float strengthY, float duration)
    {
        initialPosition = transform.position;

        // The 0-to-1 tween serves only as a timer over duration seconds; val is never read, and
        // each update just takes one random step.
        LTDescr tween = LeanTween.value(gameObject, 0.0F, 1, duration);
        tween.setOnUpdate((float val) =>
        {
            if (Time.timeScale > 0.0f)
            {
                // Offsets are added to the current position rather than the start, so the object
                // wanders in a random walk until Stop snaps it back. For example, strength 1 can
                // move it up to 1 unit per update on each axis.
                float noiseX = Random.Range(-strengthX, strengthX);
                float noiseY = Random.Range(-strengthY, strengthY);
                Vector3 position = transform.position;
                position.x = position.x + noiseX;
                position.y = position.y + noiseY;
                transform.position = position;
            }
            else
            {
                Stop();
            }
        });
        tween.setOnComplete(Stop);
    }

    public void AnimateUI()
    {
        AnimateUI(shakeStrength.x, shakeStrength.y, duration);
    }

    public void AnimateUI(float strengthX, float strengthY, float duration)
    {
        // Requires a RectTransform: on any other transform the cast gives null and the next line
        // throws.
        RectTransform target = transform as RectTransform;
        // The Vector2 anchored position is stored in the Vector3 field with z set to 0.
        initialPosition = target.anchoredPosition;

        LTDescr tween = LeanTween.value(gameObject, 0.0F, 1, duration);
        tween.setOnUpdate((float val) =>
        {
            if (Time.timeScale > 0.0f)
            {
                float noiseX = Random.Range(-strengthX, strengthX);
                float noiseY = Random.Range(-strengthY, strengthY);
                Vector2 position = target.anchoredPosition;
                position.x = position.x + noiseX;
                position.y = position.y + noiseY;
                target.anchoredPosition = position;
            }
            else
            {
                StopUI();
            }
        });
        tween.setOnComplete(StopUI);
    }

    public void Stop()
    {
        transform.position = initialPosition;
    }

    public void StopUI()
    {
        RectTransform target = transform as RectTransform;
        // The Vector3 converts back to Vector2 by dropping z, which restores the anchored position
        // captured by AnimateUI.
        target.anchoredPosition = initialPosition;
    }
}
