/*
 * Walks each menu of the title, arcade, custom game, pause, garage, demo title and lobby scenes
 * with TestGame.AssertNavigable. Between checks it opens and closes popups, sub-lists and panels
 * by clicks and key taps. After each close it checks which object EventSystem.current has
 * selected, through the Selected property. Named finds buttons among all Selectables by name, so
 * toggles and fields count too. Scenes are entered through TestGame.StartAt, MatchTests.StartMatch
 * or a direct SceneManager load.
 */
using System.Linq;
using Rewired;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>Each menu opens with an item selected, and menu navigation from it reaches every item and stays in the menu;
	/// closing a popup selects a shown item again.</summary>
	[Collection("engine")]
	public class MenuNavigationTests
	{
		static GameObject Selected { get { return EventSystem.current.currentSelectedGameObject; } }

		static GameObject Named(string name)
		{
			// First throws when nothing has this name, so a renamed item fails the test at the
			// click instead of later.
			return Object.FindObjectsOfType<Selectable>().First(b => b.name == name).gameObject;
		}

		static void Click(GameObject go)
		{
			UIInput.Click(go);
			// Two frames let the click's handlers and the selection change settle before the next
			// check.
			TestGame.Frames(2);
		}

		static void Click(string name) { Click(Named(name)); }

		[Fact]
		public void Title_QuitPopup_OptionsAndEachPanel()
		{
			TestGame.StartAt("SceneTitle");
			SceneTitle title = TestGame.Find<SceneTitle>();
			OptionsPopup options = title.popupOptions.GetComponent<OptionsPopup>();
			// The title's main menu is the parent of the ARCADE button, so every sibling item is
			// checked with it.
			GameObject menu = Named("ARCADE").transform.parent.gameObject;
			TestGame.AssertNavigable(menu);
			TestGame.Tap(KeyCode.Escape);
			TestGame.AssertNavigable(title.popupQuit);
			// Escape opens the quit popup and a second Escape closes it, after which the selection
			// returns to the first menu item.
			TestGame.Tap(KeyCode.Escape);
			Assert.Equal("ARCADE", Selected.name);
			Click("OPTIONS");
			TestGame.AssertNavigable(options.buttonBack.transform.parent.gameObject);
			GameObject[] buttons = { options.buttonGameplay, options.buttonGraphics, options.buttonSounds, options.buttonControls };
			GameObject[] panels = { options.panelGameplay, options.panelGraphics, options.panelSounds, options.panelControls };
			for (int i = 0; i < panels.Length; i++)
			{
				Click(buttons[i]);
				GraphicsSettings graphics = panels[i].GetComponent<GraphicsSettings>();
				// The graphics panel's Apply button is checked together with its panel, so
				// navigation must reach it from the panel's rows; other panels are checked alone.
				TestGame.AssertNavigable(graphics != null ? new[] { panels[i], graphics.buttonApply } : new[] { panels[i] });
				TestGame.Tap(KeyCode.Escape);
				// Escape closes the panel and hands the selection back to the button that opened
				// it.
				Assert.Same(buttons[i], Selected);
			}
			Click(options.buttonBack.gameObject);
			Assert.Equal("OPTIONS", Selected.name);
		}

		[Fact]
		public void Arcade_MechAndDifficultyMenus_ResultRoom()
		{
			TestGame.StartAt("SceneArcade");
			// Skipping the intro keeps the match from waiting in its overview, so WaitForFight
			// below can reach the fight.
			PlayerPrefs.SetInt("Settings.indexSkipIntros", 1);
			SceneArcade arcade = TestGame.Find<SceneArcade>();
			TestGame.AssertNavigable(arcade.mechMenu, arcade.backButton.gameObject);
			Click(arcade.mechButton[0].gameObject);
			TestGame.AssertNavigable(arcade.difficultyMenu, arcade.backButton.gameObject);
			Click(arcade.difficultyButton[0].gameObject);
			TestGame.WaitForScene("ScenePreGame");
			TestGame.Tap(KeyCode.Return);
			TestGame.WaitForScene(GameSession.Instance.mapScene);
			TestGame.WaitForFight();
			// 1e6 damage is far above any mech's health, so the computer is eliminated at once and
			// the match ends with the player as winner.
			GameMain.Players.GetPlayerGameObject(2).GetComponent<PlayerHealth>().ApplyDamage(1e6f);
			TestGame.WaitForScene("ScenePostGameArcade");
			ScenePostGameArcade room = TestGame.Find<ScenePostGameArcade>();
			TestGame.AssertNavigable(room.buttonNextMatch.gameObject, room.buttonLobby.gameObject);
		}

		[Fact]
		public void CustomGame_RulesAndTheirLists_ContinuePanel()
		{
			TestGame.StartAt("SceneCustomGame");
			SceneCustomGameConfig config = TestGame.Find<SceneCustomGameConfig>();
			SceneCustomGamePlayerConfig players = config.root.panelPlayerConfig;
			TestGame.AssertNavigable(config.gameObject);
			foreach (Button list in new[] { config.buttonMode, config.buttonMap, config.buttonTime, config.buttonMusic })
			{
				Click(list.gameObject);
				TestGame.AssertNavigable(config.optionsPanel, config.buttonBackSub.gameObject);
				TestGame.Tap(KeyCode.Escape);
				Assert.Same(list.gameObject, Selected);
			}
			Click(config.buttonContinue.gameObject);
			// Continue leaves nothing selected until a key arrives; Tab then brings the continue
			// panel's items under navigation.
			Assert.True(Selected == null);
			TestGame.Tap(KeyCode.Tab);
			TestGame.AssertNavigable(players.continuePanel);
			Click("Cancel");
			// Cancel on the continue panel returns the selection to the first rule's button.
			Assert.Same(config.buttonMode.gameObject, Selected);
		}

		[Fact]
		public void Match_PauseMenu_QuitConfirm_Options_PostGame()
		{
			MatchTests.StartMatch();
			TestGame.Tap(KeyCode.Escape);
			UIPausePopup pause = TestGame.Find<UIPausePopup>();
			TestGame.AssertNavigable(pause.panelMenu);
			Click("Quit");
			TestGame.AssertNavigable(pause.panelQuitConfirm);
			Click("No");
			// Closing the quit confirmation with No selects Resume, not the Quit button that
			// opened it.
			Assert.Equal("Resume", Selected.name);
			Click("Options");
			OptionsPopup options = TestGame.Find<OptionsPopup>();
			TestGame.AssertNavigable(options.buttonBack.transform.parent.gameObject);
			Click(options.buttonBack.gameObject);
			Assert.Equal("Resume", Selected.name);
			TestGame.Tap(KeyCode.Return);
			// Return on Resume resumes the match and leaves nothing selected, so match input does
			// not press a menu item.
			Assert.True(Selected == null);
			GameMain.Players.GetPlayerGameObject(2).GetComponent<PlayerHealth>().ApplyDamage(1e6f);
			TestGame.WaitForScene("ScenePostGame");
			TestGame.AssertNavigable(TestGame.Find<ScenePostGame>().menuCustomGame);
		}

		[Fact]
		public void Garage_SlotsCustomizeItemsPaintRenameAndKeyboard()
		{
			TestGame.StartAt("SceneGarage");
			SceneGarage g = TestGame.Find<SceneGarage>();
			TestGame.AssertNavigable(g.menuMechSelect);
			Click(g.mechButtonText[0].transform.parent.gameObject);
			TestGame.AssertNavigable(g.menuMechCustomize);
			foreach (string menu in new[] { "BodyParts", "Armaments" })
			{
				Click(menu);
				TestGame.AssertNavigable(g.garageMechEquipMenu.gameObject);
				TestGame.Tap(KeyCode.Escape);
				// Escape from either equip menu selects Armaments, including after BodyParts.
				Assert.Equal("Armaments", Selected.name);
			}
			Click("Paint");
			TestGame.AssertNavigable(g.garageMechColorMenu.gameObject);
			TestGame.Tap(KeyCode.Tab);
			// Tab switches the colour menu's view; its items must stay navigable after the switch.
			TestGame.AssertNavigable(g.garageMechColorMenu.gameObject);
			TestGame.Tap(KeyCode.Escape);
			Assert.Equal("Paint", Selected.name);
			Click("Rename");
			// by keyboard the name field is all there is to it, edited at once (Return and Escape are OK and CANCEL)
			Assert.True(Selected.GetComponent<InputField>().isFocused);
			TestGame.Tap(KeyCode.Escape);
			Assert.Equal("Rename", Selected.name);
			// by pad, the on-screen keyboard
			TestGame.Tap(RewiredInput.AddJoystick(), Host.InputMaps.A);
			TestGame.AssertNavigable(g.garageMechRenameMenu.gameObject);
		}

		[Fact]
		public void DemoTitle_PagesTabsAndOptions_Lobby_ItsPopupsAndLists()
		{
			TestGame.StartAt("SceneDemoTitle");
			GameObject tabs = GameObject.Find("Tabs"), pages = GameObject.Find("Pages");
			// The tabs and pages are checked as one set, so navigation must cross between the tab
			// row and the shown page.
			TestGame.AssertNavigable(tabs, pages);
			Click("DataTab");
			TestGame.AssertNavigable(tabs, pages);
			Click("OptionsTab");
			OptionsManager options = TestGame.Find<OptionsManager>();
			// Four E presses page through the options; each shown page must be navigable on its
			// own.
			for (int i = 0; i < 4; i++)
			{
				TestGame.AssertNavigable(options.gameObject);
				TestGame.Tap(KeyCode.E);
			}
			TestGame.Tap(KeyCode.Escape);
			// Escape closes the options and selects the Reset item.
			Assert.Equal("Reset", Selected.name);

			SceneManager.LoadScene("SceneMultiplayerLobby");
			TestGame.Frames(3);
			var lobby = TestGame.Find<MultiplayerRoomList>();
			GameObject[] main = { Named("Create"), Named("Find"), Named("QuickMatch") };
			TestGame.AssertNavigable(main);
			Click("Create");
			TestGame.AssertNavigable(lobby.popupCreateLobby);
			Click("ChooseMap");
			TestGame.AssertNavigable(TestGame.Find<CreateLobbyPopup>().dropDownMap);
			Click("DOJO");
			Assert.Equal("ChooseMap", Selected.name);
			Click("Cancel");
			Assert.Equal("Create", Selected.name);
			Click("Find");
			TestGame.AssertNavigable(lobby.popupFindLobby);
			Click("Back");
			Assert.Equal("Find", Selected.name);
			Click("QuickMatch");
			TestGame.AssertNavigable(lobby.popupFailedQuickMatch);
			// Each lobby popup closes back to the button that opened it: Cancel to Create, Back to
			// Find, Ok to QuickMatch.
			Click("Ok");
			Assert.Equal("QuickMatch", Selected.name);

			// The engine is booted again and an address stored in the prefs before the demo lobby
			// loads, so the lobby has one to show.
			TestGame.Boot();
			PlayerPrefs.SetString("demoIpAddress", "192.0.2.1");
			SceneManager.LoadScene("SceneDemoLobby");
			TestGame.Frames(3);
			TestGame.Tap(KeyCode.P);
			var demo = TestGame.Find<DemoLobby>();
			TestGame.AssertNavigable(demo.panelIp);
			Click("Save");
			// Save closes the address panel and leaves nothing selected.
			Assert.True(Selected == null);
		}
	}
}
