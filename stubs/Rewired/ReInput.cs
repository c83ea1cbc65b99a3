// Stand-in for Rewired.ReInput (Rewired input library): players, controllers, action registry; sampled each frame from the engine loop.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    public enum ControllerType { Keyboard = 0, Mouse = 1, Joystick = 2, Custom = 20 }
    public enum UpdateLoopType { Update = 0, FixedUpdate = 1, OnGUI = 2 }
    public enum AxisRange { Full = 0, Positive = 1, Negative = 2 }
    public enum Pole { Positive = 0, Negative = 1 }
    public enum InputActionEventType
    {
        Update, ButtonPressed, ButtonJustPressed, ButtonReleased, ButtonJustReleased,
        NegativeButtonPressed, NegativeButtonJustPressed, NegativeButtonJustReleased,
        AxisActive, AxisInactive, AxisRawActive, AxisRawInactive
    }

    public sealed class InputAction
    {
        public int id { get; internal set; }
        public string name { get; internal set; }
        public string descriptiveName { get; internal set; }
    }

    public static class ReInput
    {
        internal static List<Player> allPlayers = new List<Player>();
        internal static List<Controller> allControllers = new List<Controller>();
        internal static List<InputAction> actions = new List<InputAction>();
        internal static List<InputMapper> listening = new List<InputMapper>();
        internal static int nextJoystickId, nextMapId;
        internal static long activitySeq;

        static ReInput()
        {
            StandIn.EngineLoop.PreUpdate += Tick;
            StandIn.EngineLoop.Resetting += Init;
            Init();
        }

        public static PlayerHelper players { get; } = new PlayerHelper();
        public static ControllerHelper controllers { get; } = new ControllerHelper();
        public static MappingHelper mapping { get; } = new MappingHelper();

        // Fresh players 0..3 and the system player, each with its keyboard and mouse maps; keyboard and mouse go to the
        // players the host names (RewiredInput.AssignKeyboardAndMouse).
        internal static void Init()
        {
            listening.Clear();
            allControllers.Clear();
            allPlayers.Clear();
            nextJoystickId = 0;
            activitySeq = 0;
            for (int i = 0; i < 4; i++) allPlayers.Add(new Player(i, "Player" + i));
            allPlayers.Add(new Player(StandIn.RewiredInput.SystemPlayerId, "System"));
            var kb = new Keyboard();
            var mouse = new Mouse();
            allControllers.Add(kb);
            allControllers.Add(mouse);
            foreach (var p in allPlayers)
            {
                p.controllers.maps.LoadDefaultMaps(kb);
                p.controllers.maps.LoadDefaultMaps(mouse);
            }
            StandIn.RewiredInput.AssignKeyboardAndMouse(StandIn.RewiredInput.keyboardPlayers);
        }

        internal static void Tick()
        {
            foreach (var c in allControllers) c.Sample();
            foreach (var m in listening.ToArray()) m.Tick();
            foreach (var p in allPlayers.ToArray()) p.RaiseEvents();
        }

        internal static int ActionId(string name)
        {
            foreach (var a in actions) if (a.name == name) return a.id;
            return -1;
        }

        public sealed class PlayerHelper
        {
            public Player GetPlayer(int playerId) => allPlayers.FirstOrDefault(p => p.id == playerId);
            public IList<Player> GetPlayers() => GetPlayers(false);
            public IList<Player> GetPlayers(bool includeSystemPlayer) =>
                allPlayers.Where(p => includeSystemPlayer || p.id != StandIn.RewiredInput.SystemPlayerId).ToList();
            public Player GetSystemPlayer() => GetPlayer(StandIn.RewiredInput.SystemPlayerId);
        }

        public sealed class ControllerHelper
        {
            public IEnumerable<Controller> Controllers => allControllers.ToArray();
            public Keyboard Keyboard => allControllers.OfType<Keyboard>().FirstOrDefault();
            public Mouse Mouse => allControllers.OfType<Mouse>().FirstOrDefault();
            public Controller GetLastActiveController() => Controller.LastActive(allControllers);
            public ControllerType GetLastActiveControllerType() => GetLastActiveController()?.type ?? ControllerType.Keyboard;
            public bool GetAnyButtonDown() => allControllers.Any(c => c.GetAnyButtonDown());
        }

        public sealed class MappingHelper
        {
            public InputAction GetAction(string actionName) => actions.FirstOrDefault(a => a.name == actionName);
        }
    }
}
