/*
 * Makes gamepad selection and mouse hover on this button both highlight the same mech, by passing
 * mechToHighlight to the arcade scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ArcadeMechSelectButton : MonoBehaviour, ISelectHandler, IPointerEnterHandler {

  public SceneArcade sceneArcade;
  public int mechToHighlight;

  public void OnSelect(BaseEventData eventData) {
    sceneArcade.HighlightMech(mechToHighlight);
  }

  public void OnPointerEnter(PointerEventData eventData) {
    sceneArcade.HighlightMech(mechToHighlight);
  }
}
