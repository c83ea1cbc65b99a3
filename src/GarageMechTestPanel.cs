/*
 * A cycling picker: Prev and Next step an index through buttonTexts with wrap-around and show the
 * chosen text, and Select passes the index to the garage's TestMech. While the panel is selected,
 * submit and left/right input are routed to the three buttons' click events.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GarageMechTestPanel : MonoBehaviour, ISelectHandler, IDeselectHandler {

  public SceneGarage sceneGarage;
  public Text textDisplay;
  public Button buttonSelect;
  public Button buttonPrev;
  public Button buttonNext;
  public int startingIndex;
  public string[] buttonTexts;
  public PlayerInputUI playerInput;

  private int index;

  void Start() {
    index = startingIndex;
    // An out-of-range starting index is corrected: a negative one goes to the last entry and a
    // too-large one to the first.
    if (index < 0) index = buttonTexts.Length-1;
    if (index >= buttonTexts.Length) index = 0;
    UpdateDisplay();
  }

  public void Prev() {
    index -= 1;
    // Wraps around, e.g. with three texts index 0 steps back to 2.
    if (index < 0) index = buttonTexts.Length-1;
    UpdateDisplay();
  }

  public void Next() {
    index += 1;
    if (index >= buttonTexts.Length) index = 0;
    UpdateDisplay();
  }

  public void Select() {
    Unsubscribe();
    sceneGarage.TestMech(index);
  }

  void UpdateDisplay() {
    textDisplay.text = buttonTexts[index];
  }

  void Subscribe() {
    // Unsubscribing first keeps a repeated OnSelect from attaching each handler twice.
    Unsubscribe();
    playerInput.onSubmit += buttonSelect.onClick.Invoke;
    playerInput.onMoveLeft += buttonPrev.onClick.Invoke;
    playerInput.onMoveRight += buttonNext.onClick.Invoke;
  }

  void Unsubscribe() {
    playerInput.onSubmit -= buttonSelect.onClick.Invoke;
    playerInput.onMoveLeft -= buttonPrev.onClick.Invoke;
    playerInput.onMoveRight -= buttonNext.onClick.Invoke;
  }

  public void OnSelect(BaseEventData eventData) {
    Subscribe();
  }

  public void OnDeselect(BaseEventData eventData) {
    Unsubscribe();
  }

}
