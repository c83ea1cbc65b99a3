// Stand-in for Rewired.Player (Rewired input library): actions read through the player's enabled maps, input event delegates.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    public class Player
    {
        sealed class Listener
        {
            public Action<InputActionEventData> callback;
            public UpdateLoopType loop;
            public InputActionEventType type;
            public string action;
        }

        readonly List<Listener> listeners = new List<Listener>();

        internal Player(int id, string name)
        {
            this.id = id;
            this.name = name;
            descriptiveName = name;
            controllers = new ControllerHelper(this);
        }

        public int id { get; }
        public string name { get; }
        public string descriptiveName { get; set; }
        public bool isPlaying { get; set; } = true;
        public ControllerHelper controllers { get; }

        // Strongest positive and negative contribution to an action over the enabled maps of enabled controllers.
        void Eval(int actionId, bool prev, out float pos, out float neg)
        {
            pos = neg = 0;
            if (!isPlaying || actionId < 0) return;
            foreach (var m in controllers.maps.list)
            {
                if (!m.enabled || !m.controller.enabled || !controllers.list.Contains(m.controller)) continue;
                foreach (var e in m.elements)
                {
                    if (e.actionId != actionId) continue;
                    float v = e.Apply(m.controller.Value(e.elementIdentifierId, prev));
                    if (v > pos) pos = v;
                    if (-v > neg) neg = -v;
                }
            }
        }

        internal float Axis(int actionId, bool prev)
        {
            Eval(actionId, prev, out float p, out float n);
            return p > n ? p : n > p ? -n : 0f;
        }

        internal bool Button(int actionId, bool prev, bool negative = false)
        {
            Eval(actionId, prev, out float p, out float n);
            return (negative ? n : p) >= 0.5f;
        }

        public bool GetButton(int actionId) => Button(actionId, false);
        public bool GetButtonDown(int actionId) => Button(actionId, false) && !Button(actionId, true);
        public bool GetButtonUp(int actionId) => !Button(actionId, false) && Button(actionId, true);
        public bool GetNegativeButton(int actionId) => Button(actionId, false, true);
        public bool GetNegativeButtonDown(int actionId) => Button(actionId, false, true) && !Button(actionId, true, true);
        public bool GetNegativeButtonUp(int actionId) => !Button(actionId, false, true) && Button(actionId, true, true);
        public float GetAxis(int actionId) => Axis(actionId, false);
        /// <summary>
        /// Here this returns the same value as GetAxis, unlike Rewired, where GetAxis applies the
        /// Input Behavior's sensitivity, dead zone and smoothing and GetAxisRaw does not.
        /// </summary>
        public float GetAxisRaw(int actionId) => Axis(actionId, false);

        public bool GetButton(string actionName) => GetButton(ReInput.ActionId(actionName));
        public bool GetButtonDown(string actionName) => GetButtonDown(ReInput.ActionId(actionName));
        public bool GetButtonUp(string actionName) => GetButtonUp(ReInput.ActionId(actionName));
        public float GetAxis(string actionName) => GetAxis(ReInput.ActionId(actionName));

        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, string actionName) =>
            AddInputEventDelegate(callback, updateLoop, InputActionEventType.Update, actionName);
        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, string actionName) =>
            listeners.Add(new Listener { callback = callback, loop = updateLoop, type = eventType, action = actionName });

        public void RemoveInputEventDelegate(Action<InputActionEventData> callback) =>
            listeners.RemoveAll(l => l.callback == callback);

        // Called once a frame after the controllers were sampled (every update loop type is raised there).
        internal void RaiseEvents()
        {
            foreach (var l in listeners.ToArray())
            {
                int a = ReInput.ActionId(l.action);
                // an error in a handler is logged and the others still run, as Unity does for a script's error
                try { if (listeners.Contains(l) && Fires(l, a)) l.callback(new InputActionEventData(this, a, l.action, l.type, l.loop)); }
                catch (Exception e) { UnityEngine.Debug.LogException(e); }
            }
        }

        bool Fires(Listener l, int a)
        {
            switch (l.type)
            {
                case InputActionEventType.Update: return true;
                case InputActionEventType.ButtonPressed: return GetButton(a);
                case InputActionEventType.ButtonJustPressed: return GetButtonDown(a);
                case InputActionEventType.ButtonReleased: return !GetButton(a);
                case InputActionEventType.ButtonJustReleased: return GetButtonUp(a);
                case InputActionEventType.NegativeButtonPressed: return GetNegativeButton(a);
                case InputActionEventType.NegativeButtonJustPressed: return GetNegativeButtonDown(a);
                case InputActionEventType.NegativeButtonJustReleased: return GetNegativeButtonUp(a);
                case InputActionEventType.AxisActive: return GetAxis(a) != 0f;
                case InputActionEventType.AxisInactive: return GetAxis(a) == 0f;
                case InputActionEventType.AxisRawActive: return GetAxisRaw(a) != 0f;
                case InputActionEventType.AxisRawInactive: return GetAxisRaw(a) == 0f;
            }
            return false;
        }

        public sealed class ControllerHelper
        {
            readonly Player player;
            internal readonly List<Controller> list = new List<Controller>();

            internal ControllerHelper(Player player)
            {
                this.player = player;
                maps = new MapHelper(player);
            }

            public MapHelper maps { get; }
            public IEnumerable<Controller> Controllers => list.ToArray();
            public IList<Joystick> Joysticks => list.OfType<Joystick>().ToList();
            public int joystickCount => list.OfType<Joystick>().Count();
            public bool ContainsController(Controller controller) => list.Contains(controller);

            // A joystick brings a copy of every map defined for joysticks; keyboard and mouse maps stay loaded whether or
            // not the player holds them (read only while it does).
            public void AddController(Controller controller, bool removeFromOtherPlayers)
            {
                if (controller == null || list.Contains(controller)) return;
                if (removeFromOtherPlayers)
                    foreach (var p in ReInput.allPlayers) p.controllers.RemoveController(controller);
                list.Add(controller);
                if (controller.type == ControllerType.Joystick) maps.LoadDefaultMaps(controller);
            }

            public bool RemoveController(Controller controller)
            {
                if (controller?.type == ControllerType.Joystick) maps.list.RemoveAll(m => m.controller == controller);
                return list.Remove(controller);
            }

            public sealed class MapHelper
            {
                readonly Player player;
                internal readonly List<ControllerMap> list = new List<ControllerMap>();

                internal MapHelper(Player player) { this.player = player; }

                public ControllerMap GetMap(ControllerType type, int controllerId, string categoryName, string layoutName) =>
                    list.FirstOrDefault(m => m.controllerType == type && m.controllerId == controllerId && m.categoryName == categoryName && m.layoutName == layoutName);

                public void SetMapsEnabled(bool state, string categoryName) => SetMapsEnabled(state, categoryName, null);
                public void SetMapsEnabled(bool state, string categoryName, string layoutName)
                {
                    foreach (var m in list)
                        if (m.categoryName == categoryName && (layoutName == null || m.layoutName == layoutName)) m.enabled = state;
                }

                internal void LoadDefaultMaps(Controller c)
                {
                    list.RemoveAll(m => m.controller == c);
                    foreach (var d in StandIn.RewiredInput.definitions)
                        if (d.type == c.type && d.For(player)) list.Add(new ControllerMap(player, c, d));
                }
            }
        }
    }

    public struct InputActionEventData
    {
        internal InputActionEventData(Player player, int actionId, string actionName, InputActionEventType eventType, UpdateLoopType updateLoop)
        {
            this.player = player;
            this.actionId = actionId;
            this.actionName = actionName;
            this.eventType = eventType;
            this.updateLoop = updateLoop;
        }

        public Player player { get; }
        public int actionId { get; }
        public string actionName { get; }
        public InputActionEventType eventType { get; }
        public UpdateLoopType updateLoop { get; }
        public float GetAxis() => player.GetAxis(actionId);
    }
}
