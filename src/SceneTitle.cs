/*
 * Title screen: starts the default music, applies the saved options, binds player 1's cancel and
 * shows a random saved mech. Cancel opens the quit popup, or closes it and reselects the control
 * that had focus when it opened. Cancel does nothing while the options popup is open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using Rewired;

public class SceneTitle : MonoBehaviour {

  [Header("Mech Preview")]
  public DummyMechPreview mechPreview;
  [Header("Input")]
  public PlayerInputUI playerInput;
  [Header("User Interface")]
  public GameObject popupOptions;
  public GameObject popupQuit;

  bool fightSceneLoaded = false;
  bool listeningToSpectator;
  GameObject lastSelectedGameObject;

  void Start() {
    MenuBGM.Play(MenuBGM.Instance.bgmDefault);
    // The saved graphics and sound settings (defaults on the first run) are applied on reaching the title.
    popupOptions.GetComponent<OptionsPopup>().ApplySettings();
    playerInput.Initialize(ReInput.players.GetPlayer(1));
    playerInput.SetEnabled(true);
    playerInput.onCancel += OnCancel;
    mechPreview.LoadProfile(Profile.Instance.mechProfiles[ Random.Range(0, Profile.Instance.mechProfiles.Count)]);
  }

  public void OpenCredits() {
    // A new session with a random preset mech in slot 1 is set up before the credits load.
    GameSession.New();
    GameSession.Instance.SetMechProfile(1, Data.Instance.MechPresets.GetRandom().ToMechProfile());
    Preloader.Instance.LoadScene("SceneCredits");
  }

  public void ConfirmQuit() {
    // The focused control is remembered so it can be selected again after the popup closes.
    lastSelectedGameObject = EventSystem.current.currentSelectedGameObject;
    popupQuit.SetActive(true);
  }

  public void QuitGame() {
    Application.Quit();
  }

  public void OnCloseQuitConfirm() {
    StartCoroutine(SelectButton(lastSelectedGameObject));
  }

  void OnCancel() {
    if (popupOptions.activeSelf) return;

    if (!popupQuit.activeSelf) {
      lastSelectedGameObject = EventSystem.current.currentSelectedGameObject;
      popupQuit.SetActive(true);
    }
    else {
      popupQuit.SetActive(false);
      StartCoroutine(SelectButton(lastSelectedGameObject));
    }
  }

  // HACKY WAY TO QUEUE BUTTON SELECT REGARDLESS OF MULTIPLE BUTTON SELECTS
  IEnumerator SelectButton(GameObject btn) {
    // Reselection waits until the end of the frame, after the popup has been closed.
    yield return new WaitForEndOfFrame();
    Utility.SelectButton(btn);
  }

}
