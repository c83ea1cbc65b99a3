/*
 * Keeps master, music, effect and voice volumes, stores them in PlayerPrefs, and raises
 * onChangeVolume whenever a setter runs. The category getters return the category level multiplied
 * by the master level, while the Raw getters and Save use the unscaled values. Load assigns
 * through the setters, so listeners are notified once per volume.
 */
using UnityEngine;

public class ProfileAudio : MonoBehaviour {
    /// <summary>
    /// A category counts as enabled when its effective volume is above zero, so it is off when
    /// either its own level or the master level is zero.
    /// </summary>
    public bool audioEnabled { get { return this.masterVolume > 0f; } }
    public bool bgmEnabled   { get { return this.bgmVolume > 0f; } }
    public bool sfxEnabled   { get { return this.sfxVolume > 0f; } }
    public bool voiceEnabled { get { return this.voiceVolume > 0f; } }

	[Range(0.0f, 1.0f)]
	[SerializeField] 
	private float  _masterVolume;
	[Range(0.0f, 1.0f)]
	[SerializeField] 
	private float  _bgmVolume;
	[Range(0.0f, 1.0f)]
	[SerializeField] 
	private float  _sfxVolume;
	[Range(0.0f, 1.0f)]
	[SerializeField]
	private float _voiceVolume;

	public System.Action onChangeVolume;

	public float masterVolume {
		set {
			_masterVolume = value;
			NotifyListeners();
		}
		get { return _masterVolume; }
	}
	public float bgmVolume {
		set {
			_bgmVolume = value;
			NotifyListeners();
		}
		get { return _bgmVolume * _masterVolume; }
	}
	public float bgmVolumeRaw {
		get { return _bgmVolume; }
	}
	public float sfxVolume {
		set {
			_sfxVolume = value;
			NotifyListeners();
		}
		get { return _sfxVolume * _masterVolume; }
	}
	public float sfxVolumeRaw {
		get { return _sfxVolume; }
	}
	public float voiceVolume {
		set {
			_voiceVolume = value;
			NotifyListeners();
		}
		get { return _voiceVolume * _masterVolume; }
	}
	public float voiceVolumeRaw {
		get { return _voiceVolume; }
	}


    /// <summary>
    /// Sets the given source's volume to the effective effect volume before playing, and that
    /// volume stays on the source afterwards. For example, master 0.8 and effects 0.5 give 0.4.
    /// Nothing plays when that product is zero.
    /// </summary>
    public static void PlayOneShot(AudioSource audioSource, AudioClip audioClip) {
        if (Profile.Instance.audio.sfxEnabled) {
            audioSource.volume = Profile.Instance.audio.sfxVolume;
            audioSource.PlayOneShot(audioClip);
        }
    }

    public void Save() {
        PlayerPrefs.SetFloat("Settings.masterVolume", this._masterVolume);
        PlayerPrefs.SetFloat("Settings.bgmVolume", this._bgmVolume);
        PlayerPrefs.SetFloat("Settings.sfxVolume", this._sfxVolume);
        PlayerPrefs.SetFloat("Settings.voiceVolume", this._voiceVolume);
    }

    public void Load() {
        // Missing keys fall back to master 0.8 and 1 for the rest, so effective category volumes
        // start at 0.8.
        this.masterVolume = PlayerPrefs.GetFloat("Settings.masterVolume", 0.8f);
        this.bgmVolume = PlayerPrefs.GetFloat("Settings.bgmVolume", 1f);
        this.sfxVolume = PlayerPrefs.GetFloat("Settings.sfxVolume", 1f);
        this.voiceVolume = PlayerPrefs.GetFloat("Settings.voiceVolume", 1f);
    }

	private void NotifyListeners() {
		if (null != onChangeVolume) {
			onChangeVolume.Invoke();
		}
	}
}
