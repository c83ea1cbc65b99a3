using UnityEngine;

/// <summary>
/// Pulses the alpha of this object's CanvasGroup between minAlpha and maxAlpha while running, e.g.
/// for a "press to skip" hint.
/// </summary>
public class CanvasGroupFX : MonoBehaviour
{
    public float minAlpha = 0.2f;
    public float maxAlpha = 1f;
    public float period = 1.5f;

    private CanvasGroup canvasGroup;
    private bool isRunning;
    private float timer;

    /// <summary>
    /// Shows the object and starts the pulse at full alpha.
    /// </summary>
    public void StartFX()
    {
        gameObject.SetActive(true);
        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = maxAlpha;
        timer = 0f;
        isRunning = true;
    }

    /// <summary>
    /// Stops the pulse and hides the group (alpha 0); the object stays active.
    /// </summary>
    public void StopFX()
    {
        isRunning = false;
        if (canvasGroup != null)
        {
            canvasGroup.alpha = 0f;
        }
    }

    void Update()
    {
        if (!isRunning)
        {
            return;
        }

        // A cosine wave: maxAlpha at the start of each period, minAlpha half way.
        timer += Time.deltaTime;
        float wave = (Mathf.Cos(timer * 2f * Mathf.PI / period) + 1f) * 0.5f;
        canvasGroup.alpha = Mathf.Lerp(minAlpha, maxAlpha, wave);
    }
}
