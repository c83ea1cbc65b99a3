// Stand-in for Rewired.InputMapper and Rewired.Integration.UnityUI.RewiredStandaloneInputModule (Rewired input library): rebinding by listening for the next pressed element.
using System;

namespace Rewired
{
    public sealed class InputMapper
    {
        public enum Status { Idle, Listening }

        public sealed class Options
        {
            public float timeout = 5f;
            public bool ignoreMouseXAxis = true, ignoreMouseYAxis = true, allowAxes = true, allowButtons = true;
        }

        public sealed class Context
        {
            public int actionId { get; set; }
            public AxisRange actionRange { get; set; }
            public ControllerMap controllerMap { get; set; }
            public ActionElementMap actionElementMapToReplace { get; set; }
        }

        public class EventData { public InputMapper inputMapper { get; internal set; } }
        public sealed class InputMappedEventData : EventData { public ActionElementMap actionElementMap { get; internal set; } }
        public sealed class StoppedEventData : EventData { }
        public sealed class CanceledEventData : EventData { }
        public sealed class TimedOutEventData : EventData { }

        public Options options { get; set; } = new Options();
        public Status status { get; private set; }
        public float timeRemaining { get; private set; }
        public Context mappingContext { get; private set; }

        public event Action<InputMappedEventData> InputMappedEvent;
        public event Action<StoppedEventData> StoppedEvent;
        public event Action<CanceledEventData> CanceledEvent;
        public event Action<TimedOutEventData> TimedOutEvent;

        public bool Start(Context context)
        {
            if (status == Status.Listening) Stop();
            if (context?.controllerMap == null) return false;
            mappingContext = context;
            timeRemaining = options.timeout;
            status = Status.Listening;
            ReInput.listening.Add(this);
            return true;
        }

        public void Stop()
        {
            if (status != Status.Listening) return;
            CanceledEvent?.Invoke(new CanceledEventData { inputMapper = this });
            End();
        }

        void End()
        {
            status = Status.Idle;
            ReInput.listening.Remove(this);
            StoppedEvent?.Invoke(new StoppedEventData { inputMapper = this });
        }

        // Each frame after sampling: bind the first element that crossed 0.5 this frame, or count down on the unscaled clock.
        internal void Tick()
        {
            var map = mappingContext.controllerMap;
            var c = map.controller;
            foreach (var e in c.cur.Keys)
            {
                bool axis = c.axes.Contains(e);
                float v = c.Value(e, false);
                if (Math.Abs(v) < 0.5f || Math.Abs(c.Value(e, true)) >= 0.5f) continue;
                if (axis ? !options.allowAxes || c.type == ControllerType.Mouse && (e == 0 && options.ignoreMouseXAxis || e == 1 && options.ignoreMouseYAxis) : !options.allowButtons) continue;
                var range = mappingContext.actionRange == AxisRange.Full && axis ? AxisRange.Full : !axis || v > 0 ? AxisRange.Positive : AxisRange.Negative;
                var pole = mappingContext.actionRange == AxisRange.Negative ? Pole.Negative : Pole.Positive;
                var aem = mappingContext.actionElementMapToReplace;
                if (aem != null && aem.controllerMap == map && map.elements.Contains(aem))
                {
                    aem.actionId = mappingContext.actionId;
                    aem.elementIdentifierId = e;
                    aem.axisRange = range;
                    aem.axisContribution = pole;
                }
                else aem = map.CreateElementMap(mappingContext.actionId, e, range, pole);
                InputMappedEvent?.Invoke(new InputMappedEventData { inputMapper = this, actionElementMap = aem });
                End();
                return;
            }
            timeRemaining = Math.Max(0f, timeRemaining - UnityEngine.Time.unscaledDeltaTime);
            if (timeRemaining > 0f) return;
            TimedOutEvent?.Invoke(new TimedOutEventData { inputMapper = this });
            End();
        }
    }
}

namespace Rewired.Integration.UnityUI
{
    // Only the type is used by the game.
    public class RewiredStandaloneInputModule : UnityEngine.EventSystems.PointerInputModule { }
}
