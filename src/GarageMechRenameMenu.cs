/*
 * Lets the player rename the previewed mech by building the name in tempName, which the input
 * field shows in upper case. Show seeds tempName from the profile and picks the input style from
 * the last active controller. A gamepad gets the on-screen keyboard panel, with its first key
 * selected at the end of the frame, and buttons for delete, cancel and accept. Otherwise the
 * button panel shows and submit also accepts. Hide deactivates the menu and removes the handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GarageMechRenameMenu : MonoBehaviour {
    public GarageMechPreview mechPreview;
    public GameObject panelKeyboard;
    public GameObject panelButtons;
    public PlayerInputUI playerInput;

    [Header("User Interface")]
    public InputField nameInput;
    public Button buttonAccept;
    public Button buttonCancel;
    public GameObject firstSelected;

    [Header("Audio")]
    public AudioSource audioSource;
    public AudioClip sfxDeleteChar;

    /// <summary>
    /// Keeps the name's original casing; the field only ever shows an upper-case copy.
    /// </summary>
    private string tempName;

    private bool subscribedJoystick;

    public void Show() {
        tempName = mechPreview.targetProfile.name;
        gameObject.SetActive(true);
        Subscribe();
        if (Rewired.ReInput.controllers.GetLastActiveControllerType() == Rewired.ControllerType.Joystick) {
            panelKeyboard.SetActive(true);
            panelButtons.SetActive(false);
            StartCoroutine(OnSelectButton(firstSelected));
        } else {
            panelKeyboard.SetActive(false);
            panelButtons.SetActive(true);
        }
    }

    public void Hide() {
        gameObject.SetActive(false);
        Unsubscribe();
    }

    /// <summary>
    /// Appends only while below the field's characterLimit: with a limit of 12, a 12-character name
    /// ignores further input.
    /// </summary>
    public void AddCharacter(string character) {
        if (tempName.Length < nameInput.characterLimit) {
            tempName += character;
            nameInput.text = tempName.ToUpper();
        }
    }

    /// <summary>
    /// The delete sound plays even when the name is already empty.
    /// </summary>
    public void RemoveCharacter() {
        if (audioSource != null) {
            audioSource.PlayOneShot(sfxDeleteChar);
        }
        if (tempName.Length > 0) {
            tempName = tempName.Substring(0, tempName.Length - 1);
            nameInput.text = tempName.ToUpper();
        } else {
            tempName = string.Empty;
            nameInput.text = string.Empty;
        }
    }

    /// <summary>
    /// Changes only the field's text and not tempName, so the next AddCharacter or RemoveCharacter
    /// rewrites the field from tempName.
    /// </summary>
    public void SetName(string name) {
        nameInput.text = name.ToUpper();
    }

    private void Subscribe() {
        // Unsubscribe removes the set added here, even when another controller was used since.
        subscribedJoystick = Rewired.ReInput.controllers.GetLastActiveControllerType() == Rewired.ControllerType.Joystick;
        if (subscribedJoystick) {
            playerInput.onSelect += RemoveCharacter;
            playerInput.onCancel += buttonCancel.onClick.Invoke;
            playerInput.onStart += buttonAccept.onClick.Invoke;
        } else {
            playerInput.onCancel += buttonCancel.onClick.Invoke;
            playerInput.onStart += buttonAccept.onClick.Invoke;
            playerInput.onSubmit += buttonAccept.onClick.Invoke;
        }
    }

    private void Unsubscribe() {
        if (subscribedJoystick) {
            playerInput.onSelect -= RemoveCharacter;
            playerInput.onCancel -= buttonCancel.onClick.Invoke;
            playerInput.onStart -= buttonAccept.onClick.Invoke;
        } else {
            playerInput.onCancel -= buttonCancel.onClick.Invoke;
            playerInput.onStart -= buttonAccept.onClick.Invoke;
            playerInput.onSubmit -= buttonAccept.onClick.Invoke;
        }
    }

    private IEnumerator OnSelectButton(GameObject obj) {
        yield return new WaitForEndOfFrame();
        Utility.SelectButton(obj);
    }
}
