/*
 * Drives the Photon lobby screen. It connects to a master server on Start, shows a popup for each
 * stage and rebuilds the room list when Photon reports an update. Connect, CreateRoom and
 * QuickMatch show the connecting popup. The Photon callbacks hide it again, and the failure
 * callbacks also show the matching failure popup. CreateRoom stores name, mode and map as custom
 * properties that are also listed in the lobby, so RoomListItem can read them from each listed
 * room.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;

public class MultiplayerRoomList : Photon.PunBehaviour 
{
	[Header( "Server Settings" )]
	public string ipAddress;
	public string appId;
	public int port;
	public string gameVersion;

	[Header( "Room List" )]
	public Transform roomList;
	public GameObject roomListItemPrefab;
	public GameObject roomListEmptyItemPrefab;

	[Header( "Popups" )]
	public GameObject popupCreateLobby;
	public GameObject popupFindLobby;
	public GameObject popupConnecting;
	public GameObject popupFailedToConnect;
	public GameObject popupFailedQuickMatch;

	/// <summary>
	/// Rows made by the last PopulateList call, which destroys and rebuilds them on every update.
	/// </summary>
	List<GameObject> roomListItems;

	void Start () 
	{
		roomListItems = new List<GameObject> ();
		
		// With autoJoinLobby the client enters the default lobby after connecting, which leads to
		// OnJoinedLobby and to room list updates.
		PhotonNetwork.autoJoinLobby = true;
		PhotonNetwork.automaticallySyncScene = true;
		
		Connect();
	}

	void Connect()
	{
		popupConnecting.SetActive( true );
		PhotonNetwork.ConnectToMaster( ipAddress, port, appId, gameVersion );
	}

	void PopulateList()
	{
		RoomInfo[] roomInfos = PhotonNetwork.GetRoomList();
		// Clears the old rows before building new ones, so repeated updates don't pile up
		// duplicate rows.
		while ( roomListItems.Count > 0 ) 
		{
			Destroy( roomListItems[ 0 ] );
			roomListItems.RemoveAt( 0 );
		}

		// An empty list shows the empty placeholder.
		if ( roomInfos.Length == 0 )
		{
			roomListEmptyItemPrefab.SetActive( true );
		}
		else
		{
			foreach ( RoomInfo roomInfo in roomInfos ) 
			{
				GameObject roomObject = Instantiate( roomListItemPrefab );
				roomObject.SetActive( true );
				roomObject.transform.SetParent( roomList );

				var itemScript = roomObject.GetComponent<RoomListItem>();
				itemScript.SetRoomInfo( roomInfo );

				roomListItems.Add( roomObject );
			}

			roomListEmptyItemPrefab.SetActive( false );
		}
	}

	public void CreateRoom( string name, string mode, string map, int maxPlayers)
	{
		popupCreateLobby.SetActive( false );
		popupConnecting.SetActive( true );
		
		ExitGames.Client.Photon.Hashtable properties;
		properties = new ExitGames.Client.Photon.Hashtable()
		{
			{ "name", name },
			{ "mode", mode },
			{ "map", map }
		};

		// Only keys listed here are sent with lobby room listings; without them each list item
		// would find no name, mode or map.
		var propertiesForLobby = new string[] 
		{
			"name",
			"mode",
			"map"
		};

		RoomOptions roomOptions = new RoomOptions();
		roomOptions.IsVisible = true;
		roomOptions.IsOpen = true;
		// The byte cast keeps only the low eight bits: 4 stays 4, but 300 becomes 44.
		roomOptions.MaxPlayers = (byte)maxPlayers;
		roomOptions.CustomRoomPropertiesForLobby = propertiesForLobby;
		roomOptions.CustomRoomProperties = properties;

		// A null room name lets the server assign a unique one.
		PhotonNetwork.CreateRoom( null, roomOptions, TypedLobby.Default );
	}

	public void OpenPopupCreateLobby()
	{
		popupCreateLobby.SetActive( true );
		popupFindLobby.SetActive( false );
	}
	public void ClosePopupCreateLobby()
	{
		popupCreateLobby.SetActive( false );
	}
	public void OpenPopupFindLobby()
	{
		popupFindLobby.SetActive( true );
		popupCreateLobby.SetActive( false );
	}
	public void ClosePopupFindLobby()
	{
		popupFindLobby.SetActive( false );
	}
	public void RetryConnect()
	{
		popupFailedToConnect.SetActive( false );
		Connect();
	}
	public void QuickMatch()
	{
		popupConnecting.SetActive( true );
		PhotonNetwork.JoinRandomRoom();
	}

	void OnJoinedLobby()
	{
		popupConnecting.SetActive( false );
	}
	void OnFailedToConnectToPhoton()
	{
		popupConnecting.SetActive( false );
		popupFailedToConnect.SetActive( true );
	}
	void OnReceivedRoomListUpdate()
	{
		PopulateList();
	}
	void OnPhotonRandomJoinFailed( object[] codeAndMsg )
	{
		popupConnecting.SetActive( false );
		popupFailedQuickMatch.SetActive( true );
	}
	void OnDisconnectedFromPhoton()
	{
		Debug.Log( "Disconnected from server." );
	}
	void OnJoinedRoom()
	{
		popupConnecting.SetActive( false );
	}
}
