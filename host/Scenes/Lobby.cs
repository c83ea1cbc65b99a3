// The online scenes on the in-process game server: the room lobby, the demo title and two-player demo lobby, the
// demo arena and the saved-data wipe. Server addresses point at this machine.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class LobbyScenes
	{
		static Transform Start()
		{
			UI.Preloader();
			UI.EventSystem();
			return UI.Canvas("Canvas").transform;
		}

		static GameObject Popup(Transform parent, string name, string message)
		{
			GameObject p = UI.Rect(name, parent, false);
			UI.Text(p.transform, "Message", message);
			return p;
		}

		static InputField Field(Transform parent, string name)
		{
			return UI.New<InputField>(name, parent);
		}

		[Scene("SceneMultiplayerLobby")]
		static void MultiplayerLobby()
		{
			Transform canvas = Start();
			MultiplayerRoomList l = UI.Add<MultiplayerRoomList>(UI.Obj("RoomList", null, false));
			l.ipAddress = StandIn.PhotonServer.Address;
			l.port = StandIn.PhotonServer.Port;
			l.appId = "";
			l.gameVersion = "1.0";
			UI.Button(canvas, "Create", l.OpenPopupCreateLobby, "CREATE ROOM");
			UI.Button(canvas, "Find", l.OpenPopupFindLobby, "FIND ROOM");
			UI.Button(canvas, "QuickMatch", l.QuickMatch, "QUICK MATCH");
			UI.New<UINetworkDetails>("NetworkDetails", canvas, d => d.displayPing = UI.Text(canvas, "Ping"));

			l.popupFindLobby = Popup(canvas, "FindLobby", "ROOMS");
			l.roomList = UI.Rect("Rooms", l.popupFindLobby.transform).transform;
			l.roomListEmptyItemPrefab = UI.Text(l.roomList, "Empty", "NO ROOMS FOUND").gameObject;
			UI.Button(l.popupFindLobby.transform, "Back", l.ClosePopupFindLobby, "BACK");
			GameObject item = StandIn.EngineLoop.NewPrefab("RoomListItem");
			item.AddComponent<RectTransform>();
			RoomListItem r = item.AddComponent<RoomListItem>();
			r.textGameName = UI.Text(item.transform, "Name");
			r.textGameMode = UI.Text(item.transform, "Mode");
			r.textMapName = UI.Text(item.transform, "Map");
			r.textPlayerCount = UI.Text(item.transform, "Players");
			l.roomListItemPrefab = item;

			l.popupConnecting = Popup(canvas, "Connecting", "CONNECTING...");
			l.popupFailedToConnect = Popup(canvas, "FailedToConnect", "COULD NOT CONNECT TO THE SERVER");
			UI.Button(l.popupFailedToConnect.transform, "Retry", l.RetryConnect, "RETRY");
			l.popupFailedQuickMatch = Popup(canvas, "FailedQuickMatch", "NO OPEN ROOM FOUND");
			GameObject failed = l.popupFailedQuickMatch;
			UI.Button(failed.transform, "Ok", () => failed.SetActive(false), "OK");

			l.popupCreateLobby = Popup(canvas, "CreateLobby", "CREATE A ROOM");
			Transform cp = l.popupCreateLobby.transform;
			UI.Add<CreateLobbyPopup>(l.popupCreateLobby, c =>
			{
				c.multiplayerRoomList = l;
				c.textGameName = Field(cp, "Name");
				c.textGameMode = UI.Text(cp, "Mode");
				c.textMapName = UI.Text(cp, "Map");
				c.textMaxPlayers = UI.Text(cp, "Players");
				c.dropDownRoot = UI.Rect("DropDown", cp, false);
				GameObject List(string name, UnityEngine.Events.UnityAction open)
				{
					UI.Button(cp, "Choose" + name, open, name.ToUpper());
					return UI.Rect(name + "List", c.dropDownRoot.transform, false);
				}
				c.dropDownGameMode = List("Mode", c.OpenGameModeDropDown);
				c.dropDownMap = List("Map", c.OpenMapDropDown);
				c.dropDownPlayers = List("Players", c.OpenPlayersDropDown);
				foreach (string mode in new[] { "ELIMINATION", "TEAM ELIMINATION" })
					UI.Button(c.dropDownGameMode.transform, mode, () => c.SelectGameMode(mode), mode);
				foreach (string map in new[] { "ARENA", "DOJO" })
					UI.Button(c.dropDownMap.transform, map, () => c.SelectMap(map), map);
				foreach (int n in new[] { 2, 4 })
					UI.Button(c.dropDownPlayers.transform, n.ToString(), () => c.SelectPlayerCount(n), n.ToString());
				UI.Button(cp, "CreateRoom", c.DoCreateRoom, "CREATE");
				UI.Button(cp, "Cancel", l.ClosePopupCreateLobby, "CANCEL");
			});
			l.gameObject.SetActive(true);
		}

		[Scene("SceneDemoTitle")]
		static void DemoTitle()
		{
			Transform canvas = Start();
			PlayerInputUI input = UI.New<PlayerInputUI>("Input");
			DemoMenu m = UI.New<DemoMenu>("DemoMenu");
			Transform tabs = UI.Rect("Tabs", canvas).transform, pages = UI.Rect("Pages", canvas).transform;
			GameObject play = UI.Rect("Play", pages), data = UI.Rect("Data", pages, false);
			UI.Button(play.transform, "OnlineLobby", () => m.ShowScene("SceneMultiplayerLobby"), "ONLINE LOBBY");
			UI.Button(play.transform, "DemoMatch", () => m.ShowScene("SceneDemoLobby"), "TWO-PLAYER DEMO");
			UI.Button(data.transform, "Reset", m.ResetPrefs, "RESET SAVED DATA");
			UI.Button(data.transform, "Wipe", () => m.ShowScene("SceneDeletePlayerPrefs"), "WIPE AND RESTART");
			m.menuObjects = new[] { play, data };
			m.menuButtons = new[] { UI.Button(tabs, "PlayTab", () => m.Open(play), "PLAY"), UI.Button(tabs, "DataTab", () => m.Open(data), "DATA") };
			m.menuButtons[0].interactable = false;
			OptionsManager options = OptionsPrefabs.OptionsScreen(canvas, input, tabs.gameObject, pages.gameObject);
			UI.Button(tabs, "OptionsTab", options.OpenOptions, "OPTIONS");
			input.Initialize();
		}

		[Scene("SceneDemoLobby")]
		static void DemoLobby()
		{
			Transform canvas = Start();
			UI.New<DemoLobby>("DemoLobby", null, d =>
			{
				d.ipAddress = StandIn.PhotonServer.Address;
				d.port = StandIn.PhotonServer.Port;
				d.appId = "";
				d.gameVersion = "1.0";
				d.textMessage = UI.Text(canvas, "Message");
				d.panelIp = Popup(canvas, "ServerSettings", "SERVER ADDRESS AND PORT");
				d.inputIp = Field(d.panelIp.transform, "Address");
				d.inputPort = Field(d.panelIp.transform, "Port");
				UI.Button(d.panelIp.transform, "Save", d.SaveIp, "SAVE");
			});
		}

		/// <summary>The demo's networked arena: no controller of its own.</summary>
		[Scene("Arena1")]
		static void Arena()
		{
			UI.Text(Start(), "Title", "ARENA 1");
		}

		/// <summary>Wipes every saved value on start, then offers the way back to the demo title.</summary>
		[Scene("SceneDeletePlayerPrefs")]
		static void DeletePrefs()
		{
			Transform canvas = Start();
			UI.New<DeletePlayerPrefs>("DeletePlayerPrefs");
			DemoMenu m = UI.New<DemoMenu>("DemoMenu", null, d => { d.menuObjects = new GameObject[0]; d.menuButtons = new Button[0]; });
			UI.Button(canvas, "Back", () => m.ShowScene("SceneDemoTitle"), "BACK");
		}
	}
}
