using UnityEngine;

/// <summary>
/// Flickers this object's CanvasGroup to random alphas every frame for a set duration, then puts
/// back the alpha it had when the flicker started. Sibling of LeanShake.
/// </summary>
public class LeanFlicker : MonoBehaviour
{
    private float initialAlpha;
    private CanvasGroup canvasGroup;
    // Bumped by Animate and Stop, so the callbacks of an older flicker's tween do nothing.
    private int flickerId;
    public Vector2 alphaRange = new Vector2(0.2f, 1f);
    public float duration = 0.2f;

    public void Animate()
    {
        Animate(alphaRange.x, alphaRange.y, duration);
    }

    public void Animate(float minAlpha, float maxAlpha, float duration)
    {
        canvasGroup = GetComponent<CanvasGroup>();
        initialAlpha = canvasGroup.alpha;
        int id = ++flickerId;

        // As in LeanShake, the tween value is not read; the tween only supplies a per-frame callback.
        LTDescr tween = LeanTween.value(gameObject, 0.0F, 1, duration);
        tween.setOnUpdate((float val) =>
        {
            if (id != flickerId)
            {
                return;
            }
            if (Time.timeScale > 0.0f)
            {
                canvasGroup.alpha = Random.Range(minAlpha, maxAlpha);
            }
            else
            {
                // While paused the group shows steadily instead of flickering.
                Stop();
            }
        });
        tween.setOnComplete(() =>
        {
            if (id == flickerId)
            {
                Stop();
            }
        });
    }

    public void Stop()
    {
        flickerId++;
        if (canvasGroup != null)
        {
            canvasGroup.alpha = initialAlpha;
        }
    }
}
