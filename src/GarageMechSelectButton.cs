/*
 * Previews mech mechToHighlight when the button is selected by keyboard or gamepad, or hovered by
 * the mouse, but only while the preview controller's rotator component is enabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GarageMechSelectButton : MonoBehaviour, IPointerEnterHandler, ISelectHandler {
    public SceneGarage sceneGarage;
    public int mechToHighlight;

    public void OnSelect(BaseEventData eventData) {
        if (sceneGarage.mechPreviewController.rotator.enabled) {
            sceneGarage.garageMechPreview.PreviewMech(mechToHighlight);
        }
    }

    public void OnPointerEnter(PointerEventData eventData) {
        if (sceneGarage.mechPreviewController.rotator.enabled) {
            sceneGarage.garageMechPreview.PreviewMech(mechToHighlight);
        }
    }
}
