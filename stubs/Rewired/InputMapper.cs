// Stand-in for Rewired.InputMapper and Rewired.Integration.UnityUI.RewiredStandaloneInputModule (Rewired input library): rebinding by listening for the next pressed element; menu actions to UI events.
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
                // The element is bound without looking for other bindings that already use it,
                // unlike Rewired's InputMapper, which can check for conflicts and raise
                // ConflictFoundEvent before binding.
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
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.EventSystems;

    // Unity's StandaloneInputModule fed by Rewired players: each frame an update event to the selected object (an
    // InputField that is editing uses it), else a move from the players' UIHorizontal/UIVertical (on press, then
    // repeated while held), else submit/cancel on UISubmit/UICancel. Pointer input comes from StandIn.UIInput.
    public class RewiredStandaloneInputModule : PointerInputModule
    {
        public int[] rewiredPlayerIds = { 0 };
        public bool useAllRewiredGamePlayers, useRewiredSystemPlayer;
        public string horizontalAxis = "UIHorizontal", verticalAxis = "UIVertical", submitButton = "UISubmit", cancelButton = "UICancel";
        public float inputActionsPerSecond = 10f, repeatDelay = 0.5f;

        float prevActionTime;
        Vector2 lastMove;
        int consecutiveMoveCount;

        List<Player> Players()
        {
            var list = new List<Player>();
            if (useAllRewiredGamePlayers) list.AddRange(ReInput.players.GetPlayers());
            else foreach (int id in rewiredPlayerIds) { var p = ReInput.players.GetPlayer(id); if (p != null) list.Add(p); }
            if (useRewiredSystemPlayer) list.Add(ReInput.players.GetSystemPlayer());
            return list;
        }

        /// <summary>
        /// Process raises no mouse or touch events, unlike Unity's StandaloneInputModule, whose
        /// Process also handles pointer input after navigation.
        /// </summary>
        public override void Process()
        {
            GameObject selected = eventSystem.currentSelectedGameObject;
            var data = new BaseEventData(eventSystem);
            ExecuteEvents.Execute<IUpdateSelectedHandler>(selected, data, (h, d) => h.OnUpdateSelected(d));
            // Move, submit and cancel go out here whether or not eventSystem.sendNavigationEvents
            // is set, unlike Unity's StandaloneInputModule, which sends them only while that flag
            // is true.
            if (data.used || SendMove()) return;
            selected = eventSystem.currentSelectedGameObject;
            if (selected == null) return;
            data = new BaseEventData(eventSystem);
            var players = Players();
            if (players.Exists(p => p.GetButtonDown(submitButton))) ExecuteEvents.Execute<ISubmitHandler>(selected, data, (h, d) => h.OnSubmit(d));
            if (players.Exists(p => p.GetButtonDown(cancelButton))) ExecuteEvents.Execute<ICancelHandler>(selected, data, (h, d) => h.OnCancel(d));
        }

        bool SendMove()
        {
            float x = 0f, y = 0f;
            bool xDown = false, yDown = false;
            int h = ReInput.ActionId(horizontalAxis), v = ReInput.ActionId(verticalAxis);
            foreach (var p in Players())
            {
                x += p.GetAxisRaw(h);
                y += p.GetAxisRaw(v);
                xDown |= p.GetButtonDown(h) || p.GetNegativeButtonDown(h);
                yDown |= p.GetButtonDown(v) || p.GetNegativeButtonDown(v);
            }
            if (xDown) x = Math.Sign(x);
            if (yDown) y = Math.Sign(y);
            if (Math.Abs(x) < 1e-5f && Math.Abs(y) < 1e-5f) { consecutiveMoveCount = 0; return false; }

            float time = Time.realtimeSinceStartup;
            bool similarDir = x * lastMove.x + y * lastMove.y > 0f;
            bool allow = xDown || yDown || time > prevActionTime + (similarDir && consecutiveMoveCount == 1 ? repeatDelay : 1f / inputActionsPerSecond);
            if (!allow) return false;
            // dead zone 0.6, then the stronger axis gives the direction
            var axis = new AxisEventData(eventSystem) { moveDir = x * x + y * y < 0.36f ? MoveDirection.None
                : Math.Abs(x) > Math.Abs(y) ? (x > 0 ? MoveDirection.Right : MoveDirection.Left) : (y > 0 ? MoveDirection.Up : MoveDirection.Down) };
            if (axis.moveDir == MoveDirection.None) { consecutiveMoveCount = 0; return false; }
            ExecuteEvents.Execute<IMoveHandler>(eventSystem.currentSelectedGameObject, axis, (m, d) => m.OnMove((AxisEventData)d));
            if (!similarDir) consecutiveMoveCount = 0;
            consecutiveMoveCount++;
            prevActionTime = time;
            lastMove = new Vector2(x, y);
            return axis.used;
        }
    }
}
