using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// A single persistent loading screen that fades in, loads a scene asynchronously and then fades
/// out.
/// </summary>
public class Preloader : MonoBehaviour
{
	public static Preloader Instance;

    public bool isActive
    {
        get
        {
            return gameObject.activeInHierarchy;
        }
    }

	public CanvasGroup canvasForeground;
	public Image progressBar;
	public Text subtitleText;
	public Text tipsText;
	public GameObject controlsOverlay;
	public GameObject titleOverlay;

	[Header("Settings")]
	public bool useAlphaTransition = true;

	[Header("Strings")]
	public string[] subtitles;
	public string[] tips;
	public bool keepEnabledOnTransition;

	static bool firstTime = true;

	public Action onPreloaderFinished;
	
	void Awake ()
	{
		// The first instance starts hidden and survives scene loads; any later copy destroys
		// itself.
		if ( Instance == null ) 
		{
			Instance = this;
			gameObject.SetActive( false );
			DontDestroyOnLoad( gameObject );
		} 
		else 
		{
			Destroy( gameObject );
		}
	}

	void OnEnable()
	{
		// Runs on the SetActive(true) in LoadScene, so a hidden screen picks its subtitle and tip
		// here, once per load.
		DisplaySubtitle();
		DisplayTips();
	}

	public void LoadScene( string sceneName )
	{
		if ( Analytics.Instance != null )
		{
			Analytics.Instance.LogScreen( sceneName );
		}

		LoadScene( sceneName, false );
	}
	public void LoadScene( string sceneName, bool showControls )
	{
		// turn off eventsystem input to prevent editing the UI while its transitioning
		if ( EventSystem.current != null )
		{
			EventSystem.current.enabled = false;
		}	

		// A screen still showing gets no OnEnable, so it picks them here.
		if ( isActive )
		{
			DisplaySubtitle();
			DisplayTips();
		}
		
		progressBar.fillAmount = 0f;
		controlsOverlay.SetActive( showControls );
		titleOverlay.SetActive( !showControls );

		// Activate before the tween so the canvas is visible while it fades in.
		gameObject.SetActive( true );

		// A fade-out still running from the last load would hide the screen before this load starts;
		// the callback it would run belongs to the scene being left.
		LeanTween.cancel( canvasForeground.gameObject );
		onPreloaderFinished = null;

		// Loading starts only once the fade-in has finished.
		LeanTween.alphaCanvas( canvasForeground, 1f, 0.5f ).setOnComplete( ()=>
		{
			// load scene async
			StartCoroutine( AsynchronousLoad( sceneName ) );
		});
	}
	IEnumerator AsynchronousLoad( string sceneName )
	{
		// Waits one frame before starting the load.
		yield return null;
		
		AsyncOperation operation = SceneManager.LoadSceneAsync( sceneName );
		// While activation is held back, progress stops at 0.9, so it is divided by 0.9 to fill
		// the bar: 0.45 becomes 0.5.
		operation.allowSceneActivation = false;

		// wait for loading progress
		while ( !operation.isDone )
		{
			// 0.9 is the max
			float progress = Mathf.Clamp01( operation.progress / 0.9f );
			
			progressBar.fillAmount = progress;
			
			// Exact equality relies on Unity reporting exactly 0.9 once loading has finished.
			if ( operation.progress == 0.9f )
			{
				operation.allowSceneActivation = true;
			}
            
            yield return null;
		}

		yield return new WaitForSeconds(0.5f);

		// transition fade out
		if ( useAlphaTransition ) 
		{
			LeanTween.alphaCanvas( canvasForeground, 0f, 0.5f ).setOnComplete( OnTransitionFinished );
		}
		else
		{
			OnTransitionFinished();
		}
    }

	void DisplaySubtitle()
	{
		// firstTime is static, so only the first display in the whole session keeps the subtitle
		// that was authored.
		if ( firstTime )
		{	
			// keep the default subtitle the first time
			firstTime = false; 

			return;
		}

		subtitleText.text = subtitles.RandomElement().ToUpper();
	}
	void DisplayTips()
	{
		tipsText.text = tips.RandomElement();
	}

	void OnTransitionFinished() 
	{
		if ( !keepEnabledOnTransition )
		{
			gameObject.SetActive( false );
		}
		
        if ( EventSystem.current != null )
		{
			// enable eventsystem just in case
			EventSystem.current.enabled = true;
		}

		if ( onPreloaderFinished != null )
		{
			onPreloaderFinished();
		}

		// The callback runs only once and must be set again before each load.
		onPreloaderFinished = null;
	}
}
