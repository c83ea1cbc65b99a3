// The start-up and title scenes: logos and movie, the splash that creates the persistent objects, the title menu,
// the credits and the end of the arcade ladder.
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Builds the start-up and title scenes by hand, each registered by its Scene name and run
	/// after that scene loads; the title, credits and end-game scenes share the same input, loader,
	/// prompts and sound setup.
	/// </summary>
	public static class StartScenes
	{
		[Scene("SceneLogos")]
		static void Logos()
		{
			UI.Preloader();
			Transform canvas = UI.Canvas("Canvas").transform;
			// The splash image and the movie player are wired before SceneLogos goes live, and the
			// movie gets a RawImage child named Screen.
			UI.New<SceneLogos>("SceneLogos", null, s =>
			{
				s.splashIndigoGaming = UI.Image(canvas, "LogoSplash");
				s.splashIndigoEnt = UI.Add<MoviePlayer>(UI.Rect("MovieSplash", canvas, false));
				UI.New<RawImage>("Screen", s.splashIndigoEnt.transform);
			});
		}

		[Scene("SceneSplash")]
		static void Splash()
		{
			UI.Preloader();
			UI.New<SceneSplash>("SceneSplash", null, s =>
			{
				s.dataPrefab = Content.DataPrefab();
				// Prefabs from EngineLoop.NewPrefab are templates handed to SceneSplash, not live
				// scene objects; the Profile's audio field points at the ProfileAudio on the same
				// object.
				GameObject profile = EngineLoop.NewPrefab("Profile");
				profile.AddComponent<Profile>().audio = profile.AddComponent<ProfileAudio>();
				s.profilePrefab = profile;
				GameObject bgm = EngineLoop.NewPrefab("MenuBGM");
				bgm.AddComponent<AudioSource>().loop = true;
				bgm.AddComponent<AudioSourceControlled>().type = AudioSourceControlled.Type.BGM;
				MenuBGM m = bgm.AddComponent<MenuBGM>();
				// Both music tracks are blank 120-second clips, looped by the AudioSource and
				// tagged as BGM.
				m.bgmDefault = UI.BlankClip("bgmTitle", 120f);
				m.bgmGarage = UI.BlankClip("bgmGarage", 120f);
				s.menuBGMPrefab = bgm;
			});
		}

		[Scene("SceneTitle")]
		static void Title()
		{
			UI.Preloader();
			EventSystem es = UI.EventSystem();
			Transform canvas = UI.Canvas("Canvas").transform;
			PlayerInputUI input = UI.New<PlayerInputUI>("Input");
			SceneLoader loader = UI.New<SceneLoader>("SceneLoader", null, l => l.playerInput = input);
			// SceneTitle's object starts inactive and is switched on only as the last step, so its
			// start-up code finds every field set.
			SceneTitle s = UI.Add<SceneTitle>(UI.Obj("SceneTitle", null, false));
			s.playerInput = input;
			s.mechPreview = MechPreview.Create(null);
			s.popupOptions = OptionsPrefabs.OptionsPopup(canvas);
			s.popupQuit = UI.Rect("PopupQuit", canvas, false);
			Prompts(canvas);
			AudioSource sfx = UI.New<AudioSourceControlled>("Sfx").audioSource;
			Transform menu = UI.Rect("Menu", canvas).transform;
			// MenuButton places each button by its sibling index: ARCADE at y 0, GARAGE at -60,
			// CUSTOM GAME at -120, and so on down to QUIT at -300.
			Button first = MenuButton(menu, "ARCADE", () => loader.LoadScene("SceneArcade"), sfx);
			MenuButton(menu, "GARAGE", () => loader.LoadScene("SceneGarage"), sfx);
			MenuButton(menu, "CUSTOM GAME", () => loader.LoadScene("SceneCustomGame"), sfx);
			OptionsPopup options = s.popupOptions.GetComponent<OptionsPopup>();
			Button optionsButton = MenuButton(menu, "OPTIONS", () => options.Show(1), sfx);
			// The options popup's back button selects OPTIONS again, so a pad or keyboard has a
			// selection when the popup closes.
			UI.SelectsOnClick(options.buttonBack, optionsButton);
			MenuButton(menu, "CREDITS", s.OpenCredits, sfx);
			MenuButton(menu, "QUIT", s.ConfirmQuit, sfx);
			UI.Text(s.popupQuit.transform, "Message", "QUIT THE GAME?");
			Button yes = MenuButton(s.popupQuit.transform, "YES", s.QuitGame, sfx);
			// NO hides the popup itself before calling OnCloseQuitConfirm.
			Button no = MenuButton(s.popupQuit.transform, "NO", () => { s.popupQuit.SetActive(false); s.OnCloseQuitConfirm(); }, sfx);
			UI.Chain(false, yes, no);
			// NO is selected whenever the quit popup opens, so a stray submit does not quit.
			UI.Focus(s.popupQuit, no);
			// ARCADE gets the selection when the scene starts.
			es.firstSelectedGameObject = first.gameObject;
			s.gameObject.SetActive(true);
		}

		[Scene("SceneCredits")]
		static void Credits()
		{
			UI.Preloader();
			EventSystem es = UI.EventSystem();
			Transform canvas = UI.Canvas("Canvas").transform;
			PlayerInputUI input = UI.New<PlayerInputUI>("Input");
			SceneLoader loader = UI.New<SceneLoader>("SceneLoader", null, l => l.playerInput = input);
			Prompts(canvas);
			AudioSource sfx = UI.New<AudioSourceControlled>("Sfx").audioSource;
			RectTransform view = Sized(UI.Rect("Scroll", canvas), 400f, 300f);
			// The content is 400 by 1000 inside a 400 by 300 view. With the pivot at its top and y
			// = 150 (half the view's height), its top edge lines up with the view's top.
			RectTransform content = Sized(UI.Rect("Content", view), 400f, 1000f);
			content.pivot = new Vector2(0.5f, 1f);
			content.localPosition = new Vector3(0f, 150f, 0f);
			var selectable = content.gameObject.AddComponent<ScrollRectSelectableContent>();
			ScrollRect scroll = UI.Add<ScrollRect>(view.gameObject, r => { r.content = content; r.viewport = view; });
			UI.Add<ScrollRectAutoMove>(view.gameObject, m => { m.scrollRect = scroll; m.scrollRectContent = selectable; });
			SnapScrollView snap = UI.Add<SnapScrollView>(view.gameObject, v => { v.scrollRect = scroll; v.contentPanel = content; });
			string[] lines = { "DIRECTOR", "DESIGN", "PROGRAMMING", "MECH ART", "ARENAS", "ANIMATION", "EFFECTS", "MUSIC", "SOUND", "THANK YOU FOR PLAYING" };
			Button first = null;
			for (int i = 0; i < lines.Length; i++)
			{
				Button b = MenuButton(content, lines[i], null, sfx);
				RectTransform r = Sized(b.gameObject, 400f, 100f);
				// This overrides MenuButton's spacing. Each 100-high entry sits at -50 - 100i from
				// the content's top: entry 0 spans 0 to -100, and entry 9 spans -900 to -1000, so
				// the ten lines fill the content exactly.
				r.localPosition = new Vector3(0f, -50f - 100f * i, 0f);
				b.GetComponent<SelectableHighlight>().scrollRectContent = selectable;
				// A click snaps the scroll view to that entry. The entries have no other action.
				b.onClick.AddListener(() => snap.SnapTo(r));
				// Keeps the first entry, which gets the starting selection.
				first = first ?? b;
			}
			Button back = MenuButton(canvas, "BACK", () => loader.LoadScene("SceneTitle"), sfx);
			// BACK sits at y 250, above the view's top edge at 150.
			back.transform.localPosition = new Vector3(0f, 250f, 0f);
			UI.New<QuickUINavigator>("Navigator", null, n => Wire(n, input, back));
			es.firstSelectedGameObject = first.gameObject;
			// The default input setup: player 1's menu actions.
			input.Initialize();
		}

		[Scene("SceneEndGame")]
		static void EndGame()
		{
			UI.Preloader();
			EventSystem es = UI.EventSystem();
			Transform canvas = UI.Canvas("Canvas").transform;
			PlayerInputUI input = UI.New<PlayerInputUI>("Input");
			SceneLoader loader = UI.New<SceneLoader>("SceneLoader", null, l => l.playerInput = input);
			Prompts(canvas);
			AudioSource sfx = UI.New<AudioSourceControlled>("Sfx").audioSource;
			GameObject Panel(string name, string header)
			{
				// A panel is built with the false flag and holds a Header text and an empty
				// Message text.
				GameObject panel = UI.Rect(name, canvas, false);
				Transform box = UI.Rect("Box", panel.transform).transform;
				UI.Text(box, "Header", header);
				UI.Text(box, "Message");
				return panel;
			}
			GameObject buttons = UI.Rect("ButtonPanel", canvas);
			Button title = MenuButton(buttons.transform, "TITLE", () => loader.LoadScene("SceneTitle"), sfx);
			UI.New<EndGameManager>("EndGameManager", null, m =>
			{
				m.winPanel = Panel("WinPanel", "CONGRATULATIONS");
				m.losePanel = Panel("LosePanel", "GAME OVER");
				m.drawPanel = Panel("DrawPanel", "DRAW");
				m.buttonPanel = buttons;
				m.winMessage = "CLEARED THE ARCADE";
				m.loseMessage = "WAS DEFEATED";
				m.drawMessage = "NO VICTOR";
			});
			// TITLE is passed as both the back and the accept button, so either action leads to
			// it.
			UI.New<QuickUINavigator>("Navigator", null, n => Wire(n, input, title, title));
			es.firstSelectedGameObject = title.gameObject;
			input.Initialize();
		}

		static RectTransform Sized(GameObject go, float width, float height)
		{
			// The object must carry a RectTransform, or the cast throws.
			var r = (RectTransform)go.transform;
			r.sizeDelta = new Vector2(width, height);
			return r;
		}

		/// <summary>QuickUINavigator's inspector fields are private [SerializeField]s.</summary>
		static void Wire(QuickUINavigator n, PlayerInputUI input, Button back, Button accept = null)
		{
			// The fields are set through PlayerPrefab.Set by their names, so renaming them in
			// QuickUINavigator breaks this wiring.
			void Set(string name, object value) { PlayerPrefab.Set(n, name, value); }
			Set("inputUI", input);
			Set("backButton", back);
			Set("acceptButton", accept);
			// Empty arrays: cancel opens and closes no objects.
			Set("open_OnCancel", new GameObject[0]);
			Set("close_OnCancel", new GameObject[0]);
		}

		/// <summary>A menu button below its siblings, with its select/click sounds, highlight and last-selection memory.</summary>
		public static Button MenuButton(Transform parent, string label, UnityAction onClick, AudioSource sfx)
		{
			// The click action is left out here and added below only when given, so credit entries
			// pass null and get no listener.
			Button b = UI.Button(parent, label, null, label);
			b.transform.localPosition = new Vector3(0f, -60f * b.transform.GetSiblingIndex(), 0f);
			UI.Add<ButtonSounds>(b.gameObject, x => { x.audioSource = sfx; x.sfxOnSelect = UI.BlankClip("select", 0.1f); x.sfxOnClick = UI.BlankClip("click", 0.1f); });
			UI.Add<SelectableHighlight>(b.gameObject, h => { h.colorableImages = new[] { (Image)b.targetGraphic }; h.colorSelected = new Color(1f, 0.6f, 0f); });
			b.gameObject.AddComponent<ButtonOnSelect>();
			if (onClick != null) b.onClick.AddListener(onClick);
			return b;
		}

		/// <summary>The button prompts shown for the last used device.</summary>
		public static ControlDisplay Prompts(Transform canvas)
		{
			ControlListener listener = UI.New<ControlListener>("ControlListener");
			Transform prompts = UI.Rect("Prompts", canvas).transform;
			return UI.New<ControlDisplay>("ControlDisplay", prompts, d =>
			{
				d.controlListener = listener;
				// One text per device: the keyboard and gamepad prompts, which ControlDisplay
				// switches between using the listener.
				d.displayKeyboard = new[] { UI.Text(prompts, "KeyboardPrompt", "ENTER SELECT   ESC BACK").gameObject };
				d.displayGamepad = new[] { UI.Text(prompts, "GamepadPrompt", "A SELECT   B BACK").gameObject };
			});
		}
	}
}
