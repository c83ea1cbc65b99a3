/*
 * Moves an on-screen reticule to follow a locked target and keeps a target gauge beside it.
 * Setting Target switches between the free reticule, with its top and side pieces, and the lock
 * piece with the gauge. Update then places both each frame from the target's world position,
 * mapped into canvas space with the parent canvas and camera. The gauge is mirrored and moved to
 * the other side when the reticule crosses targetFlipThreshold.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameReticule : MonoBehaviour
{
    [Header("Reticule")]
    public GameObject reticuleLock;
    public GameObject reticuleTop;
    public GameObject reticuleLeft;
    public GameObject reticuleRight;
    public RectTransform reticuleRoot;
    public float reticuleOffsetY = 2f;

    [Header("Target Gauge")]
    public RectTransform targetGauge;
    public float targetFlipThreshold;
    private bool targetGaugeFlipped;

    [Header("Misc")]
    public Canvas parentCanvas;
    public Camera parentCamera;

    private Transform target;
    public Transform Target
    {
        get { return target; }
        set
        {
            target = value;
            // Every assignment, including null, redraws the reticule state right away.
            LockToTarget();
        }
    }

    public void Initialize()
    {
        Target = null;
    }

    void Update()
    {
        // Don't render this UI if we don't a have a target.
        if(Target == null)
        {
            return;
        }

        // Display target reticule above our target
        Vector3 rotationPoint = Target.position;
        rotationPoint.y += reticuleOffsetY;
        Vector2 rootPosition = Utility.WorldToCanvas(parentCanvas, rotationPoint, parentCamera);
        reticuleRoot.anchoredPosition = rootPosition;

        // Check if we need to update our TargetGauge positions
        if(rootPosition.x >= targetFlipThreshold)
        {
            if(targetGaugeFlipped == true)
            {
                // Display Target Gauge to the right side of the reticule
                Vector3 gaugeEulerAngles = targetGauge.localEulerAngles;
                gaugeEulerAngles.y = 180;
                targetGauge.localEulerAngles = gaugeEulerAngles;
                targetGaugeFlipped = false;
            }
        }
        else if(rootPosition.x <= targetFlipThreshold && targetGaugeFlipped == false)
        {
            // Display Target Gauge to the left side of the reticule
            Vector3 gaugeEulerAngles = targetGauge.localEulerAngles;
            gaugeEulerAngles.y = 0;
            targetGauge.localEulerAngles = gaugeEulerAngles;
            targetGaugeFlipped = true;
        }

        // Update TargetGauge position
        Vector2 gaugeExtents = new Vector2(targetGauge.sizeDelta.x * 0.5f, targetGauge.sizeDelta.y * 0.5f);
        if(targetGaugeFlipped == true)
        {            
            targetGauge.anchoredPosition = new Vector2(rootPosition.x + gaugeExtents.x, rootPosition.y + gaugeExtents.y);
        }
        else
        {
            targetGauge.anchoredPosition = new Vector2(rootPosition.x - gaugeExtents.x, rootPosition.y + gaugeExtents.y);
        }
    }

    private void LockToTarget()
    {
        if(Target != null)
        {
            // First placement uses the bare target position; Update adds reticuleOffsetY from the
            // next frame on.
            Vector2 rootPosition = Utility.WorldToCanvas(parentCanvas, Target.position, parentCamera);
            reticuleRoot.anchoredPosition = rootPosition;

            reticuleTop.SetActive(false);
            reticuleLeft.SetActive(false);
            reticuleRight.SetActive(false);
            reticuleLock.SetActive(true);
            targetGauge.gameObject.SetActive(true);
        }
        else
        {
            // Without a target the reticule returns to its anchored origin with its free pieces
            // shown.
            reticuleRoot.anchoredPosition = Vector3.zero;

            reticuleTop.SetActive(true);
            reticuleLeft.SetActive(true);
            reticuleRight.SetActive(true);
            reticuleLock.SetActive(false);
            targetGauge.gameObject.SetActive(false);
        }
    }
}
