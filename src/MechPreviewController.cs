/*
 * Drives the garage's mech preview from player 1's input. It enables the Garage gamepad maps for
 * the scene's lifetime and hands the preview rotation over to the mouse map while UICameraEnable
 * is held. It also turns the target around the y axis with the GarageCameraX axis, and the select
 * action toggles the garage canvas and the camera perspective.
 */
using UnityEngine;
using Rewired;
using Rewired.Integration.UnityUI;

public class MechPreviewController : MonoBehaviour {
  public PlayerInputUI playerInput;
  public Transform targetTransform;
  public UnityStandardAssets.Utility.AutoMoveAndRotate rotator;

  public float rotationSpeed = 30f;

  [Header("UI Toggle")]
  public GameObject renamePopup;
  public GarageCamera garageCamera;
  public GameObject garageCanvas;

  ControllerMap controlMouse;

  void Start() {
    // Without a playerInput reference no input is wired, and Update and OnDestroy do nothing
    // either.
    if (playerInput == null) return;
    playerInput.Initialize(ReInput.players.GetPlayer(1));
    playerInput.onSelect += ToggleUI;
    playerInput.rewiredPlayer.controllers.maps.SetMapsEnabled(true, "Garage", "GamepadA");
    playerInput.rewiredPlayer.controllers.maps.SetMapsEnabled(true, "Garage", "GamepadB");
    playerInput.rewiredPlayer.controllers.maps.SetMapsEnabled(true, "Garage", "GamepadC");
    // The mouse map is kept so that Update can switch it on only while the camera button is held.
    controlMouse = playerInput.rewiredPlayer.controllers.maps.GetMap(ControllerType.Mouse, 0, "Garage", "Default");
  }

  void OnDestroy() {
    if (playerInput != null) {
      playerInput.rewiredPlayer.controllers.maps.SetMapsEnabled(false, "Garage", "GamepadA");
      playerInput.rewiredPlayer.controllers.maps.SetMapsEnabled(false, "Garage", "GamepadB");
      playerInput.rewiredPlayer.controllers.maps.SetMapsEnabled(false, "Garage", "GamepadC");
      controlMouse.enabled = false;
    }
  }

  public void SetTargetTransform(Transform newTransform) {
    targetTransform = newTransform;
  }

  void ToggleUI() {
    // Toggling is ignored while the rename popup is open.
    if (renamePopup.activeInHierarchy) return;
    if (garageCanvas != null) {
      // Hiding the canvas moves the camera to the default perspective offset, and showing the
      // canvas again calls ResetPerspective.
      if (garageCanvas.activeInHierarchy) {
        garageCamera.SetPerspective(garageCamera.defaultPerspectiveOffset);
        garageCanvas.SetActive(false);
      } else {
        garageCamera.ResetPerspective();
        garageCanvas.SetActive(true);
      }
    }
  }

  void Update() {
    if (playerInput == null) return;

    if (playerInput.rewiredPlayer.GetButtonDown("UICameraEnable")) {
      controlMouse.enabled = true;
      rotator.enabled = false;
    }
    if (playerInput.rewiredPlayer.GetButtonUp("UICameraEnable")) {
      controlMouse.enabled = false;
      rotator.enabled = true;
    }

    float x = playerInput.rewiredPlayer.GetAxis("GarageCameraX");
    if (x != 0) {
      Vector3 targetRot = targetTransform.eulerAngles;
      // The axis scales a rate in degrees per second, e.g. 30 × 0.5 × 0.02 s turns the target 0.3
      // degrees this frame.
      targetRot.y += rotationSpeed * x * Time.deltaTime;
      targetTransform.eulerAngles = targetRot;
    }
  }

}
