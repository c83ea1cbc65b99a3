// The input editor's data: which key or pad element each Rewired action sits on, per controller, category and layout.
using Rewired;
using UnityEngine;
using static StandIn.RewiredInput;

namespace Host
{
	public static class InputMaps
	{
		/// <summary>Gamepad element ids: sticks and triggers are axes, the rest buttons.</summary>
		public const int LeftX = 0, LeftY = 1, RightX = 2, RightY = 3, LT = 4, RT = 5,
			A = 6, B = 7, X = 8, Y = 9, LB = 10, RB = 11, Back = 12, Start = 13, L3 = 14, R3 = 15, DUp = 16, DDown = 17, DLeft = 18, DRight = 19;
		/// <summary>Mouse element ids.</summary>
		public const int MouseX = 0, MouseY = 1, Wheel = 2, MouseLeft = 3, MouseRight = 4, MouseMiddle = 5;

		internal static readonly string[] padNames = { "Left Stick X", "Left Stick Y", "Right Stick X", "Right Stick Y", "Left Trigger", "Right Trigger",
			"A", "B", "X", "Y", "Left Shoulder", "Right Shoulder", "Back", "Start", "Left Stick Button", "Right Stick Button",
			"D-Pad Up", "D-Pad Down", "D-Pad Left", "D-Pad Right" };

		static readonly int[] KeyboardPlayers = { 1, SystemPlayerId }, PadPlayers = { 0, 2, 3 };
		static System.Func<Controller, int, string> baseName;

		public static void Define()
		{
			ClearMaps();
			// Keyboard and mouse: player 1 (whom the menus hear) and the system player (the keyboard player of a match). The
			// first pad goes to player 1 (the master), the next ones to players 2 and 3.
			AssignKeyboardAndMouse(KeyboardPlayers);
			ExcludeFromJoystickAutoAssignment(0);
			if (baseName == null) baseName = ElementName;
			ElementName = (c, id) => c.type == ControllerType.Joystick && id < padNames.Length ? padNames[id] : baseName(c, id);
			foreach (string a in new[] { "MoveX", "MoveZ", "PanCameraX", "PanCameraY", "Boost", "UseWeaponLeft", "UseWeaponLeftSpecial",
				"UseWeaponRight", "UseWeaponRightSpecial", "UseWeaponShoulder", "UseWeaponBack", "LockOn", "PrevTarget", "NextTarget", "OpenMenu" })
				DefineAction(a);

			// Gameplay: keyboard and mouse together form the "Keyboard" control layout. Every player has these maps, as the
			// game switches each human's maps by layout; they start enabled for player 1 and the system player only.
			Binding[] keys = {
				Bind("MoveX", KeyCode.D), Bind("MoveX", KeyCode.A, Pole.Negative), Bind("MoveZ", KeyCode.W), Bind("MoveZ", KeyCode.S, Pole.Negative),
				Bind("Boost", KeyCode.Space), Bind("UseWeaponLeftSpecial", KeyCode.Q), Bind("UseWeaponRightSpecial", KeyCode.E),
				Bind("UseWeaponShoulder", KeyCode.F), Bind("UseWeaponBack", KeyCode.R), Bind("LockOn", KeyCode.Tab),
				Bind("PrevTarget", KeyCode.Z), Bind("NextTarget", KeyCode.C), Bind("OpenMenu", KeyCode.Escape) };
			Binding[] mouse = {
				Bind("PanCameraX", MouseX, AxisRange.Full), Bind("PanCameraY", MouseY, AxisRange.Full),
				Bind("UseWeaponLeft", MouseLeft), Bind("UseWeaponRight", MouseRight), Bind("LockOn", MouseMiddle) };
			foreach (bool keyboardPlayer in new[] { true, false })
			{
				DefineMapFor(keyboardPlayer ? KeyboardPlayers : PadPlayers, ControllerType.Keyboard, "Default", "Default", keyboardPlayer, keys);
				DefineMapFor(keyboardPlayer ? KeyboardPlayers : PadPlayers, ControllerType.Mouse, "Default", "Default", keyboardPlayer, mouse);
			}

			// Gamepad layouts: A fires from the triggers, B from the shoulders (specials on the triggers), C boosts on a trigger.
			Pad("GamepadA", A, LT, RT, LB, RB, X, Y);
			Pad("GamepadB", A, LB, RB, LT, RT, X, Y);
			Pad("GamepadC", LT, X, RT, LB, RB, A, Y);

			DefineMapFor(KeyboardPlayers, ControllerType.Keyboard, "Menu", "Default", true,
				Bind("UISubmit", KeyCode.Return), Bind("UICancel", KeyCode.Escape), Bind("UIStart", KeyCode.Space),
				Bind("UISelect", KeyCode.Backspace), Bind("UIMoreInfo", KeyCode.Tab), Bind("UIPageUp", KeyCode.Q), Bind("UIPageDown", KeyCode.E),
				Bind("UIHorizontal", KeyCode.RightArrow), Bind("UIHorizontal", KeyCode.LeftArrow, Pole.Negative),
				Bind("UIVertical", KeyCode.UpArrow), Bind("UIVertical", KeyCode.DownArrow, Pole.Negative));
			DefineMapFor(KeyboardPlayers, ControllerType.Mouse, "Menu", "Default", true, Bind("UICameraEnable", MouseRight));
			DefineMap(ControllerType.Joystick, "Menu", "Default", true,
				Bind("UISubmit", A), Bind("UICancel", B), Bind("UIStart", Start), Bind("UISelect", Back), Bind("UIMoreInfo", Y),
				Bind("UIPageUp", LB), Bind("UIPageDown", RB), Bind("UICameraEnable", R3),
				Bind("UIHorizontal", LeftX, AxisRange.Full), Bind("UIHorizontal", DRight), Bind("UIHorizontal", DLeft, AxisRange.Positive, Pole.Negative),
				Bind("UIVertical", LeftY, AxisRange.Full), Bind("UIVertical", DUp), Bind("UIVertical", DDown, AxisRange.Positive, Pole.Negative));

			// The garage's camera: mouse while UICameraEnable is held, the right stick on every pad layout.
			DefineMapFor(KeyboardPlayers, ControllerType.Mouse, "Garage", "Default", false, Bind("GarageCameraX", MouseX, AxisRange.Full));
			foreach (string layout in new[] { "GamepadA", "GamepadB", "GamepadC" })
				DefineMap(ControllerType.Joystick, "Garage", layout, false, Bind("GarageCameraX", RightX, AxisRange.Full));

			DefineMapFor(KeyboardPlayers, ControllerType.Keyboard, "Spectator", "Default", false,
				Bind("SpectatorTargetNext", KeyCode.E), Bind("SpectatorTargetPrev", KeyCode.Q),
				Bind("SpectatorTarget1", KeyCode.Alpha1), Bind("SpectatorTarget2", KeyCode.Alpha2),
				Bind("SpectatorTarget3", KeyCode.Alpha3), Bind("SpectatorTarget4", KeyCode.Alpha4),
				Bind("SpectatorCameraNext", KeyCode.C), Bind("SpectatorCameraPrev", KeyCode.Z),
				Bind("SpectatorCamera1", KeyCode.F1), Bind("SpectatorCamera2", KeyCode.F2), Bind("SpectatorCamera3", KeyCode.F3),
				Bind("SpectatorHideUI", KeyCode.H), Bind("SpectatorPause", KeyCode.Escape));
			DefineMap(ControllerType.Joystick, "Spectator", "Default", false,
				Bind("SpectatorTargetNext", RB), Bind("SpectatorTargetPrev", LB), Bind("SpectatorCameraNext", DRight),
				Bind("SpectatorCameraPrev", DLeft), Bind("SpectatorHideUI", Y), Bind("SpectatorPause", Start));
		}

		static void Pad(string layout, int boost, int left, int right, int leftSpecial, int rightSpecial, int shoulder, int back)
		{
			DefineMap(ControllerType.Joystick, "Default", layout, layout == "GamepadA",
				Bind("MoveX", LeftX, AxisRange.Full), Bind("MoveZ", LeftY, AxisRange.Full),
				Bind("PanCameraX", RightX, AxisRange.Full), Bind("PanCameraY", RightY, AxisRange.Full),
				Bind("Boost", boost), Bind("UseWeaponLeft", left), Bind("UseWeaponRight", right),
				Bind("UseWeaponLeftSpecial", leftSpecial), Bind("UseWeaponRightSpecial", rightSpecial),
				Bind("UseWeaponShoulder", shoulder), Bind("UseWeaponBack", back), Bind("LockOn", R3),
				Bind("PrevTarget", DLeft), Bind("NextTarget", DRight), Bind("OpenMenu", Start));
		}
	}
}
