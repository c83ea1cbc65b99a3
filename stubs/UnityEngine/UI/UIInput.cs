// Stand-in driver for Unity UI input (no Unity counterpart): lets the host or a test click, move and type as a player would.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace StandIn
{
    public static class UIInput
    {
        static GameObject hovered;
        static UIInput() { EngineLoop.Resetting += () => hovered = null; }

        static List<GameObject> Chain(GameObject go)
        {
            var list = new List<GameObject>();
            for (var t = go != null ? go.transform : null; t != null; t = t.parent) list.Add(t.gameObject);
            return list;
        }

        // Like Unity, nothing reaches the UI while no EventSystem is enabled (EventSystem.current is null).
        // Moves the pointer onto go: pointer exit to objects left, pointer enter to objects entered (the object and its parents).
        public static void Hover(GameObject go)
        {
            if (EventSystem.current == null) return;
            var data = new PointerEventData(EventSystem.current) { pointerEnter = go };
            List<GameObject> before = Chain(hovered), after = Chain(go);
            foreach (var o in before) if (!after.Contains(o)) ExecuteEvents.Execute<IPointerExitHandler>(o, data, (h, d) => h.OnPointerExit((PointerEventData)d));
            hovered = go;
            foreach (var o in after) if (!before.Contains(o)) ExecuteEvents.Execute<IPointerEnterHandler>(o, data, (h, d) => h.OnPointerEnter((PointerEventData)d));
        }

        // A left click on go: hover, press (selects the pressed Selectable, or clears a selection elsewhere), then click (Button.onClick).
        // The mouse becomes Rewired's last active controller first, as its button press is read before the UI's events.
        public static void Click(GameObject go)
        {
            var es = EventSystem.current;
            if (es == null) return;
            RewiredInput.Used(RewiredInput.Mouse);
            Hover(go);
            var data = new PointerEventData(es) { pointerEnter = go };
            if (ExecuteEvents.GetEventHandler<ISelectHandler>(go) != es.currentSelectedGameObject) es.SetSelectedGameObject(null, data);
            data.pointerPress = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown((PointerEventData)d));
            ExecuteEvents.ExecuteHierarchy<IPointerClickHandler>(go, data, (h, d) => h.OnPointerClick((PointerEventData)d));
        }

        // Navigation from the current selection (explicit targets or nearest Selectable that way).
        public static void Move(MoveDirection direction)
        {
            var es = EventSystem.current;
            if (es == null) return;
            var data = new AxisEventData(es) { moveDir = direction };
            ExecuteEvents.Execute<IMoveHandler>(es.currentSelectedGameObject, data, (h, d) => h.OnMove((AxisEventData)d));
        }

        // Selects the field, replaces its text and ends the edit, so onValueChanged and onEndEdit fire.
        public static void Type(InputField field, string text)
        {
            var es = EventSystem.current;
            if (es == null || !field.IsActive() || !field.IsInteractable()) return;
            es.SetSelectedGameObject(field.gameObject);
            field.ActivateInputField();
            field.text = text;
            field.DeactivateInputField();
        }
    }
}
