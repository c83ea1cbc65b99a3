/*
 * Scene component with a Connect method; calling it performs no action.
 */
using UnityEngine;

public class GameNetwork : MonoBehaviour 
{
	public void Connect()
	{
	}
}
