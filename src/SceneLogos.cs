/*
 * Plays the intro logos in turn: after a delay the splash image fades out, then the movie plays,
 * and when it ends it fades and SceneSplash is loaded through the preloader without an alpha
 * transition.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneLogos : MonoBehaviour {

  public Image splashIndigoGaming;
  public MoviePlayer splashIndigoEnt;
  public float fadeOutDuration = 2f;

  void Start() {
    // The delay equals the fade duration, so with the default of 2 s the image holds for 2 s and
    // then fades over the next 2.
    LeanTween.alpha(splashIndigoGaming.rectTransform, 0, fadeOutDuration).setDelay(fadeOutDuration).setOnComplete(StartMovie);
    splashIndigoEnt.onMovieEnded += OnMovieEnded;
  }

  void StartMovie() {
    splashIndigoGaming.gameObject.SetActive(false);
    splashIndigoEnt.gameObject.SetActive(true);
    splashIndigoEnt.Play();
  }

  void OnMovieEnded() {
    LeanTween.alpha(splashIndigoEnt.transform as RectTransform, 0, fadeOutDuration).setOnComplete(NextScene);
  }

  void NextScene() {
    Preloader.Instance.useAlphaTransition = false;
    Preloader.Instance.keepEnabledOnTransition = true;
    Preloader.Instance.LoadScene("SceneSplash");
  }

  void Update() {
    // Escape hides both logos and stops the movie, but this branch itself loads no scene.
    if (Input.GetKeyDown(KeyCode.Escape)) {
      LeanTween.cancel(splashIndigoGaming.gameObject);
      splashIndigoEnt.Stop();
      splashIndigoGaming.gameObject.SetActive(false);
      splashIndigoEnt.gameObject.SetActive(false);
    }
  }
}
