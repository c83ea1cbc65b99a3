/*
 * Result screen between arcade matches: Start puts the camera at its start pose, shows the
 * player's mech and picks colors and labels for a defeat, a final victory or an ordinary victory.
 * Input is wired only when the preloader finishes, with start advancing and cancel returning to
 * the title. NextMatch picks the next scene from the session's isWinner and isLastMatch flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScenePostGameArcade : MonoBehaviour {

  [Header("Animation")]
  public float initialDelay;
  public float cameraZoomDuration;
  public Transform cameraStart;
  public Transform cameraEnd;
  public new Camera camera;
  [Header("User Interface")]
  public Image imageHeader;
  public Image imageBar;
  public Text textHeader;
  public Text textNextMatch;
  public Button buttonNextMatch;
  public Button buttonLobby;
  [Header("Misc")]
  public DummyMechPreview mechPreview;
  public SceneLoader sceneLoader;
  public PlayerInputUI playerInput;
  [Header("Colors")]
  public Color colorVictory = Color.white;
  public Color colorDefeat = Color.red;

  void Start() {
    camera.transform.position = cameraStart.position;
    camera.transform.rotation = cameraStart.rotation;
    // The player's profile is shown in every outcome; only a defeat switches it to the lose pose.
    mechPreview.LoadProfile(GameArcadeSession.Instance.playerMechProfile);

    // Result text
    if (!GameArcadeSession.Instance.isWinner) {
      imageHeader.color = colorDefeat;
      imageBar.color = colorDefeat;
      textHeader.text = "DEFEAT";
      textNextMatch.text = "TRY AGAIN";
      mechPreview.SetPose(DummyMechPreview.LosePoseIndex);
    }
    else if (GameArcadeSession.Instance.isLastMatch) {
      imageHeader.color = colorVictory;
      imageBar.color = colorVictory;
      textNextMatch.text = "CONTINUE";
      buttonLobby.gameObject.SetActive(false);
    }
    else {
      imageHeader.color = colorVictory;
      // An ordinary win keeps the default header and next-match texts and only tints the bar with
      // the defeat color.
      imageBar.color = colorDefeat;
    }

    // Animate
    Preloader.Instance.onPreloaderFinished += Initialize;
    // The camera starts moving after only 30% of initialDelay, e.g. after 0.6 s for a 2 s delay.
    LeanTween.delayedCall(initialDelay * 0.3f, AnimateCamera);
  }

  void Initialize() {
    playerInput.Initialize(Rewired.ReInput.players.GetPlayer(1));
    playerInput.onCancel += ReturnToTitle;
    playerInput.onStart += NextMatch;
  }

  void AnimateCamera() {
    LeanTween.move(camera.gameObject, cameraEnd.position, cameraZoomDuration).setEase(LeanTweenType.easeOutCubic);
    LeanTween.rotate(camera.gameObject, cameraEnd.eulerAngles, cameraZoomDuration).setEase(LeanTweenType.easeOutCubic);
  }

  public void NextMatch() {
    // Both buttons are made non-interactable while the next scene loads.
    buttonNextMatch.interactable = false;
    buttonLobby.interactable = false;
    // A final win goes to SceneEndGame; a lost final match is tried again as any loss.
    if (GameArcadeSession.Instance.isLastMatch && GameArcadeSession.Instance.isWinner) {
      sceneLoader.LoadScene("SceneEndGame");
    }
    else if (GameArcadeSession.Instance.isWinner) {
      // A win moves the session on to the next opponent and goes through the pre-game screen.
      MenuBGM.Pause();
      GameSession.Instance.ResetWinner();
      GameArcadeSession.Instance.NextMatch();
      sceneLoader.LoadScene("ScenePreGame");
    }
    else if (!GameArcadeSession.Instance.isWinner) {
      // A loss reloads the same map directly without moving on to another match.
      MenuBGM.Pause();
      GameSession.Instance.ResetWinner();
      sceneLoader.LoadScene(GameSession.Instance.mapScene);
    }
  }

  public void ReturnToTitle() {
    // Returning to the title is blocked after a final win, where the lobby button is hidden.
    if (!(GameArcadeSession.Instance.isLastMatch && GameArcadeSession.Instance.isWinner)) {
      buttonNextMatch.interactable = false;
      buttonLobby.interactable = false;
      sceneLoader.LoadScene("SceneTitle");
    }
  }
}
