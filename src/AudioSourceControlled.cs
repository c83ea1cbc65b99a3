using UnityEngine;

//
// summary: Class that whose primary purpose is referencing an audioManager for audio volume changes.  
//
[RequireComponent(typeof(AudioSource))]
public class AudioSourceControlled : MonoBehaviour {

	public enum Type
	{
		SFX,
		BGM
	}
	public Type type;
	
	[HideInInspector]
	public AudioSource audioSource;
	private float originalVolume;
	
	/// <summary>
	/// Returns the last music source found, or null if none exists.
	/// </summary>
	public static AudioSourceControlled GetBGMSource()
	{
		AudioSourceControlled result = null;
		AudioSourceControlled[] sources = FindObjectsOfType<AudioSourceControlled>();
		foreach (AudioSourceControlled src in sources)
		{
			if (src.type == Type.BGM)
			{
				result = src;
			}
		}
		return result;
	}
	
	void Awake () {
		audioSource = GetComponent<AudioSource>();
		// Captured before Refresh so the inspector volume acts as a multiplier, e.g. 0.5 × saved
		// 0.8 gives 0.4.
		originalVolume = audioSource.volume;
		if (Profile.Instance != null)
		{
			Refresh();
		
			//set the volume down if we're in attract mode
			if (GameSession.Instance != null && GameSession.Instance.attractMode)
			{
				audioSource.volume = 0;
			}
		
			Profile.Instance.audio.onChangeVolume += Refresh;
		}
	}
	
	public void FadeOut(float duration)
	{
		FadeOut(duration,0);
	}
	
	/// <summary>
	/// The volume argument is a fraction of the saved music volume (times the inspector volume):
	/// 0.8 with 0.25 ends at 0.2.
	/// </summary>
	public void FadeOut(float duration, float volume)
	{
		if (Profile.Instance.audio.bgmEnabled)
			LeanTween.value(originalVolume*Profile.Instance.audio.bgmVolume,originalVolume*Profile.Instance.audio.bgmVolume*volume,duration).setOnUpdate(LoopFadeOut);
	}
	
	public void ResetVolume()
	{
		if (audioSource != null)
		{
			audioSource.volume = originalVolume*Profile.Instance.audio.bgmVolume;
		}
	}
	
	void LoopFadeOut(float val)
	{
		if (audioSource != null)
		{
			audioSource.volume = val;
		}
	}
	
	void Refresh()
	{
		float val = type == Type.SFX ? Profile.Instance.audio.sfxVolume : Profile.Instance.audio.bgmVolume;
		audioSource.volume = originalVolume*val;
	}
	
	void OnDestroy()
	{
		// Unsubscribe so volume changes stop reaching this destroyed component.
		if (Profile.Instance != null)
			Profile.Instance.audio.onChangeVolume -= Refresh;
	}
}
