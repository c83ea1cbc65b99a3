/*
 * Drives the online lobby, the demo lobby and the demo menu against a local PhotonServer whose
 * rooms, round-trip time, address and port each test sets before acting. Load boots a fresh game
 * and loads a scene directly, and Click finds a button by GameObject name and waits two frames for
 * its handler. Connection results, room lists and scene changes come a few frames later, so tests
 * wait on frames, seconds or a scene before asserting. PlayerPrefs written here are checked again
 * after a restart to show they were saved.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using static Host.InputMaps;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Game.Tests
{
	/// <summary>
	/// Shares the engine collection with the garage tests, so xUnit runs them one at a time over
	/// the same engine and saved data.
	/// </summary>
	[Collection("engine")]
	public class LobbyTests
	{
		/// <summary>Loads scene straight after a fresh boot (no profile needed); its scripts start on the next frame.</summary>
		static T Load<T>(string scene) where T : Object
		{
			TestGame.Boot();
			SceneManager.LoadScene(scene);
			// One frame lets the scene's scripts start before the component is looked up.
			TestGame.Frames(1);
			return TestGame.Find<T>();
		}

		static void Click(string name)
		{
			// GameObject.Find matches only active objects, so the named button must be showing and
			// its name unique.
			UIInput.Click(GameObject.Find(name));
			TestGame.Frames(2);
		}

		[Fact]
		public void Connect_FailsThenRetries_ListsRoomsWithPing_QuickMatchJoinsOpenRoom()
		{
			var lobby = Load<MultiplayerRoomList>("SceneMultiplayerLobby");
			// this machine, but a port where no server listens
			lobby.port = PhotonServer.Port + 1;
			// Three frames let the failed connection show its popup.
			TestGame.Frames(3);
			Assert.True(lobby.popupFailedToConnect.activeSelf);
			Assert.False(lobby.popupConnecting.activeSelf);
			lobby.port = PhotonServer.Port;
			// Room r1 holds 3 players of 4 and carries the custom properties the list reads.
			PhotonServer.AddRoom("r1", 4, new Hashtable { { "name", "ALPHA" }, { "mode", "ELIMINATION" }, { "map", "DOJO" } }, 3);
			PhotonServer.RoundTripTime = 42;
			// Retry connects on the right port.
			Click("Retry");
			Assert.False(lobby.popupConnecting.activeSelf);
			Click("Find");
			RoomListItem item = lobby.roomList.GetComponentInChildren<RoomListItem>();
			Assert.Equal(new[] { "ALPHA", "ELIMINATION", "DOJO", "3 / 4" },
				new[] { item.textGameName, item.textGameMode, item.textMapName, item.textPlayerCount }.Select(t => t.text));
			Assert.False(lobby.roomListEmptyItemPrefab.activeSelf);
			// a second room opens, full: the list shows each room once
			PhotonServer.AddRoom("r2", 2, new Hashtable { { "name", "BRAVO" } }, 2);
			TestGame.Frames(2);
			Assert.Equal(new[] { "ALPHA", "BRAVO" }, lobby.roomList.GetComponentsInChildren<RoomListItem>().Select(i => i.textGameName.text));
			// The set round-trip time shows in the network details as "42ms".
			Assert.Equal("42ms", TestGame.Find<UINetworkDetails>().displayPing.text);
			// Quick match skips the full room r2 and joins r1, making it 4 of 4.
			Click("QuickMatch");
			Assert.Equal("r1", PhotonNetwork.room.Name);
			Assert.Equal(4, PhotonNetwork.room.PlayerCount);
			Assert.False(lobby.popupConnecting.activeSelf);
		}

		[Fact]
		public void QuickMatchWithNoOpenRoom_ShowsFailure_CreateRoomPublishesItsChoices()
		{
			var lobby = Load<MultiplayerRoomList>("SceneMultiplayerLobby");
			TestGame.Frames(3);
			// With no rooms the empty placeholder shows.
			Assert.True(lobby.roomListEmptyItemPrefab.activeSelf);
			Click("QuickMatch");
			Assert.True(lobby.popupFailedQuickMatch.activeSelf);
			Click("Ok");
			Click("Create");
			var popup = TestGame.Find<CreateLobbyPopup>();
			UIInput.Type(popup.textGameName, "MY ROOM");
			foreach (string[] pick in new[] { new[] { "ChooseMode", "TEAM ELIMINATION" }, new[] { "ChooseMap", "DOJO" }, new[] { "ChoosePlayers", "4" } })
			{
				Click(pick[0]);
				Click(pick[1]);
				Assert.False(popup.dropDownRoot.activeSelf);
			}
			Assert.Equal("TEAM ELIMINATION DOJO 4", popup.textGameMode.text + " " + popup.textMapName.text + " " + popup.textMaxPlayers.text);
			Click("CreateRoom");
			Assert.False(lobby.popupCreateLobby.activeSelf);
			Assert.False(lobby.popupConnecting.activeSelf);
			Room room = PhotonNetwork.room;
			// The creator becomes master, and the room carries the popup's choices.
			Assert.True(PhotonNetwork.isMasterClient);
			Assert.Equal(4, room.MaxPlayers);
			Assert.Equal("MY ROOM", room.CustomProperties["name"]);
			Assert.Equal("DOJO", room.CustomProperties["map"]);

			// In a fresh game, one pad alone: the popup opens on MODE, which the pad can leave, and the pad creates the room.
			Load<MultiplayerRoomList>("SceneMultiplayerLobby");
			TestGame.Frames(3);
			var pad = RewiredInput.AddJoystick("Pad1", 1);
			// A on the pad opens the create popup with MODE selected.
			TestGame.Tap(pad, A);
			Assert.Equal("ChooseMode", EventSystem.current.currentSelectedGameObject.name);
			// each list's second entry: TEAM ELIMINATION, DOJO, 4; then CREATE
			for (int i = 0; i < 3; i++)
				foreach (int button in new[] { A, DDown, A, DDown }) TestGame.Tap(pad, button);
			TestGame.Tap(pad, A);
			Assert.Equal(4, PhotonNetwork.room.MaxPlayers);
			Assert.Equal("TEAM ELIMINATION", PhotonNetwork.room.CustomProperties["mode"]);
		}

		[Fact]
		public void DemoLobby_SavedAddressFails_PanelSavesNewOne_SecondPlayerStartsTheArena()
		{
			TestGame.Boot();
			// A saved address and port where no server answers, so connecting fails.
			PlayerPrefs.SetString("demoIpAddress", "192.0.2.1");
			PlayerPrefs.SetInt("demoPort", 5056);
			SceneManager.LoadScene("SceneDemoLobby");
			TestGame.Frames(3);
			var demo = TestGame.Find<DemoLobby>();
			Assert.Equal("192.0.2.1:5056", demo.inputIp.text + ":" + demo.inputPort.text);
			Assert.StartsWith("Failed to connect", demo.textMessage.text);
			// P opens the address panel.
			TestGame.Tap(KeyCode.P);
			Assert.True(demo.panelIp.activeSelf);
			UIInput.Type(demo.inputIp, PhotonServer.Address);
			// a port that is not a number: SAVE by keys leaves the panel open, nothing saved, and keys still reach the fields
			UIInput.Type(demo.inputPort, "50x5");
			// Down to SAVE and Enter: a port that is not a number keeps the panel open and saves
			// nothing.
			TestGame.Tap(KeyCode.DownArrow);
			TestGame.Tap(KeyCode.Return);
			Assert.True(demo.panelIp.activeSelf);
			Assert.Equal("192.0.2.1", PlayerPrefs.GetString("demoIpAddress"));
			// Up returns focus to the port field.
			TestGame.Tap(KeyCode.UpArrow);
			Assert.Same(demo.inputPort.gameObject, EventSystem.current.currentSelectedGameObject);
			UIInput.Type(demo.inputPort, PhotonServer.Port.ToString());
			Click("Save");
			Assert.False(demo.panelIp.activeSelf);
			Assert.Equal(PhotonServer.Address, PlayerPrefs.GetString("demoIpAddress"));
			Assert.Equal(PhotonServer.Port, PlayerPrefs.GetInt("demoPort"));
			TestGame.Frames(3);
			Assert.Equal("Waiting for other player...", demo.textMessage.text);
			// The demo lobby makes a two-player room and waits in it.
			Assert.Equal(2, PhotonNetwork.room.MaxPlayers);
			// A second player joining starts the arena.
			PhotonServer.JoinOtherPlayer();
			TestGame.WaitForScene("Arena1", 5f);
			// After restart the saved address and port must still hold.
			TestGame.Boot(restart: true);
			Assert.Equal(PhotonServer.Address + ":" + PhotonServer.Port, PlayerPrefs.GetString("demoIpAddress") + ":" + PlayerPrefs.GetInt("demoPort"));
		}

		[Fact]
		public void DemoLobby_JoinsAnOpenRoom_WaitsForTheMasterToStart()
		{
			TestGame.Boot();
			// With an open room on the server, the demo lobby joins it instead of creating one.
			PhotonServer.AddRoom("other", 2);
			SceneManager.LoadScene("SceneDemoLobby");
			TestGame.Frames(3);
			Assert.False(PhotonNetwork.isMasterClient);
			Assert.Equal("other", PhotonNetwork.room.Name);
			// After 2.5 seconds the joiner shows it is starting but stays in the lobby, since the
			// master starts the game.
			TestGame.Seconds(2.5f);
			Assert.Equal("Starting game...", TestGame.Find<DemoLobby>().textMessage.text);
			Assert.Equal("SceneDemoLobby", SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void DemoMenu_TabsPage_WipeSceneAndResetClearSavedData_ShowSceneLoadsTheLobby()
		{
			TestGame.StartAt("SceneDemoTitle");
			DemoMenu menu = TestGame.Find<DemoMenu>();
			Click("DataTab");
			Assert.False(menu.menuObjects[0].activeSelf);
			Assert.True(menu.menuObjects[1].activeSelf);
			// The tab button of the open page is not interactable.
			Assert.Equal(new[] { true, false }, menu.menuButtons.Select(b => b.interactable));
			PlayerPrefs.SetInt("Settings.indexVsync", 1);
			// Saving first puts the setting on disk, so the wipe has something to clear.
			PlayerPrefs.Save();
			// Wipe goes through its own scene, which clears saved data.
			Click("Wipe");
			TestGame.WaitForScene("SceneDeletePlayerPrefs");
			Assert.False(PlayerPrefs.HasKey("Settings.indexVsync"));
			Click("Back");
			TestGame.WaitForScene("SceneDemoTitle");
			PlayerPrefs.SetString("demoIpAddress", "10.0.0.9");
			Click("DataTab");
			// Reset clears saved data and reloads the menu, so a new DemoMenu opens on the first
			// page.
			Click("Reset");
			Assert.False(PlayerPrefs.HasKey("demoIpAddress"));
			Assert.True(TestGame.Until(() => TestGame.Find<DemoMenu>() != menu && TestGame.Find<DemoMenu>() != null));
			Assert.True(TestGame.Find<DemoMenu>().menuObjects[0].activeSelf);
			Click("OnlineLobby");
			TestGame.WaitForScene("SceneMultiplayerLobby");
			// After restart the wiped setting must still be gone.
			TestGame.Boot(restart: true);
			Assert.False(PlayerPrefs.HasKey("Settings.indexVsync"));
		}
	}
}
