/*
 * Holds a player slot prefab and two team parents; its Start is empty.
 */
using UnityEngine;

public class MultiplayerLobby : MonoBehaviour
{
	public GameObject playerSlotPrefab;
	public Transform teamOneRoot;
	public Transform teamTwoRoot;

	void Start ()
	{
		
	}
}
