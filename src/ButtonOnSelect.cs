/*
 * Records in a shared static field the object that most recently received a select event, so other
 * code can read which one was last selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonOnSelect : MonoBehaviour, ISelectHandler {

    public static GameObject LastSelectedGameObject;

    public void OnSelect(BaseEventData eventData) {
        LastSelectedGameObject = this.gameObject;
    }
}
