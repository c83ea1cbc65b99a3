// Stand-in for Rewired controllers and maps (Rewired input library): element states set by StandIn.RewiredInput, per-player map copies.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    public abstract class Controller
    {
        internal Dictionary<int, float> raw = new Dictionary<int, float>(), cur = new Dictionary<int, float>(), prev = new Dictionary<int, float>();
        internal HashSet<int> axes = new HashSet<int>();
        internal long pendingStamp, stamp;

        protected Controller(ControllerType type, int id, string name)
        {
            this.type = type;
            this.id = id;
            this.name = name;
        }

        public ControllerType type { get; }
        public int id { get; }
        public string name { get; }
        public bool enabled { get; set; } = true;

        // Frame start: the states set since the last frame become current.
        internal void Sample()
        {
            prev = cur;
            cur = new Dictionary<int, float>(raw);
            stamp = pendingStamp;
        }

        internal float Value(int elementId, bool previous) =>
            enabled && (previous ? prev : cur).TryGetValue(elementId, out float v) ? v : 0f;

        bool Pressed(int e, bool previous) => !axes.Contains(e) && Value(e, previous) >= 0.5f;
        public bool GetAnyButtonDown() => cur.Keys.Any(e => Pressed(e, false) && !Pressed(e, true));

        internal static Controller LastActive(IEnumerable<Controller> list) =>
            list.Where(c => c.stamp > 0).OrderByDescending(c => c.stamp).FirstOrDefault();
    }

    public sealed class Keyboard : Controller
    {
        internal Keyboard() : base(ControllerType.Keyboard, 0, "Keyboard") { }
    }

    public sealed class Mouse : Controller
    {
        internal Mouse() : base(ControllerType.Mouse, 0, "Mouse") { }
    }

    public sealed class Joystick : Controller
    {
        internal Joystick(int id, string name) : base(ControllerType.Joystick, id, name) { }
    }

    public class ControllerMap
    {
        internal readonly List<ActionElementMap> elements = new List<ActionElementMap>();

        internal ControllerMap(Player player, Controller controller, StandIn.RewiredInput.MapDefinition d)
        {
            id = ReInput.nextMapId++;
            playerId = player.id;
            this.controller = controller;
            categoryName = d.category;
            layoutName = d.layout;
            enabled = d.enabled;
            foreach (var b in d.bindings) elements.Add(new ActionElementMap(this, b.actionId, b.element, b.range, b.contribution));
        }

        public int id { get; }
        public int playerId { get; }
        public Controller controller { get; }
        public ControllerType controllerType => controller.type;
        public int controllerId => controller.id;
        public string categoryName { get; }
        public string layoutName { get; }
        public bool enabled { get; set; }

        public ActionElementMap[] GetElementMapsWithAction(int actionId) => elements.Where(e => e.actionId == actionId).ToArray();
        public bool DeleteElementMap(int elementMapId) => elements.RemoveAll(e => e.id == elementMapId) > 0;

        // Binds an element to an action in this map (used by InputMapper).
        public ActionElementMap CreateElementMap(int actionId, int elementIdentifierId, AxisRange axisRange, Pole axisContribution)
        {
            var e = new ActionElementMap(this, actionId, elementIdentifierId, axisRange, axisContribution);
            elements.Add(e);
            return e;
        }
    }

    public class ActionElementMap
    {
        static int nextId;

        internal ActionElementMap(ControllerMap map, int actionId, int element, AxisRange range, Pole contribution)
        {
            id = nextId++;
            controllerMap = map;
            this.actionId = actionId;
            elementIdentifierId = element;
            axisRange = range;
            axisContribution = contribution;
        }

        public int id { get; }
        public ControllerMap controllerMap { get; }
        public int actionId { get; internal set; }
        public int elementIdentifierId { get; internal set; }
        public AxisRange axisRange { get; internal set; }
        public Pole axisContribution { get; internal set; }
        public string elementIdentifierName => StandIn.RewiredInput.ElementName(controllerMap.controller, elementIdentifierId);

        // A full-axis binding shows in a full-axis field; a half binding in the field of its contribution.
        public bool ShowInField(AxisRange fieldAxisRange) =>
            fieldAxisRange == AxisRange.Full ? axisRange == AxisRange.Full
            : axisRange != AxisRange.Full && (axisContribution == Pole.Positive) == (fieldAxisRange == AxisRange.Positive);

        // The element's raw value as this binding's contribution to its action.
        internal float Apply(float raw)
        {
            float v = axisRange == AxisRange.Full ? raw : axisRange == AxisRange.Positive ? Math.Max(raw, 0f) : Math.Max(-raw, 0f);
            return axisContribution == Pole.Negative ? -v : v;
        }
    }
}
