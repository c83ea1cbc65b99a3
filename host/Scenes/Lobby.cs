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
			Button create = UI.Button(canvas, "Create", l.OpenPopupCreateLobby, "CREATE ROOM");
			Button find = UI.Button(canvas, "Find", l.OpenPopupFindLobby, "FIND ROOM");
			Button quick = UI.Button(canvas, "QuickMatch", l.QuickMatch, "QUICK MATCH");
			UI.Column(0f, 0f, create, find, quick);
			UI.Focus(create.gameObject, create);
			// A popup's one button: selected when the popup opens, navigation stays on it, and its click selects opener again.
			void PopupButton(Button b, Button opener)
			{
				UI.Chain(false, b);
				UI.Focus(b.gameObject, b);
				UI.SelectsOnClick(b, opener);
			}
			UI.New<UINetworkDetails>("NetworkDetails", canvas, d => d.displayPing = UI.Text(canvas, "Ping"));

			l.popupFindLobby = Popup(canvas, "FindLobby", "ROOMS");
			l.roomList = UI.Rect("Rooms", l.popupFindLobby.transform).transform;
			l.roomListEmptyItemPrefab = UI.Text(l.roomList, "Empty", "NO ROOMS FOUND").gameObject;
			PopupButton(UI.Button(l.popupFindLobby.transform, "Back", l.ClosePopupFindLobby, "BACK"), find);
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
			PopupButton(UI.Button(l.popupFailedToConnect.transform, "Retry", l.RetryConnect, "RETRY"), create);
			l.popupFailedQuickMatch = Popup(canvas, "FailedQuickMatch", "NO OPEN ROOM FOUND");
			GameObject failed = l.popupFailedQuickMatch;
			PopupButton(UI.Button(failed.transform, "Ok", () => failed.SetActive(false), "OK"), quick);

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
				var choose = new Button[3];
				GameObject List(int i, string name, UnityEngine.Events.UnityAction open)
				{
					choose[i] = UI.Button(cp, "Choose" + name, open, name.ToUpper());
					return UI.Rect(name + "List", c.dropDownRoot.transform, false);
				}
				c.dropDownGameMode = List(0, "Mode", c.OpenGameModeDropDown);
				c.dropDownMap = List(1, "Map", c.OpenMapDropDown);
				c.dropDownPlayers = List(2, "Players", c.OpenPlayersDropDown);
				foreach (string mode in new[] { "ELIMINATION", "TEAM ELIMINATION" })
					UI.Button(c.dropDownGameMode.transform, mode, () => c.SelectGameMode(mode), mode);
				foreach (string map in new[] { "ARENA", "DOJO" })
					UI.Button(c.dropDownMap.transform, map, () => c.SelectMap(map), map);
				foreach (int n in new[] { 2, 4 })
					UI.Button(c.dropDownPlayers.transform, n.ToString(), () => c.SelectPlayerCount(n), n.ToString());
				// A list opens on its first entry; a pick selects the list's button again.
				GameObject[] lists = { c.dropDownGameMode, c.dropDownMap, c.dropDownPlayers };
				for (int i = 0; i < lists.Length; i++)
				{
					Button[] entries = lists[i].GetComponentsInChildren<Button>(true);
					UI.Chain(false, entries);
					UI.Focus(entries[0].gameObject, entries[0]);
					foreach (Button e in entries) UI.SelectsOnClick(e, choose[i]);
				}
				Button createRoom = UI.Button(cp, "CreateRoom", c.DoCreateRoom, "CREATE");
				Button cancel = UI.Button(cp, "Cancel", l.ClosePopupCreateLobby, "CANCEL");
				UI.Chain(false, c.textGameName, choose[0], choose[1], choose[2], createRoom, cancel);
				// Opens on the first item a pad can leave: the name field, once selected, holds every pad button.
				UI.Focus(choose[0].gameObject, choose[0]);
				UI.SelectsOnClick(createRoom, create);
				UI.SelectsOnClick(cancel, create);
			});
			l.gameObject.SetActive(true);
		}

		[Scene("SceneDemoTitle")]
		static void DemoTitle()
		{
			Transform canvas = Start();
			// The demo starts here, not at the splash: its scene holds the Data and Profile its options read.
			Object.Instantiate(Content.DataPrefab());
			UI.New<Profile>("Profile");
			PlayerInputUI input = UI.New<PlayerInputUI>("Input");
			DemoMenu m = UI.New<DemoMenu>("DemoMenu");
			Transform tabs = UI.Rect("Tabs", canvas).transform, pages = UI.Rect("Pages", canvas).transform;
			GameObject play = UI.Rect("Play", pages), data = UI.Rect("Data", pages, false);
			Button online = UI.Button(play.transform, "OnlineLobby", () => m.ShowScene("SceneMultiplayerLobby"), "ONLINE LOBBY");
			UI.Column(0f, 0f, online, UI.Button(play.transform, "DemoMatch", () => m.ShowScene("SceneDemoLobby"), "TWO-PLAYER DEMO"));
			Button reset = UI.Button(data.transform, "Reset", m.ResetPrefs, "RESET SAVED DATA");
			UI.Column(0f, 0f, reset, UI.Button(data.transform, "Wipe", () => m.ShowScene("SceneDeletePlayerPrefs"), "WIPE AND RESTART"));
			// A page (shown again when the options close) opens on its first button; the tabs are above.
			UI.Focus(online.gameObject, online);
			UI.Focus(reset.gameObject, reset);
			m.menuObjects = new[] { play, data };
			m.menuButtons = new[] { UI.Button(tabs, "PlayTab", () => m.Open(play), "PLAY"), UI.Button(tabs, "DataTab", () => m.Open(data), "DATA") };
			m.menuButtons[0].interactable = false;
			OptionsManager options = OptionsPrefabs.OptionsScreen(canvas, input, tabs.gameObject, pages.gameObject);
			UI.Across(-200f, 200f, 200f, m.menuButtons[0], m.menuButtons[1], UI.Button(tabs, "OptionsTab", options.OpenOptions, "OPTIONS"));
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
				Button save = UI.Button(d.panelIp.transform, "Save", d.SaveIp, "SAVE");
				UI.Chain(false, d.inputIp, d.inputPort, save);
				UI.Focus(d.inputIp.gameObject, d.inputIp);
				// A SAVE that closes the panel leaves nothing selected; one that leaves it open (a port that is not a number) keeps SAVE.
				save.onClick.AddListener(() => { if (!d.panelIp.activeSelf) UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null); });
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
			Button back = UI.Button(canvas, "Back", () => m.ShowScene("SceneDemoTitle"), "BACK");
			UI.Focus(back.gameObject, back);
		}
	}
}
