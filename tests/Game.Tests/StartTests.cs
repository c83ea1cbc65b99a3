/*
 * Drives the game's start-up and menu flow through the engine test host: intro logos and movie,
 * title screen, credits, loading screen and garage. Each test boots or starts at a scene and feeds
 * keyboard, gamepad or click input through TestGame, RewiredInput and UIInput. It then advances
 * frames or seconds and checks active objects, the selected UI element and the scene order read
 * back from TestGame.Log. The tests share the "engine" collection, so they do not run in parallel
 * against the shared engine and singletons such as Profile, Preloader and GameSession.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	[Collection("engine")]
	public class StartTests
	{
		/// <summary>
		/// Boots the engine, loads the host's first scene and gives it two frames to start before
		/// fetching its SceneLogos component.
		/// </summary>
		static SceneLogos StartLogos()
		{
			TestGame.Boot();
			SceneManager.LoadScene(Host.GameHost.FirstScene);
			TestGame.Frames(2);
			return TestGame.Find<SceneLogos>();
		}

		/// <summary>
		/// Keeps only the log lines for scene loads and cuts off the 14-character "scene loaded: "
		/// prefix, which leaves the scene names in load order.
		/// </summary>
		static string[] SceneLoads()
		{
			return TestGame.Log.Where(l => l.StartsWith("scene loaded: ")).Select(l => l.Substring(14)).ToArray();
		}

		/// <summary>
		/// Finds a live Button by its object name; LINQ's First throws if no button has that name,
		/// so a missing button fails the test at once.
		/// </summary>
		static GameObject Button(string label)
		{
			return Object.FindObjectsOfType<Button>().First(b => b.name == label).gameObject;
		}

		[Fact]
		public void Intro_LogoFades_MoviePlays_ThenSplashAndTitle()
		{
			SceneLogos logos = StartLogos();
			// Three seconds in, the first logo is part-way through its fade, with alpha strictly
			// inside 0.1 to 0.9.
			TestGame.Seconds(3f);
			Assert.InRange(logos.splashIndigoGaming.color.a, 0.1f, 0.9f);
			TestGame.Seconds(1.5f);
			Assert.False(logos.splashIndigoGaming.gameObject.activeSelf);
			Assert.True(logos.splashIndigoEnt.gameObject.activeSelf);
			Assert.Equal("SceneLogos", SceneManager.GetActiveScene().name);
			TestGame.WaitForScene("SceneTitle");
			Assert.Equal(new[] { "SceneLogos", "SceneSplash", "SceneTitle" }, SceneLoads());
			Assert.Equal(Profile.MechSlots, Profile.Instance.mechProfiles.Count);
			// Reaching the title also fills every mech slot and leaves this PlayerPrefs key set.
			Assert.True(PlayerPrefs.HasKey("mechInitialized3"));
		}

		[Fact]
		public void Intro_Escape_HidesBothSplashes_StopsTheMovie_AndMovesOn()
		{
			SceneLogos logos = StartLogos();
			MoviePlayer movie = logos.splashIndigoEnt;
			// Counting movie-end events shows that Escape ends the movie once and that the later
			// scene changes do not raise it again.
			int ended = 0;
			movie.onMovieEnded += () => ended++;
			TestGame.Tap(KeyCode.Escape);
			Assert.False(logos.splashIndigoGaming.gameObject.activeSelf);
			Assert.False(movie.gameObject.activeSelf);
			Assert.Equal(1, ended);
			TestGame.WaitForScene("SceneTitle", 6f);
			Assert.Equal(1, ended);
			Assert.Equal(new[] { "SceneLogos", "SceneSplash", "SceneTitle" }, SceneLoads());
		}

		[Fact]
		public void Title_ShowsASavedMech_CancelTogglesQuit_QuitQuits()
		{
			TestGame.StartAt("SceneTitle");
			SceneTitle title = TestGame.Find<SceneTitle>();
			PlayerBodyParts body = title.mechPreview.GetComponent<PlayerBodyParts>();
			// The preview must show the parts of one saved mech, matched by name on head, torso,
			// arms and legs.
			Assert.Contains(Profile.Instance.mechProfiles, m => m.body.head.name == body.colorHead.name && m.body.torso.name == body.colorTorso.name
				&& m.body.arms.name == body.colorArms.name && m.body.legs.name == body.colorLegs.name);
			TestGame.Tap(KeyCode.DownArrow);
			GameObject selected = EventSystem.current.currentSelectedGameObject;
			Assert.Equal("GARAGE", selected.name);

			// Escape opens the quit popup with NO selected, and a second Escape closes it and
			// returns selection to the button chosen before.
			TestGame.Tap(KeyCode.Escape);
			Assert.True(title.popupQuit.activeSelf);
			Assert.Equal("NO", EventSystem.current.currentSelectedGameObject.name);
			TestGame.Tap(KeyCode.Escape);
			Assert.False(title.popupQuit.activeSelf);
			Assert.Same(selected, EventSystem.current.currentSelectedGameObject);
			// A lone pad works the title too: B opens the quit popup, A presses its NO.
			Rewired.Joystick pad = RewiredInput.AddJoystick();
			TestGame.Tap(pad, Host.InputMaps.B);
			Assert.True(title.popupQuit.activeSelf);
			TestGame.Tap(pad, Host.InputMaps.A);
			Assert.False(title.popupQuit.activeSelf);
			Assert.Same(selected, EventSystem.current.currentSelectedGameObject);
			// While the options are open, Cancel is theirs: it closes them and opens no quit popup.
			UIInput.Click(Button("OPTIONS"));
			Assert.True(title.popupOptions.activeSelf);
			TestGame.Tap(KeyCode.Escape);
			Assert.False(title.popupOptions.activeSelf);
			Assert.False(title.popupQuit.activeSelf);

			// QuitRequested stays false while the popup is open and becomes true only after YES.
			UIInput.Click(Button("QUIT"));
			Assert.True(title.popupQuit.activeSelf);
			Assert.False(EngineLoop.QuitRequested);
			UIInput.Click(Button("YES"));
			Assert.True(EngineLoop.QuitRequested);
		}

		[Fact]
		public void Title_Credits_StartsASessionWithAPresetMech()
		{
			TestGame.StartAt("SceneTitle");
			UIInput.Click(Button("CREDITS"));
			// the title's Cancel during the load meets no event system: the error is logged and the load goes on
			TestGame.Tap(KeyCode.Escape);
			Assert.Contains(TestGame.Log, l => l.StartsWith("Exception: System.NullReferenceException"));
			TestGame.WaitForScene("SceneCredits");
			Assert.Contains(Data.Instance.MechPresets.data, p => p.displayName == GameSession.Instance.GetMechProfile(1).name);
			// Back at the title, a press while the loading screen still fades out loads the next scene.
			TestGame.Tap(KeyCode.Escape);
			// Until polls for the title; 0.75 s later the foreground alpha must still be mid-fade,
			// so the Return below lands inside that window.
			Assert.True(TestGame.Until(() => SceneManager.GetActiveScene().name == "SceneTitle"));
			TestGame.Seconds(0.75f);
			Assert.InRange(Preloader.Instance.canvasForeground.alpha, 0.1f, 0.9f);
			TestGame.Tap(KeyCode.Return);
			TestGame.WaitForScene("SceneArcade");
		}

		[Fact]
		public void SceneLoader_LoadsBehindTheLoadingScreen_AndTracksTheSceneLeft()
		{
			TestGame.StartAt("SceneTitle");
			Preloader p = Preloader.Instance;
			SceneTitle title = TestGame.Find<SceneTitle>();
			int finished = 0;
			UIInput.Click(Button("ARCADE"));
			// Subscribing after the click still counts, because the finished event is raised
			// later, exactly once, when the arcade is reached.
			p.onPreloaderFinished += () => finished++;
			Assert.True(p.isActive);
			// While the loading screen is up there is no current EventSystem, and the scene being
			// left is recorded as the last loaded level.
			Assert.Null(EventSystem.current);
			Assert.Equal("SceneTitle", SceneTracker.Instance.lastLoadedLevel);
			Assert.Equal("Analytics Screen: SceneArcade", TestGame.Log.Last());
			// The subtitle is shown upper-cased, so it is matched against the upper-cased subtitle
			// list, while the tip is matched as it is.
			Assert.Contains(p.subtitleText.text, p.subtitles.Select(s => s.ToUpper()));
			Assert.Contains(p.tipsText.text, p.tips);
			TestGame.Seconds(0.25f);
			Assert.InRange(p.canvasForeground.alpha, 0.1f, 0.9f);
			// The title's input is no longer heard: Cancel opens no quit popup while the screen loads.
			TestGame.Tap(KeyCode.Escape);
			Assert.Equal("SceneTitle", SceneManager.GetActiveScene().name);
			Assert.False(title.popupQuit.activeSelf);
			TestGame.WaitForScene("SceneArcade");
			Assert.Equal(1, finished);
			// When loading finishes, the bar is full, the loading screen is inactive and an
			// EventSystem is back.
			Assert.Equal(1f, p.progressBar.fillAmount);
			Assert.False(p.isActive);
			Assert.NotNull(EventSystem.current);
		}
	
		[Fact]
		public void Menus_PromptsFollowTheDevice_SelectionStaysInView_CancelGoesBack()
		{
			TestGame.StartAt("SceneTitle");
			UIInput.Click(Button("CREDITS"));
			TestGame.WaitForScene("SceneCredits");
			ControlDisplay prompts = TestGame.Find<ControlDisplay>();
			ScrollRect scroll = TestGame.Find<ScrollRect>();
			GameObject first = EventSystem.current.currentSelectedGameObject;
			Color selected = first.GetComponent<SelectableHighlight>().colorSelected;
			Assert.Equal(selected, first.GetComponent<Button>().targetGraphic.color);
			// A normalized position of 1 is the top of the list, checked to three decimal places.
			Assert.Equal(1f, scroll.verticalNormalizedPosition, 3);
			Assert.True(prompts.displayKeyboard[0].activeSelf);
			Rewired.Joystick pad = RewiredInput.AddJoystick();
			// Any pad input swaps the prompts to their gamepad set and hides the cursor, and the
			// next key press below swaps them back and shows it.
			RewiredInput.Press(pad, Host.InputMaps.Y);
			TestGame.Frames(2);
			Assert.True(prompts.displayGamepad[0].activeSelf);
			Assert.False(prompts.displayKeyboard[0].activeSelf);
			Assert.False(Cursor.visible);
			// Down one entry each on the arrow key and the d-pad; the stick held down moves on at once, again after
			// half a second, then ten entries a second.
			TestGame.Tap(KeyCode.DownArrow);
			Assert.True(prompts.displayKeyboard[0].activeSelf);
			Assert.True(Cursor.visible);
			TestGame.Tap(pad, Host.InputMaps.DDown);
			RewiredInput.SetAxis(pad, Host.InputMaps.LeftY, -1f);
			// Trace: the arrow key selects entry 2, the d-pad selects entry 3, and the stick
			// selects entry 4 at once (MECH ART at 0.45 s). The stick then selects entry 5 at 0.5
			// s and entry 6 at 0.6 s, so ANIMATION is selected on release at 0.7 s.
			TestGame.Seconds(0.45f);
			Assert.Equal("MECH ART", EventSystem.current.currentSelectedGameObject.name);
			TestGame.Seconds(0.25f);
			RewiredInput.SetAxis(pad, Host.InputMaps.LeftY, 0f);
			TestGame.Frames(1);
			GameObject sixth = EventSystem.current.currentSelectedGameObject;
			Assert.Equal("ANIMATION", sixth.name);
			// Selection records the entry in ButtonOnSelect, plays its select sound as the last
			// one-shot and moves the highlight colour off the first entry, while the list has
			// scrolled away from the top.
			Assert.Same(sixth, ButtonOnSelect.LastSelectedGameObject);
			ButtonSounds sounds = sixth.GetComponent<ButtonSounds>();
			Assert.Same(sounds.sfxOnSelect, sounds.audioSource.lastOneShot);
			Assert.Equal(selected, sixth.GetComponent<Button>().targetGraphic.color);
			Assert.NotEqual(selected, first.GetComponent<Button>().targetGraphic.color);
			Assert.InRange(scroll.verticalNormalizedPosition, 0.01f, 0.99f);
			// A click snaps the entry to just below the view's centre (SnapScrollView).
			Transform last = GameObject.Find("THANK YOU FOR PLAYING").transform;
			UIInput.Click(last.gameObject);
			Assert.Equal(-70f, scroll.transform.InverseTransformPoint(last.position).y, 2);

			TestGame.Tap(KeyCode.Escape);
			TestGame.WaitForScene("SceneTitle");
			// Start reaches the accept button: the end of the ladder's TITLE.
			Preloader.Instance.LoadScene("SceneEndGame");
			TestGame.WaitForScene("SceneEndGame");
			TestGame.Tap(KeyCode.Space);
			TestGame.WaitForScene("SceneTitle");
		}

		/// <summary>
		/// Where Back from the garage goes depends on the scene left: through the arcade it returns
		/// there, and straight from the title it returns to the title.
		/// </summary>
		[Theory]
		[InlineData(true, "SceneArcade")]
		[InlineData(false, "SceneTitle")]
		public void GarageBack_GoesToTheArcade_OnlyWhenTheArcadeWasLast(bool viaArcade, string expected)
		{
			TestGame.StartAt("SceneTitle");
			UIInput.Click(Button(viaArcade ? "ARCADE" : "GARAGE"));
			if (viaArcade)
			{
				TestGame.WaitForScene("SceneArcade");
				UIInput.Click(Button("GARAGE"));
			}
			TestGame.WaitForScene("SceneGarage");
			// The Back button is found as a child named Back under the MechSelect object.
			UIInput.Click(GameObject.Find("MechSelect").transform.Find("Back").gameObject);
			TestGame.WaitForScene(expected);
		}
}
}
