// Scene-building helpers for the host: plain objects and UI wired as the editor would, art as blank placeholders.
using System;
using System.Collections;
using Rewired.Integration.UnityUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	/// <summary>The editor's layout group on a list the game fills: each frame its active children are placed in rows of
	/// columns, left to right and top to bottom from its origin.</summary>
	public class ListLayout : MonoBehaviour
	{
		public int columns = 1;
		public float spacing = UI.RowHeight;

		void LateUpdate()
		{
			int i = 0;
			foreach (Transform t in transform)
				if (t.gameObject.activeSelf)
				{
					t.localPosition = new Vector3(spacing * (i % columns), -spacing * (i / columns), 0f);
					i++;
				}
		}
	}

	public static class UI
	{
		/// <summary>A new object under parent (or at the root).</summary>
		public static GameObject Obj(string name, Transform parent = null, bool active = true)
		{
			var go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			go.SetActive(active);
			return go;
		}

		/// <summary>A UI object (with a RectTransform) under parent.</summary>
		public static GameObject Rect(string name, Transform parent = null, bool active = true)
		{
			var go = new GameObject(name, typeof(RectTransform));
			if (parent != null) go.transform.SetParent(parent, false);
			go.SetActive(active);
			return go;
		}

		/// <summary>Adds T to go with its inspector fields set by wire before its Awake runs; go keeps its active state.</summary>
		public static T Add<T>(GameObject go, Action<T> wire = null) where T : Component
		{
			bool active = go.activeSelf;
			go.SetActive(false);
			T c = go.AddComponent<T>();
			if (wire != null) wire(c);
			go.SetActive(active);
			return c;
		}

		/// <summary>A new object under parent holding T, wired before its Awake.</summary>
		public static T New<T>(string name, Transform parent = null, Action<T> wire = null, bool active = true) where T : Component
		{
			GameObject go = typeof(Graphic).IsAssignableFrom(typeof(T)) || typeof(Selectable).IsAssignableFrom(typeof(T))
				? Rect(name, parent, false) : Obj(name, parent, false);
			T c = Add(go, wire);
			go.SetActive(active);
			return c;
		}

		public static Canvas Canvas(string name, Transform parent = null)
		{
			return New<Canvas>(name, parent, null, true);
		}

		public static Text Text(Transform parent, string name, string text = "")
		{
			return New<Text>(name, parent, t => t.text = text);
		}

		public static Image Image(Transform parent, string name, bool active = true)
		{
			return New<Image>(name, parent, i => i.sprite = BlankSprite(), active);
		}

		public static Button Button(Transform parent, string name, UnityAction onClick = null, string label = null)
		{
			Button b = New<Button>(name, parent);
			b.targetGraphic = Image(b.transform, "Background");
			if (label != null) Text(b.transform, "Label", label);
			if (onClick != null) b.onClick.AddListener(onClick);
			return b;
		}

		/// <summary>The height of a menu row.</summary>
		public const float RowHeight = 60f;

		/// <summary>Places the items top to bottom from (x, y), a row apart, as the editor lays a menu out.</summary>
		public static void Column(float x, float y, params Component[] items)
		{
			for (int i = 0; i < items.Length; i++) items[i].transform.localPosition = new Vector3(x, y - RowHeight * i, 0f);
		}

		/// <summary>Places the items left to right from (x, y), step apart.</summary>
		public static void Across(float x, float y, float step, params Component[] items)
		{
			for (int i = 0; i < items.Length; i++) items[i].transform.localPosition = new Vector3(x + step * i, y, 0f);
		}

		/// <summary>Explicit navigation, as the editor sets on a popup over another menu: each item leads to the next (down, or
		/// right when across) and back, and nowhere past the ends.</summary>
		public static void Chain(bool across, params Selectable[] items)
		{
			for (int i = 0; i < items.Length; i++)
			{
				Selectable before = i > 0 ? items[i - 1] : null, after = i + 1 < items.Length ? items[i + 1] : null;
				items[i].navigation = across ? new Navigation { mode = Navigation.Mode.Explicit, selectOnLeft = before, selectOnRight = after }
					: new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = before, selectOnDown = after };
			}
		}

		/// <summary>Explicit navigation down from above to below, and back up unless oneWay; their other links are kept.</summary>
		public static void Stack(Selectable above, Selectable below, bool oneWay = false)
		{
			Navigation a = above.navigation;
			a.mode = Navigation.Mode.Explicit;
			a.selectOnDown = below;
			above.navigation = a;
			if (oneWay) return;
			Navigation b = below.navigation;
			b.mode = Navigation.Mode.Explicit;
			b.selectOnUp = above;
			below.navigation = b;
		}

		/// <summary>A FocusOnEnable on go: target (or no selection, for null) is selected whenever go is enabled.</summary>
		public static void Focus(GameObject go, Component target)
		{
			Add<FocusOnEnable>(go, f => f.target = target != null ? target.gameObject : null);
		}

		/// <summary>An OnClick entry after b's own: the click leaves target (or nothing) selected. The selection is made at the
		/// end of the frame, as the game's menus select after a change, so a submit that pressed b (or a PlayerInputUI.onSubmit
		/// handler that invoked it) is not sent on to target by the input module in the same frame.</summary>
		public static void SelectsOnClick(Button b, Component target)
		{
			IEnumerator Select()
			{
				yield return new WaitForEndOfFrame();
				UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(target != null ? target.gameObject : null);
			}
			b.onClick.AddListener(() => UnityEngine.EventSystems.EventSystem.current.StartCoroutine(Select()));
		}

		public static EventSystem EventSystem()
		{
			EventSystem es = New<EventSystem>("EventSystem");
			// The menus are worked by every player's and the system player's controllers.
			RewiredStandaloneInputModule m = es.gameObject.AddComponent<RewiredStandaloneInputModule>();
			m.useAllRewiredGamePlayers = m.useRewiredSystemPlayer = true;
			return es;
		}

		public static Sprite BlankSprite()
		{
			return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
		}

		public static AudioClip BlankClip(string name, float seconds = 1f)
		{
			return AudioClip.Create(name, Mathf.Max(1, (int)(seconds * 44100)), 1, 44100, false);
		}

		public static Material BlankMaterial()
		{
			return new Material(Shader.Find("Standard"));
		}

		/// <summary>The persistent loading screen each scene holds; a later copy destroys itself.</summary>
		public static Preloader Preloader()
		{
			Canvas canvas = Canvas("Preloader");
			return Add<Preloader>(canvas.gameObject, p =>
			{
				p.canvasForeground = New<CanvasGroup>("Foreground", canvas.transform);
				Transform fg = p.canvasForeground.transform;
				p.progressBar = Image(fg, "ProgressBar");
				p.subtitleText = Text(fg, "Subtitle", "LOADING");
				p.tipsText = Text(fg, "Tip");
				p.controlsOverlay = Rect("ControlsOverlay", fg, false);
				p.titleOverlay = Rect("TitleOverlay", fg);
				p.subtitles = new[] { "Systems check", "Calibrating boosters", "Loading arena" };
				p.tips = new[] { "Tap boost to quick-boost, hold it to fly.", "Parry a melee attack to stagger the attacker.", "Heavier mechs hit harder but move slower." };
			});
		}
	}
}
