using UnityEngine;

/// <summary>
/// The start-up scene: creates the persistent Data, Profile and menu music (Data first, since the
/// profile resolves its saved mechs against Data's items), then moves on to the title.
/// </summary>
public class SceneSplash : MonoBehaviour {

  public GameObject dataPrefab;
  public GameObject profilePrefab;
  public GameObject menuBGMPrefab;

  void Awake() {
    if (Data.Instance == null) Instantiate(dataPrefab);
    if (Profile.Instance == null) Instantiate(profilePrefab);
    if (MenuBGM.Instance == null) Instantiate(menuBGMPrefab);
  }

  void Start() {
    // Coming from the logos, the preloader is still finishing the change to this scene.
    if (Preloader.Instance.isActive) {
      Preloader.Instance.onPreloaderFinished += LoadTitle;
    }
    else {
      LoadTitle();
    }
  }

  void LoadTitle() {
    // The logos turned the fade off and kept the preloader up for this scene; the title fades in
    // as usual.
    Preloader.Instance.useAlphaTransition = true;
    Preloader.Instance.keepEnabledOnTransition = false;
    Preloader.Instance.LoadScene("SceneTitle");
  }
}
