/*
 * Pre-match intro for arcade mode: it shows the difficulty, the match number and both mech names,
 * loads the mech previews, then eases the camera from its start pose to its end pose after
 * initialDelay. A press of any button on any controller loads the map, but only once the preloader
 * has finished.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class ScenePreGame : MonoBehaviour {

  [Header("Animation")]
  public float initialDelay;
  public float cameraZoomDuration;
  public Transform cameraStart;
  public Transform cameraEnd;
  public new Camera camera;
  [Header("User Interface")]
  public Text textHeader;
  public Text textBigTitle;
  public Text textMechName1;
  public Text textMechName2;
  [Header("Misc")]
  public ControlListener controlListener;
  public DummyMechPreview[] mechPreviews;

  bool listenToInput;

  void Start() {
    MenuBGM.Pause();
    Preloader.Instance.onPreloaderFinished += OnPreloadFinished;

    // Header
    textHeader.text = "ARCADE - " + GameArcadeSession.Instance.computerLevel.ToString().ToUpper();
    // E.g. match 3 when it is not the last shows "MATCH 3".
    textBigTitle.text = GameArcadeSession.Instance.isLastMatch ? "FINAL MATCH" : "MATCH " + GameArcadeSession.Instance.matchNumber;

    // Mech names
    textMechName1.text = GameArcadeSession.Instance.playerMechProfile.name;
    textMechName2.text = GameArcadeSession.Instance.GetMatchEnemy().displayName;

    // Mech preview
    DisplayMechPreview();

    // Room
    camera.transform.position = cameraStart.position;
    camera.transform.rotation = cameraStart.rotation;
    LeanTween.delayedCall(initialDelay, AnimateCamera);
  }

  void AnimateCamera() {
    LeanTween.move(camera.gameObject, cameraEnd.position, cameraZoomDuration).setEaseOutCubic();
    LeanTween.rotate(camera.gameObject, cameraEnd.eulerAngles, cameraZoomDuration).setEaseOutCubic();
  }

  void Update() {
    // Connect the first button press detected on any device
    if (ReInput.controllers.GetAnyButtonDown() && listenToInput) {
      Continue();
    }
  }

  void Continue() {
    // Cleared at once so that further presses before the scene changes do not load the map again.
    listenToInput = false;
    MenuBGM.Pause();
    Preloader.Instance.LoadScene(GameSession.Instance.mapScene);
  }

  void DisplayMechPreview() {
    int totalPlayers = GameSession.Instance.totalPlayers;

    // In a two-player game the occupied player slots fill previews from index 1 upward in player
    // order, leaving preview 0 unused.
    if (totalPlayers == 2) {
      int j = 1;
      for (int i = 1; i <= GameSession.MaxPlayers; i++) {
        var mechProfile = GameSession.Instance.GetMechProfile(i);
        if (mechProfile != null) {
          mechPreviews[j].LoadProfile(mechProfile);
          j++;
        }
      }
    }
    else {
      int t = 0;
      // Otherwise previews fill from index 0, grouped by team 1 to 4, so mechPreviews needs one
      // entry per participating mech.
      for (int team = 1; team <= 4; team++) {
        var teamMembers = GameSession.Instance.GetTeamMembers(team);
        if (teamMembers.Count > 0) {
          for (int mech = 0; mech < teamMembers.Count; mech++) {
            var mechProfile = GameSession.Instance.GetMechProfile(teamMembers[mech]);
            mechPreviews[t].LoadProfile(mechProfile);
            t++;
          }
        }
      }
    }
  }

  void OnPreloadFinished() {
    listenToInput = true;
  }

}
