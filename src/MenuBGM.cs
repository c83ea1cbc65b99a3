using UnityEngine;

/// <summary>
/// The menu music. One instance lives for the whole run, so a track keeps playing from one menu
/// scene to the next; it is paused during matches and resumed where it stopped.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MenuBGM : MonoBehaviour
{
	public static MenuBGM Instance;

	public AudioClip bgmDefault;
	public AudioClip bgmGarage;

	private AudioSource audioSource;
	private bool paused;

	void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
		audioSource = GetComponent<AudioSource>();
	}

	/// <summary>
	/// The clip already playing, or paused, just carries on; another clip starts from the beginning.
	/// </summary>
	public static void Play(AudioClip clip)
	{
		if (Instance == null)
		{
			return;
		}
		AudioSource source = Instance.audioSource;
		if (source.clip == clip && (source.isPlaying || Instance.paused))
		{
			Unpause();
			return;
		}
		source.clip = clip;
		source.Play();
		Instance.paused = false;
	}

	/// <summary>
	/// Only music that is playing is paused, so Unpause never starts a track that was stopped.
	/// </summary>
	public static void Pause()
	{
		if (Instance == null || !Instance.audioSource.isPlaying)
		{
			return;
		}
		Instance.audioSource.Pause();
		Instance.paused = true;
	}

	public static void Unpause()
	{
		if (Instance == null || !Instance.paused)
		{
			return;
		}
		Instance.audioSource.UnPause();
		Instance.paused = false;
	}
}
