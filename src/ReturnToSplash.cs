/*
 * Loads sceneToLoad when no profile instance exists, then removes this component in either case.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReturnToSplash : MonoBehaviour 
{
	public string sceneToLoad;

	void Start () 
	{
		if ( Profile.Instance == null ) 
		{
			SceneManager.LoadScene( sceneToLoad );
		}

		Destroy( this );
	}
}
