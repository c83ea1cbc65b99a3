/*
 * Plays one clip when the pointer enters or the object is selected, and another when a Button on
 * the same object is clicked. Each sound needs its clip to be set and a Preloader instance that
 * exists and is inactive. Otherwise nothing plays.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonSounds : MonoBehaviour, IPointerEnterHandler, ISelectHandler {

    public AudioSource audioSource;
    
    public AudioClip sfxOnSelect;
    public AudioClip sfxOnClick;

    /// <summary>
    /// The click listener is added only if a Button sits on this same object. Without one, OnClick
    /// runs only when something calls it directly.
    /// </summary>
    private void Awake() {
        Button button = this.GetComponent<Button>();
        if (button != null) {
            button.onClick.AddListener(OnClick);
        }
    }

    public void OnPointerEnter(PointerEventData eventData) {
        if (this.sfxOnSelect != null) {
            // No sound plays while the preloader is active or missing.
            if (Preloader.Instance != null && Preloader.Instance.isActive == false) {
                this.audioSource.PlayOneShot(sfxOnSelect);
            }
        }
    }

    public void OnSelect(BaseEventData eventData) {
        if (this.sfxOnSelect != null) {
            if (Preloader.Instance != null && Preloader.Instance.isActive == false) {
                this.audioSource.PlayOneShot(sfxOnSelect);
            }
        }
    }

    public void OnClick() {
        if (this.sfxOnClick != null) {
            if (Preloader.Instance != null && Preloader.Instance.isActive == false) {
                this.audioSource.PlayOneShot(sfxOnClick);
            }
        }        
    }
}
