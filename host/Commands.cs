// The devices' stand-in: the player's keyboard, pads and mouse reach the game as typed lines, one command a line,
// carried out in game time; `screen` prints what the screen shows (the renderer's stand-in).
using System;
using System.Globalization;
using System.Linq;
using Rewired;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
	public static class Commands
	{
		const string Help = "KEY | hold KEY SECONDS | pad N ELEMENT [VALUE] | mouse ELEMENT [VALUE] | hold pad/mouse ... SECONDS"
			+ " | click NAME | type TEXT | wait SECONDS | screen";
		static readonly string[] mouseNames = { "X", "Y", "Wheel", "Left", "Right", "Middle" };
		static readonly Joystick[] pads = new Joystick[4];
		static GameObject selected;

		/// <summary>Carries out one line; a line that can't be read is reported and skipped.</summary>
		public static void Run(string line)
		{
			string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#")) return;
			string rest = line.Trim().Substring(w[0].Length).Trim();
			try
			{
				switch (w[0])
				{
					case "wait": Frames(Number(w, 1)); break;
					case "screen": Screen(); break;
					case "click":
						GameObject go = GameObject.Find(rest);
						if (go == null) throw new FormatException("no active object named '" + rest + "'");
						UIInput.Click(go);
						Frames(0.05f);
						break;
					case "type":
						GameObject sel = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
						InputField field = sel != null ? sel.GetComponent<InputField>() : null;
						if (field == null) throw new FormatException("no input field is selected");
						UIInput.Type(field, rest);
						Frames(0.05f);
						break;
					case "hold": Device(w.Skip(1).Take(w.Length - 2).ToArray(), Number(w, w.Length - 1)); break;
					default: Device(w, 0f); break;
				}
			}
			catch (FormatException e) { Console.WriteLine("? " + line.Trim() + ": " + e.Message); }
		}

		/// <summary>Holds a key, pad element or mouse element at its value for the seconds (0: a tap, down 2 frames as TestGame.Tap), then lets go.</summary>
		static void Device(string[] w, float seconds)
		{
			if (w.Length == 0) throw new FormatException("nothing to hold");
			KeyCode key;
			if (w.Length == 1 && Enum.TryParse(w[0], out key) && Enum.IsDefined(typeof(KeyCode), key) && !char.IsDigit(w[0][0]))
			{
				RewiredInput.Press(key);
				InputState.Press(key);
				Frames(Math.Max(seconds, 2 * GameHost.FrameTime));
				RewiredInput.Release(key);
				InputState.Release(key);
			}
			else if (w[0] == "pad" && (w.Length == 3 || w.Length == 4))
			{
				int n = (int)Number(w, 1);
				if (n < 1 || n > 4) throw new FormatException("pads are 1 to 4");
				string[] names = InputMaps.padNames.Select(s => s.Replace(" ", "").Replace("-", "")).ToArray();
				int e = Array.FindIndex(names, s => string.Equals(s, w[2], StringComparison.OrdinalIgnoreCase));
				if (e < 0) throw new FormatException("pad elements: " + string.Join(", ", names));
				float value = w.Length == 4 ? Number(w, 3) : 1f;
				Joystick pad = pads[n - 1] ?? (pads[n - 1] = RewiredInput.AddJoystick());
				// the input manager also reads pad N's Start as its button StartN
				if (e == InputMaps.Start) InputState.PressButton("Start" + n);
				Element(pad, e, e <= InputMaps.RT, value, seconds);
				if (e == InputMaps.Start) InputState.ReleaseButton("Start" + n);
			}
			else if (w[0] == "mouse" && (w.Length == 2 || w.Length == 3))
			{
				int e = Array.FindIndex(mouseNames, s => string.Equals(s, w[1], StringComparison.OrdinalIgnoreCase));
				if (e < 0) throw new FormatException("mouse elements: " + string.Join(", ", mouseNames));
				float value = w.Length == 3 ? Number(w, 2) : 1f;
				string axis = e == InputMaps.MouseX ? "MouseX" : e == InputMaps.MouseY ? "MouseY" : null;
				if (axis != null) InputState.SetAxis(axis, value);
				if (e >= InputMaps.MouseLeft) InputState.Press(KeyCode.Mouse0 + (e - InputMaps.MouseLeft));
				Element(RewiredInput.Mouse, e, e <= InputMaps.Wheel, value, seconds);
				if (axis != null) InputState.SetAxis(axis, 0f);
				if (e >= InputMaps.MouseLeft) InputState.Release(KeyCode.Mouse0 + (e - InputMaps.MouseLeft));
			}
			else throw new FormatException("not a command; commands: " + Help);
			Frames(2 * GameHost.FrameTime);
		}

		static void Element(Controller c, int element, bool axis, float value, float seconds)
		{
			if (axis) RewiredInput.SetAxis(c, element, value); else RewiredInput.Press(c, element);
			Frames(Math.Max(seconds, 2 * GameHost.FrameTime));
			if (axis) RewiredInput.SetAxis(c, element, 0f); else RewiredInput.Release(c, element);
		}

		/// <summary>The number in word i (past the command's name).</summary>
		static float Number(string[] words, int i)
		{
			float f;
			if (i < 1 || i >= words.Length || !float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out f))
				throw new FormatException("a number is missing");
			return f;
		}

		/// <summary>Steps the loop for the game time given (unscaled), printing each change of the selected object; stops if the game quits.</summary>
		static void Frames(float seconds)
		{
			for (double t = 0; t < seconds - 1e-6 && !EngineLoop.QuitRequested; t += GameHost.FrameTime)
			{
				EngineLoop.Step(GameHost.FrameTime);
				Poll();
			}
		}

		/// <summary>Prints the selected object when it has changed.</summary>
		public static void Poll()
		{
			GameObject now = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
			if (now == selected) return;
			selected = now;
			Console.WriteLine("selected: " + (now != null ? now.name : "nothing"));
		}

		/// <summary>The active scene, the selected object and the text of every visible Text ([name] of the clickable object it sits on).</summary>
		static void Screen()
		{
			Poll();
			Console.WriteLine("screen: " + SceneManager.GetActiveScene().name + ", selected: " + (selected != null ? selected.name : "nothing"));
			foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
			{
				if (!t.enabled || string.IsNullOrEmpty(t.text)) continue;
				Selectable s = t.GetComponentInParent<Selectable>();
				Console.WriteLine("  " + (s != null ? "[" + s.name + "] " : "") + t.text);
			}
		}
	}
}
