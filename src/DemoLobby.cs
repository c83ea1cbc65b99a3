/*
 * Connects to a Photon master server at an address saved in PlayerPrefs, joins a random room or
 * creates a two-player one, then polls until both players are present. The master client then
 * loads the arena scene, and automatic scene sync carries it to the other client. A failed
 * connection or a disconnect shows a message and lets P open a panel where a new address and port
 * are saved and the connection is retried.
 */
using UnityEngine;
using UnityEngine.UI;

public class DemoLobby : Photon.PunBehaviour {

	[Header ("IP Settings")]
	public string ipAddress;
	public string appId;
	public int port;
	public string gameVersion;
	
	[Header ("Lobby")]
	public Text textMessage;
	
	[Header ("IP Input Panel")]
	public GameObject panelIp;
	public InputField inputIp;
	public InputField inputPort;

	private bool  canOpenSettings;
	private bool waitingForPlayer;
	/// <summary>
	/// Seconds since the last room check; it is reset to zero at each check.
	/// </summary>
	private float findTimer;

	public float findPlayerFrequency = 2f;

	void Start () {
		LoadSettings ();
		inputIp.text = ipAddress;
		inputPort.text = port.ToString ();
		PhotonNetwork.automaticallySyncScene = true;
		Connect ();
	}

	void Update () {
		// Settings can only be opened after a failure, and Connect closes that window again.
		if (canOpenSettings) {
			if (Input.GetKeyUp (KeyCode.P)) {
				panelIp.SetActive (true);
				inputIp.text = ipAddress;
			}
		}
		if (waitingForPlayer) {
			findTimer += Time.deltaTime;
			if (findTimer >= findPlayerFrequency) {
				findTimer = 0;
				FindPlayer ();
			}
		}
	}
	
	public void SaveIp () {
		int newPort;
		// A port that is not a number leaves the panel open and nothing changed.
		if (!int.TryParse (inputPort.text, out newPort)) {
			return;
		}
		ipAddress = inputIp.text;
		port = newPort;
		panelIp.SetActive (false);
		SaveSettings ();
		Connect ();
	}

	void Connect () {
		canOpenSettings = false;
		textMessage.text = "Connecting to server...";
		PhotonNetwork.ConnectToMaster (ipAddress,port,appId,gameVersion);
	}

	void JoinRoom () {
		PhotonNetwork.JoinRandomRoom ();
	}

	void CreateRoom () {
		RoomOptions rO = new RoomOptions ();
		rO.MaxPlayers = 2;
		PhotonNetwork.CreateRoom (null,rO,null);
	}
	
	void FindPlayer () {
	
		// Cleared first so that each branch still short of players re-arms the poll; once two
		// players are present, polling stops.
		waitingForPlayer = false;
	
		if (PhotonNetwork.isMasterClient) {
			if (PhotonNetwork.room.PlayerCount == 2) {
				textMessage.text = "Starting game...";
				StartGame ();
			}
			else {
				waitingForPlayer = true;
			}
		}
		else {
			// The other client only shows the message and waits for the master's level load.
			if (PhotonNetwork.room.PlayerCount == 2) {
				textMessage.text = "Starting game...";
			}
			else {
				waitingForPlayer = true;
			}
		}
	}
	
	void StartGame () {
		if (PhotonNetwork.isMasterClient) {
			PhotonNetwork.LoadLevel ("Arena1");
		}
	}
	
	void SaveSettings () {
		PlayerPrefs.SetString ("demoIpAddress",ipAddress);
		PlayerPrefs.SetInt ("demoPort",port);
	}
	
	void LoadSettings () {
		// Saved values win, and the inspector values serve as defaults when nothing is saved.
		ipAddress = PlayerPrefs.GetString ("demoIpAddress",ipAddress);
		port = PlayerPrefs.GetInt ("demoPort",port);
	}

	void OnConnectedToMaster () {
		Debug.Log ("Connected to server.");
		JoinRoom ();
	}

	void OnFailedToConnectToPhoton () {
		textMessage.text = "Failed to connect to server!\nPress 'P' to configure settings.";
		canOpenSettings = true;
	}

	void OnPhotonRandomJoinFailed (object[] codeAndMsg) {
		CreateRoom ();
	}

	void OnDisconnectedFromPhoton () {
		textMessage.text = "Failed to connect to server!\nPress 'P' to configure settings.";
		canOpenSettings = true;
	}

	void OnJoinedRoom () {
		textMessage.text = "Waiting for other player...";
		waitingForPlayer = true;
	}
}
