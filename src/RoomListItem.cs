/*
 * Fills one room row from Photon room info, reading the name, mode and map custom properties that
 * MultiplayerRoomList sets when it creates a room.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomListItem : MonoBehaviour
{
	public Text textGameName;
	public Text textGameMode;
	public Text textMapName;
	public Text textPlayerCount;

	RoomInfo roomInfo;

	public void SetRoomInfo( RoomInfo roomInfo )
	{
		this.roomInfo = roomInfo;
		Debug.Log(roomInfo.ToStringFull());

		textGameName.text = (string)roomInfo.CustomProperties[ "name" ];
		textGameMode.text = (string)roomInfo.CustomProperties[ "mode" ];
		textMapName.text = (string)roomInfo.CustomProperties[ "map" ];
		textPlayerCount.text = roomInfo.PlayerCount + " / " + roomInfo.MaxPlayers;
	}
}
