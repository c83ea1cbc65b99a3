/*
 * Deletes every saved PlayerPrefs key once, when this component starts.
 */
using UnityEngine;

public class DeletePlayerPrefs : MonoBehaviour 
{
	void Start()
	{
		PlayerPrefs.DeleteAll();
	}
}
