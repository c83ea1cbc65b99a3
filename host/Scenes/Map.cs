// The map scenes (one per MapData.sceneName in the content): GameMain with its players, spawn points, timer, HUD,
// bounds, spectator and overview flyover on a flat arena, plus the pause popup prefab the GameInterface opens.
using System;
using System.Runtime.CompilerServices;
using Game;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>A button's inspector-wired OnClick: kept by Instantiate (runtime listeners are not), added on Awake.</summary>
	public class PersistentClick : MonoBehaviour
	{
		/// <summary>
		/// The component whose method is called on click; its runtime type, not the field's
		/// declared type, is searched for the method.
		/// </summary>
		public Component target;
		/// <summary>
		/// Must name a public parameterless method on the target's type: the name is looked up
		/// again on every click and invoked with no arguments.
		/// </summary>
		public string method;

		void Awake()
		{
			// Needs a Button on the same object, so this component only works on objects built
			// through Add below.
			GetComponent<Button>().onClick.AddListener(() => target.GetType().GetMethod(method).Invoke(target, null));
		}

		/// <summary>
		/// The name serves as the object name and, upper-cased, as the label; the button gets no
		/// runtime callback, so its click is wired only when Awake runs on the instance.
		/// </summary>
		public static Button Add(Transform parent, string name, Component target, string method)
		{
			Button b = UI.Button(parent, name, null, name.ToUpper());
			var c = b.gameObject.AddComponent<PersistentClick>();
			c.target = target;
			c.method = method;
			return b;
		}
	}

	/// <summary>
	/// Builds every map scene from code, with the pause and spectator prefabs kept across map
	/// loads.
	/// </summary>
	public static class MapScene
	{
		// prefab assets, made once per engine reset
		static GameObject pausePrefab, spectatorPrefab;

		/// <summary>
		/// Runs as the assembly's module loads, before Main, so the fallback is in place before the
		/// first scene load.
		/// </summary>
		[ModuleInitializer]
		internal static void Register()
		{
			// The short-circuit reaches Build only for a content map's scene other than the random
			// pick; Build then always reports true, and any other name returns false so GameHost
			// logs it as unknown.
			GameHost.FallbackBuilder = name => Array.Exists(Content.Maps, m => m.sceneName == name && name != MapDataList.RandomSceneName) && Build(name);
		}

		/// <summary>
		/// Places two spawn slots per team, side by side and facing the arena centre; the centre
		/// must not be the origin, as it is normalised and its negation is the look direction.
		/// </summary>
		static Transform[] Team(string name, Vector3 center, Transform parent)
		{
			var slots = new Transform[2];
			for (int i = 0; i < 2; i++)
			{
				slots[i] = UI.Obj(name + i, parent).transform;
				// For the centre (0, 0, -30) the cross product is (1, 0, 0), so the slots land at
				// (0, 2, -30) and (8, 2, -30), both facing +z.
				slots[i].position = center + Vector3.Cross(center.normalized, Vector3.up) * (8 * i) + Vector3.up * 2;  // the mech's root is 2 above its feet
				slots[i].rotation = Quaternion.LookRotation(-center);
			}
			return slots;
		}

		static MapBoundCollider Zone(Transform parent, MapBoundCollider.BoundsType type, float size)
		{
			// The name comes from the enum value, so the two zones are named MapZone and RingZone.
			GameObject go = UI.Obj(type + "Zone", parent);
			var box = go.AddComponent<BoxCollider>();
			box.isTrigger = true;
			// With a quarter-size centre and half-size height, the box runs from y = 0 to size /
			// 2: the 320 zone spans 160 up.
			box.center = new Vector3(0, size / 4, 0);
			box.size = new Vector3(size, size / 2, size);
			var zone = go.AddComponent<MapBoundCollider>();
			zone.boundsType = type;
			return zone;
		}

		static GameObject Panel(Transform canvas, string name, string text)
		{
			GameObject p = UI.Rect(name, canvas);
			UI.Text(p.transform, "Text", text);
			return p;
		}

		/// <summary>
		/// Each component is wired before GameMain becomes active at the end, so GameMain finds all
		/// its references in place.
		/// </summary>
		static bool Build(string name)
		{
			UI.Preloader();
			UI.EventSystem();
			var floor = UI.Obj("Ground").AddComponent<BoxCollider>();
			floor.gameObject.tag = "Floor";
			// A 1-thick box centred half a unit down puts the floor's top at y = 0, 400 wide on
			// each side.
			floor.center = new Vector3(0, -0.5f, 0);
			floor.size = new Vector3(400, 1, 400);

			// the zones (half as high as wide) hold a computer's play: from a spawn point 30 off the centre it keeps up to its
			// missile distance (120) from its target, and its upward dodges lift it over 100 high; the ring ends inside the floor
			var bounds = UI.New<GameMapBounds>("MapBounds");
			bounds.boundsColliders = new[] { Zone(bounds.transform, MapBoundCollider.BoundsType.Map, 320), Zone(bounds.transform, MapBoundCollider.BoundsType.Ring, 360) };

			Transform points = UI.Obj("SpawnPoints").transform;
			var spawn = new SpawnPoints
			{
				teamA = Team("TeamA", new Vector3(0, 0, -30), points),
				teamB = Team("TeamB", new Vector3(0, 0, 30), points),
				teamC = Team("TeamC", new Vector3(-30, 0, 0), points),
				teamD = Team("TeamD", new Vector3(30, 0, 0), points),
			};
			var players = UI.New<GamePlayers>("GamePlayers", null, p =>
			{
				p.spawnPrefab = PlayerPrefab.Create();
				p.spawnPoints = spawn;
				p.aiReference = Content.AIReference;
			});

			Transform canvas = UI.Canvas("GameCanvas").transform;
			GameObject countdown = Panel(canvas, "Countdown", "READY");
			GameObject timeUp = Panel(canvas, "TimeUp", "TIME UP");
			GameObject timerPanel = UI.Rect("Timer", canvas);
			var timer = UI.New<GameTimer>("GameTimer", null, t =>
			{
				t.initialDelay = 3f;
				t.timeText = UI.Text(timerPanel.transform, "Time");
				t.timeInfSprite = UI.Image(timerPanel.transform, "Infinity", false);
				t.timeUpPanel = timeUp;
				t.countdownPanel = countdown;
			});

			var overlay = UI.New<CanvasGroup>("Overlay", canvas, null, false);
			var skip = UI.Add<CanvasGroupFX>(Panel(canvas, "SkipMessage", "PRESS START TO SKIP"));
			skip.gameObject.AddComponent<CanvasGroup>();
			// The event time equals the clip length, so OnAnimationFinish fires when the 6-second
			// flyover ends.
			var flyover = new AnimationClip { name = "Flyover", length = 6f };
			flyover.AddEvent(new AnimationEvent { time = 6f, functionName = "OnAnimationFinish" });
			var overview = UI.New<OverviewCamera>("OverviewCamera", null, o =>
			{
				o.gameObject.AddComponent<Camera>();
				o.animator = o.gameObject.AddComponent<Animator>();
				o.animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { flyover } };
				o.animationClip = flyover;
				o.overlay = overlay;
				o.fadeInDuration = 0.5f;
				o.skipMessage = skip;
			});
			var ui = UI.New<GameInterface>("GameInterface", null, g =>
			{
				g.rootCanvas = canvas.gameObject;
				g.countdownPanel = countdown;
				g.timerPanel = timerPanel;
				g.timeUpPanel = timeUp;
				g.matchPanel = Panel(canvas, "Match", "");
				// Built inside the callback only on the first map load; later map loads reuse the
				// same prefab.
				if (pausePrefab == null) pausePrefab = PausePopup();
				g.pausePrefab = pausePrefab;
				g.overviewCamera = overview;
			});

			if (spectatorPrefab == null)
			{
				spectatorPrefab = EngineLoop.NewPrefab("SpectatorCamera");
				spectatorPrefab.AddComponent<Camera>();
				spectatorPrefab.AddComponent<SpectatorCamera>().lookHeight = 1f;  // a little above the mech's centre
				spectatorPrefab.AddComponent<PlayerInputSpectator>();
			}
			var spectator = UI.New<GameSpectator>("GameSpectator", null, s =>
			{
				s.cameraPrefab = spectatorPrefab;
				s.spectatorPanel = Panel(canvas, "SpectatorPanel", "SPECTATING");
				s.spectatorPanel.SetActive(false);
			});

			GameObject main = UI.Obj("GameMain", null, false);
			var bgm = main.AddComponent<AudioSource>();
			// A blank 120-second clip, looped, stands as the map's music; it does not play on
			// awake.
			bgm.clip = UI.BlankClip("MapTheme", 120f);
			bgm.loop = true;
			bgm.playOnAwake = false;
			main.AddComponent<AudioSourceControlled>().type = AudioSourceControlled.Type.BGM;
			UI.Add<GameMain>(main, m =>
			{
				// Set takes GameMain's member names as strings, so renaming those members breaks
				// this wiring without a compile error.
				PlayerPrefab.Set(m, "_players", players);
				PlayerPrefab.Set(m, "_timer", timer);
				PlayerPrefab.Set(m, "_interface", ui);
				PlayerPrefab.Set(m, "_mapBounds", bounds);
				PlayerPrefab.Set(m, "_spectator", spectator);
				m.bgmSource = bgm;
			});
			main.SetActive(true);
			// Only the dojo gets extras, built on the same floor collider.
			if (name == "MapDojo") Dojo(floor);
			return true;
		}

		/// <summary>The dojo: its tint (DojoMapEffect on the light, floor, particles and sky) and a burning pit in a corner.</summary>
		static void Dojo(BoxCollider floor)
		{
			var pit = UI.Obj("Pit").AddComponent<BoxCollider>();
			pit.isTrigger = true;
			// The pit spans x -58 to -50, y 0 to 2 and z -58 to -42, a corner away from every
			// spawn slot.
			pit.center = new Vector3(-54, 1, -50);
			pit.size = new Vector3(8, 2, 16);
			pit.gameObject.AddComponent<MapHazardCollider>();
			// The floor's renderer exists only so the map effect has a floor to tint.
			var glow = floor.gameObject.AddComponent<MeshRenderer>();
			glow.material = UI.BlankMaterial();
			UI.New<DojoMapEffect>("MapEffect", null, e =>
			{
				PlayerPrefab.Set(e, "possibleColors", new[] { Color.red, Color.cyan, new Color(1f, 0.6f, 0f) });
				PlayerPrefab.Set(e, "directionalLight", UI.Obj("Sun").AddComponent<Light>());
				PlayerPrefab.Set(e, "dojoFloor", glow);
				PlayerPrefab.Set(e, "particles", new[] { UI.Obj("Petals").AddComponent<ParticleSystem>() });
				PlayerPrefab.Set(e, "skybox", RenderSettings.skybox);
			});
		}

		/// <summary>The pause menu: resume, rematch, options and quit (with a confirmation), steered by the pausing player.</summary>
		static GameObject PausePopup()
		{
			GameObject root = EngineLoop.NewPrefab("PausePopup");
			root.AddComponent<RectTransform>();
			root.AddComponent<Canvas>();
			// The popup's own input component is what the pausing player steers it with.
			var p = root.AddComponent<UIPausePopup>();
			p.playerInput = root.AddComponent<PlayerInputUI>();
			p.panelMenu = UI.Rect("Menu", root.transform);
			// Every entry names a UIPausePopup method by string, resolved at click time on the
			// instantiated copy.
			Button resume = PersistentClick.Add(p.panelMenu.transform, "Resume", p, "ResumeGame");
			UI.Column(0f, 0f, resume, PersistentClick.Add(p.panelMenu.transform, "Rematch", p, "RematchGame"),
				PersistentClick.Add(p.panelMenu.transform, "Options", p, "ShowOptions"), PersistentClick.Add(p.panelMenu.transform, "Quit", p, "ShowQuitConfirm"));
			p.panelQuitConfirm = UI.Rect("QuitConfirm", root.transform, false);
			Button yes = PersistentClick.Add(p.panelQuitConfirm.transform, "Yes", p, "QuitGame");
			Button no = PersistentClick.Add(p.panelQuitConfirm.transform, "No", p, "ShowPauseMenu");
			UI.Column(0f, 0f, yes, no);
			// Each panel opens on its first button, the quit confirmation on No.
			UI.Focus(resume.gameObject, resume);
			UI.Focus(no.gameObject, no);
			p.controlIndicator = UI.Rect("ControlIndicator", root.transform);
			p.textControlIndicator = UI.Text(p.controlIndicator.transform, "Player");
			// The options popup is made as a separate prefab with no parent.
			p.prefabOptions = OptionsPrefabs.OptionsPopup(null);
			return root;
		}
	}
}
