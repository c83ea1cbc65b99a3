/*
 * Shows the on-screen control hints for one garage menu state at a time. SetState first hides
 * every hint group and then turns on only the array that matches the given state. Null entries in
 * any array are skipped.
 */
using UnityEngine;

public class GarageControlDisplay : MonoBehaviour {
    public GameObject[] controlsMechSelect;
    public GameObject[] controlsCustomize;
    public GameObject[] controlsCustomizeWeapon;
    public GameObject[] controlsCustomizeBodyPart;
    public GameObject[] controlsColorBasic;
    public GameObject[] controlsColorAdvance;

    public enum State {
        MechSelect,
        Customize,
        CustomizeWeapon,
        CustomizeBodyPart,
        ColorBasic,
        ColorAdvance
    }

    /// <summary>
    /// Because everything is hidden first, hints from the previous state never stay visible. A
    /// value cast to State that has no branch leaves every group hidden.
    /// </summary>
    public void SetState(State state) {
        HideAllControls();

        if (state == State.MechSelect) {
            SetActive(controlsMechSelect, true);
        }
        else if (state == State.Customize) {
            SetActive(controlsCustomize, true);
        }
        else if (state == State.CustomizeWeapon) {
            SetActive(controlsCustomizeWeapon, true);
        }
        else if (state == State.CustomizeBodyPart) {
            SetActive(controlsCustomizeBodyPart, true);
        }
        else if (state == State.ColorBasic) {
            SetActive(controlsColorBasic, true);
        }
        else if (state == State.ColorAdvance) {
            SetActive(controlsColorAdvance, true);
        }
    }

    void HideAllControls() {
        SetActive(controlsMechSelect, false);
        SetActive(controlsCustomize, false);
        SetActive(controlsCustomizeWeapon, false);
        SetActive(controlsCustomizeBodyPart, false);
        SetActive(controlsColorBasic, false);
        SetActive(controlsColorAdvance, false);
    }

    /// <summary>
    /// Null elements are skipped, but the array itself must be assigned, because foreach over a
    /// null array throws.
    /// </summary>
    void SetActive(GameObject[] obj, bool val) {
        foreach (GameObject g in obj) {
            if (g != null) {
                g.SetActive(val);
            }
        }
    }
}
