/*
 * Controls the garage scene's menu state: each Show method hides every menu, sets the camera and
 * attaches or detaches player input before opening its own view. Mech select listens only for
 * cancel, customize also pages the preview with page up/down, and the sub-menus remove the
 * customize bindings. The static TestMechIndex and WasTestingMech keep their values across scene
 * loads, so returning from a test run reopens the customize menu on the tested mech.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SceneGarage : MonoBehaviour {

  /// <summary>
  /// -1 means no mech is under test; Start resumes only when this is non-negative and
  /// WasTestingMech is set.
  /// </summary>
  public static int TestMechIndex = -1;
  public static bool WasTestingMech = false;

  [Header("Garage Scripts")]
  public GarageCamera garageCamera;
  public GarageMechPreview garageMechPreview;
  public GarageMechNameDisplay garageMechNameDisplay;
  public GarageMechEquipMenu garageMechEquipMenu;
  public GarageMechColorMenu garageMechColorMenu;
  public GarageMechRenameMenu garageMechRenameMenu;
  public GarageMechEquipEvaluator garageMechEquipEvaluator;
  public GarageControlDisplay garageControlDisplay;
  public MechPreviewController mechPreviewController;
  [Header("Menus")]
  public GameObject menuMechSelect;
  public GameObject menuMechCustomize;
  [Header("User Interface")]
  public InputField inputRename;
  public GameObject statsDisplay;
  public Button buttonMechSelectBack;
  public Button buttonCustomizeBack;
  public Button buttonPreviewPrev;
  public Button buttonPreviewNext;
  public Text[] mechButtonText;
  [Header("Input")]
  public PlayerInputUI playerInput;

  void Start() {
    MenuBGM.Play(MenuBGM.Instance.bgmGarage);
    ResetMechNames();

    // Resume testing mech
    if (WasTestingMech && TestMechIndex >= 0) {
      garageMechPreview.PreviewMech(TestMechIndex);
      ShowMenuMechCustomize();
    }
    else {
      garageMechPreview.PreviewMech(0);
      ShowMenuMechSelect();
    }
  }

  public void ShowMenuMechSelect() {
    HideAllMenus();
    // Resets
    ResetMechNames();
    // Customize handlers are removed before SubscribeMechSelect so that page up/down stops paging
    // the preview in this menu.
    UnsubscribeCustomize();
    // Modules
    SubscribeMechSelect();
    // Values
    WasTestingMech = false;
    // Clearing the test state here means a later load of the garage starts on mech select.
    TestMechIndex = -1;
    garageCamera.SetDefaultPerspective();
    // UI
    menuMechSelect.SetActive(true);
    statsDisplay.SetActive(true);
    garageControlDisplay.SetState(GarageControlDisplay.State.MechSelect);
  }

  public void ShowMenuMechCustomize() {
    HideAllMenus();
    UnsubscribeMechSelect();
    SubscribeCustomize();
    garageCamera.SetDefaultPerspective();
    menuMechCustomize.SetActive(true);
    statsDisplay.SetActive(true);
    garageControlDisplay.SetState(GarageControlDisplay.State.Customize);
  }

  public void ShowMenuArmaments() {
    HideAllMenus();
    // Sub-menus drop the customize bindings, so page up/down and this scene's Cancel no longer act
    // while the sub-menu is open.
    UnsubscribeCustomize();
    garageCamera.SetSidePerspective();
    statsDisplay.SetActive(false);
    garageMechEquipMenu.ShowWeapons();
  }

  public void ShowMenuBodyParts() {
    HideAllMenus();
    UnsubscribeCustomize();
    garageCamera.SetSidePerspective();
    statsDisplay.SetActive(false);
    garageMechEquipMenu.ShowBodyParts();
  }

  public void ShowMenuColor() {
    HideAllMenus();
    UnsubscribeCustomize();
    garageCamera.SetSidePerspective();
    statsDisplay.SetActive(false);
    garageMechColorMenu.ShowMenuBasic();
  }

  public void ShowMenuRename() {
    HideAllMenus();
    UnsubscribeCustomize();
    garageCamera.SetDefaultPerspective();
    garageMechRenameMenu.Show();
    garageMechRenameMenu.SetName(garageMechEquipEvaluator.targetProfile.name);
  }

  public void ApplyName() {
    // Names are stored upper-cased and saved to the profile at once.
    garageMechEquipEvaluator.targetProfile.name = inputRename.text.ToUpper();
    garageMechNameDisplay.SetValue(garageMechEquipEvaluator.targetProfile.name);
    Profile.Instance.Save();
  }

  /// <summary>
  /// The parameter is cast to ComputerLevel, and GarageMechTestPanel passes its picker index here,
  /// so the panel's entry order must match that enum.
  /// </summary>
  public void TestMech(int computerLevel) {
    MenuBGM.Pause();
    WasTestingMech = true;
    // Recorded before leaving so that Start can reopen the customize menu on this mech when the
    // garage loads again.
    TestMechIndex = garageMechEquipEvaluator.targetMechIndex;
    GameArcadeSession.StartTestRun(garageMechEquipEvaluator.targetProfile, (ComputerLevel)computerLevel);
  }

  void HideAllMenus() {
    menuMechSelect.SetActive(false);
    menuMechCustomize.SetActive(false);
    garageMechRenameMenu.Hide();
    garageMechEquipMenu.gameObject.SetActive(false);
    garageMechColorMenu.gameObject.SetActive(false);
  }

  void ResetMechNames() {
    // Each label is indexed by profile position, so mechButtonText needs at least as many entries
    // as there are mech profiles.
    for (int i = 0; i < Profile.Instance.mechProfiles.Count; i++) {
      var mechProfile = Profile.Instance.mechProfiles[i];
      mechButtonText[i].text = mechProfile.name.ToUpper();
    }
  }

  void Cancel() {
    // Select "back" button depending on active menu
    if (menuMechCustomize.activeSelf) buttonCustomizeBack.onClick.Invoke();
    else buttonMechSelectBack.onClick.Invoke();
  }

  void SubscribeMechSelect() {
    // Removing first keeps Cancel from being attached twice when the menu is shown repeatedly.
    UnsubscribeMechSelect();
    playerInput.onCancel += Cancel;
  }

  void SubscribeCustomize() {
    UnsubscribeCustomize();
    playerInput.onPageUp += buttonPreviewPrev.onClick.Invoke;
    playerInput.onPageDown += buttonPreviewNext.onClick.Invoke;
    playerInput.onCancel += Cancel;
  }

  void UnsubscribeMechSelect() {
    playerInput.onCancel -= Cancel;
  }

  void UnsubscribeCustomize() {
    playerInput.onPageUp -= buttonPreviewPrev.onClick.Invoke;
    playerInput.onPageDown -= buttonPreviewNext.onClick.Invoke;
    playerInput.onCancel -= Cancel;
  }
}
