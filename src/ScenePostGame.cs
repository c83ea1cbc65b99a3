/*
 * Post-match screen for custom games and test runs. Once the preloader finishes, it binds player
 * 1's cancel and start to lobby and rematch, shows only the winning mechs on a preset layout and
 * plays a short intro animation. Waiting for the preloader keeps input and animation from starting
 * before loading ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScenePostGame : MonoBehaviour {
  
  [Header("Mech Previews")]
  public Camera camera;
  public DummyMechPreview[] mechPreviews;
  public Transform[] previewPos;
  [Header("Header")]
  public Text headerText;
  public RectTransform headerBox;
  public RectTransform overlay;
  [Header("Menu")]
  public GameObject menuCustomGame;
  public Button buttonRematch;
  public Button buttonLobby;
  [Header("Input")]
  public PlayerInputUI playerInput;
  public EventSystem eventSystem;

  List<Transform> activeViews;

  void Awake() {
    Preloader.Instance.onPreloaderFinished += OnPreloaderFinished;
  }

  void OnPreloaderFinished() {
    playerInput.Initialize(Rewired.ReInput.players.GetPlayer(1));
    playerInput.onCancel += Cancel;
    playerInput.onStart += Rematch;
    Initialize();
    SetPlayers();
    StartAnimation();
  }

  void Initialize() {
    menuCustomGame.SetActive(true);
    Utility.SelectButton(buttonRematch.gameObject, eventSystem);
  }

  void SetPlayers() {
    headerText.text = GameSession.Instance.endGame.winMessage;

    activeViews = new List<Transform>();
    // Player numbers are 1-based, so player i maps to preview i-1, and only winners that have a
    // mech profile are shown.
    for (int i = 1; i <= mechPreviews.Length; i++) {
      bool isWinner = GameSession.Instance.endGame.winners.Contains(i);
      var view = mechPreviews[i-1];
      var mechProfile = GameSession.Instance.GetMechProfile(i);
      // Load mech profile to view
      if (isWinner && mechProfile != null) {
        view.LoadProfile(mechProfile);
        view.gameObject.SetActive(true);
        activeViews.Add(view.transform);
      }
    }

    // Get preview positions for room
    var previewZone = previewPos[activeViews.Count-1];
    var availableSpots = new List<Transform>(previewZone.GetComponentsInChildren<Transform>());
    // GetComponentsInChildren includes the zone's own transform, so it is removed to leave only
    // the child spots.
    availableSpots.Remove(previewZone);
    for (int i = 0; i < activeViews.Count; i++) {
      activeViews[i].position = availableSpots[i].position;
    }
  }

  void StartAnimation() {
    headerBox.localScale = Vector3.one * 3f;
    camera.transform.position = new Vector3(0f, 10f, 120f);
    // Runs after the overlay fade: the header shrinks from triple size while the camera flies from
    // z 120 to z -30.
    System.Action movehead = () => {
      LeanTween.scale(headerBox, Vector3.one, 0.2f).setEaseOutQuart();
      LeanTween.move( camera.gameObject, new Vector3(0f, 10f, -30f), 0.5f ).setEaseOutQuart();
    };
    LeanSequence seq = new LeanSequence();
    seq.PushBack(LeanTween.alpha(overlay, 0f, 0.2f));
    seq.PushBack(movehead);
    seq.Run();
  }

  public void ReturnToLobby() {
    // Test runs go back to the garage, and all other game types return to the custom game scene.
    if (GameSession.Instance.gameType == GameType.TestRun) Preloader.Instance.LoadScene("SceneGarage");
    else Preloader.Instance.LoadScene("SceneCustomGame");
  }

  public void Rematch() {
    MenuBGM.Pause();
    GameSession.Instance.ResetWinner();
    Preloader.Instance.LoadScene(GameSession.Instance.mapScene);
  }

  public void Cancel() {
    buttonLobby.onClick.Invoke();
  }
}
