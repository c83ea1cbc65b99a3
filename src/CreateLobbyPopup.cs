/*
 * Gathers lobby settings from a popup and passes them to the room list to create a room. Each Open
 * call shows the shared drop-down root and one list. Each Select call stores the picked value,
 * copies it into its label and closes every list. DoCreateRoom reads the typed name when an input
 * field is assigned and passes all four stored values on.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateLobbyPopup : MonoBehaviour 
{
	[Header( "Drop Down" )]
	public GameObject dropDownRoot;
	public GameObject dropDownGameMode;
	public GameObject dropDownMap;
	public GameObject dropDownPlayers;
	
	[Header("Labels")]
	public InputField textGameName;
	public Text textGameMode;
	public Text textMapName;
	public Text textMaxPlayers;

	[Header("Misc")] 
	public MultiplayerRoomList multiplayerRoomList;

	string gameName;
	string gameMode;
	string mapName;
	int maxPlayers;

	public void SelectGameMode( string key )
	{
		gameMode = key;
		textGameMode.text = gameMode;

		CloseDropDown();
	}
	public void SelectMap( string key )
	{
		mapName = key;
		textMapName.text = mapName;

		CloseDropDown();
	}
	public void SelectPlayerCount( int count )
	{
		maxPlayers = count;
		textMaxPlayers.text = maxPlayers.ToString();

		CloseDropDown();
	}

	public void OpenGameModeDropDown() 
	{
		dropDownRoot.SetActive( true );
		dropDownGameMode.SetActive( true );
	}
	public void OpenMapDropDown()
	{
		dropDownRoot.SetActive( true );
		dropDownMap.SetActive( true );
	}
	public void OpenPlayersDropDown()
	{
		dropDownRoot.SetActive( true );
		dropDownPlayers.SetActive( true );
	}
	public void CloseDropDown() 
	{
		dropDownGameMode.SetActive( false );
		dropDownMap.SetActive( false );
		dropDownPlayers.SetActive( false );
		dropDownRoot.SetActive( false );
	}

	public void DoCreateRoom()
	{
		if ( textGameName != null )
		{
			gameName = textGameName.text;
		}

		// Values never picked reach CreateRoom as null strings, or as 0 for the player count.
		multiplayerRoomList.CreateRoom( gameName, gameMode, mapName, maxPlayers );
	}
}
