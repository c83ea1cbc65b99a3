// The Rewired stand-in's own driving API (not part of Rewired): map data, joysticks, and element states set by the host and tests.
using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

namespace StandIn
{
    public static class RewiredInput
    {
        public const int SystemPlayerId = 9999999;

        public struct Binding
        {
            public int actionId, element;
            public AxisRange range;
            public Pole contribution;
        }

        public sealed class MapDefinition
        {
            public ControllerType type;
            public string category, layout;
            public bool enabled;
            public Binding[] bindings;
            public int[] players; // null: every player holding such a controller
            internal bool For(Player p) => players == null || Array.IndexOf(players, p.id) >= 0;
        }

        // Kept across EngineLoop.Reset, as the input editor's data would be.
        internal static readonly List<MapDefinition> definitions = new List<MapDefinition>();

        public static Rewired.Keyboard Keyboard => ReInput.controllers.Keyboard;
        public static Rewired.Mouse Mouse => ReInput.controllers.Mouse;

        // Names shown by ActionElementMap.elementIdentifierName; the host may replace it.
        public static Func<Controller, int, string> ElementName = (c, id) =>
            c.type == ControllerType.Keyboard ? ((KeyCode)id).ToString()
            : c.type == ControllerType.Mouse ? (id == 0 ? "Mouse Horizontal" : id == 1 ? "Mouse Vertical" : id == 2 ? "Mouse Wheel"
                : id == 3 ? "Left Mouse Button" : id == 4 ? "Right Mouse Button" : "Mouse Button " + (id - 2))
            : "Button " + id;

        // Registers an action (ids in order of definition) and returns its id.
        public static int DefineAction(string name, string descriptiveName = null)
        {
            var a = ReInput.mapping.GetAction(name);
            if (a == null) ReInput.actions.Add(a = new InputAction { id = ReInput.actions.Count, name = name, descriptiveName = descriptiveName ?? name });
            else if (descriptiveName != null) a.descriptiveName = descriptiveName;
            return a.id;
        }

        // A button/half-axis element adding +1 (or -1 with Pole.Negative); AxisRange.Full binds a whole axis.
        public static Binding Bind(string action, int element, AxisRange range = AxisRange.Positive, Pole contribution = Pole.Positive) =>
            new Binding { actionId = DefineAction(action), element = element, range = range, contribution = contribution };
        public static Binding Bind(string action, KeyCode key, Pole contribution = Pole.Positive) =>
            Bind(action, (int)key, AxisRange.Positive, contribution);

        // Defines a map for every controller of the type; every player gets a copy of keyboard and mouse maps, players
        // holding a joystick a copy for it now and on assignment.
        public static void DefineMap(ControllerType type, string category, string layout, bool enabled, params Binding[] bindings) =>
            DefineMapFor(null, type, category, layout, enabled, bindings);

        // The same for the given player ids only (as the input editor assigns maps per player).
        public static void DefineMapFor(int[] players, ControllerType type, string category, string layout, bool enabled, params Binding[] bindings)
        {
            var d = new MapDefinition { type = type, category = category, layout = layout, enabled = enabled, bindings = bindings, players = players };
            definitions.Add(d);
            foreach (var p in ReInput.allPlayers)
                foreach (var c in ReInput.allControllers)
                    if (c.type == type && (type != ControllerType.Joystick || p.controllers.list.Contains(c)) && d.For(p))
                        p.controllers.maps.list.Add(new ControllerMap(p, c, d));
        }

        // Kept across EngineLoop.Reset, as the input editor's data would be; null: every player.
        internal static int[] keyboardPlayers;
        static readonly List<int> excludedFromJoystickAutoAssignment = new List<int>();

        // The players holding the keyboard and mouse (the input editor's "Assign Keyboard/Mouse on Start").
        public static void AssignKeyboardAndMouse(params int[] playerIds)
        {
            keyboardPlayers = playerIds;
            foreach (var p in ReInput.allPlayers)
                foreach (var c in new Controller[] { Keyboard, Mouse })
                    if (playerIds == null || Array.IndexOf(playerIds, p.id) >= 0) p.controllers.AddController(c, false);
                    else p.controllers.RemoveController(c);
        }

        // The players that take no joystick on connection (the input editor's "Exclude from Joystick Auto Assignment").
        public static void ExcludeFromJoystickAutoAssignment(params int[] playerIds)
        {
            excludedFromJoystickAutoAssignment.Clear();
            excludedFromJoystickAutoAssignment.AddRange(playerIds);
        }

        public static void ClearMaps()
        {
            definitions.Clear();
            foreach (var p in ReInput.allPlayers) p.controllers.maps.list.Clear();
        }

        // Connects a joystick and assigns it to the player (-1: auto-assignment, the first of players 0..3 not excluded
        // and without a joystick; -2: none).
        public static Joystick AddJoystick(string name = "Gamepad", int playerId = -1)
        {
            var j = new Joystick(ReInput.nextJoystickId++, name);
            ReInput.allControllers.Add(j);
            var p = playerId == -1 ? ReInput.allPlayers.Find(q => q.id != SystemPlayerId && !excludedFromJoystickAutoAssignment.Contains(q.id)
                && q.controllers.joystickCount == 0) : ReInput.players.GetPlayer(playerId);
            p?.controllers.AddController(j, true);
            return j;
        }

        // Element states take effect at the next frame start (EngineLoop.PreUpdate).
        public static void Press(Controller controller, int element) => Set(controller, element, 1f, false);
        public static void Release(Controller controller, int element) => Set(controller, element, 0f, false);
        public static void SetAxis(Controller controller, int element, float value) => Set(controller, element, value, true);
        public static void Press(KeyCode key) => Press(Keyboard, (int)key);
        public static void Release(KeyCode key) => Release(Keyboard, (int)key);

        // The controller counts as used now (last active), as for a press read at this frame's start.
        internal static void Used(Controller c) => c.stamp = c.pendingStamp = ++ReInput.activitySeq;

        static void Set(Controller c, int element, float value, bool axis)
        {
            if (axis) c.axes.Add(element); else c.axes.Remove(element);
            c.raw.TryGetValue(element, out float old);
            if (value != 0f && value != old) c.pendingStamp = ++ReInput.activitySeq;
            if (value == 0f) c.raw.Remove(element); else c.raw[element] = value;
        }
    }
}
