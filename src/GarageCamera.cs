/*
 * Tweens the camera's vanishing point with LeanTween, and keeps the committed offset separate from
 * a temporary one so that a preview can be undone. SetDefaultPerspective and SetSidePerspective
 * commit a target and tween to it. SetPerspective alone only tweens and notes its target as
 * temporary. ResetPerspective then tweens from that temporary target back to the committed offset.
 */
using UnityEngine;

public class GarageCamera : MonoBehaviour {
    public Camera camera;
    public Vector2 defaultPerspectiveOffset;
    public Vector2 sidePerspectiveOffset;
    public Vector2 debugPerspectiveOffset;
    public float lerpTime = 0.2f;

    private Vector2 currentPerspectiveOffset;
    private Vector2 tempPerspectiveOffset;

    void Awake() {
        currentPerspectiveOffset = defaultPerspectiveOffset;
    }

    public void SetDefaultPerspective() {
        // Returns early when this offset is already committed, so a repeated call does not restart
        // the tween.
        if (currentPerspectiveOffset == defaultPerspectiveOffset)
            return;

        SetPerspective(defaultPerspectiveOffset);
        currentPerspectiveOffset = defaultPerspectiveOffset;
    }

    public void SetSidePerspective() {
        if (currentPerspectiveOffset == sidePerspectiveOffset)
            return;

        SetPerspective(sidePerspectiveOffset);
        currentPerspectiveOffset = sidePerspectiveOffset;
    }

    public void SetPerspective(Vector2 perspective) {
        // Cancelling first stops an earlier tween on this object from still driving the vanishing
        // point.
        LeanTween.cancel(gameObject);
        LeanTween.value(gameObject, currentPerspectiveOffset, perspective, lerpTime).setOnUpdateVector2(OnLerpUpdate);
        tempPerspectiveOffset = perspective;
    }

    public void ResetPerspective() {
        LeanTween.cancel(gameObject);
        LeanTween.value(gameObject, tempPerspectiveOffset, currentPerspectiveOffset, lerpTime).setOnUpdateVector2(OnLerpUpdate);
        tempPerspectiveOffset = currentPerspectiveOffset;
    }

    /// <summary>
    /// In the editor, this applies the debug offset whenever an inspector value changes.
    /// </summary>
    void OnValidate() {
        Utility.SetVanishingPoint(camera, debugPerspectiveOffset);
    }

    void OnLerpUpdate(Vector2 val) {
        Utility.SetVanishingPoint(camera, val);
    }
}
