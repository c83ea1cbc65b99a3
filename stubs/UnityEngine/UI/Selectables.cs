// Stand-in for UnityEngine.UI selectables (Selectable, Navigation, Button, Slider, InputField) (Unity UI): selection, navigation, click and value events.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode;
        public Selectable selectOnUp, selectOnDown, selectOnLeft, selectOnRight;
        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }

    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        [SerializeField] bool m_Interactable = true;
        public Navigation navigation = Navigation.defaultNavigation;
        public Graphic targetGraphic;

        public bool interactable
        {
            get => m_Interactable;
            set
            {
                m_Interactable = value;
                var es = EventSystem.current;
                if (!value && es != null && es.currentSelectedGameObject == gameObject) es.SetSelectedGameObject(null);
            }
        }

        // False when this or an enabled CanvasGroup above it is not interactable.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable) return false;
            }
            return true;
        }

        // Explicit targets, or else the best interactable Selectable that way, scored as Unity's FindSelectable does.
        public virtual Selectable FindSelectableOnLeft() => Find(navigation.selectOnLeft, Vector3.left, Navigation.Mode.Horizontal);
        public virtual Selectable FindSelectableOnRight() => Find(navigation.selectOnRight, Vector3.right, Navigation.Mode.Horizontal);
        public virtual Selectable FindSelectableOnUp() => Find(navigation.selectOnUp, Vector3.up, Navigation.Mode.Vertical);
        public virtual Selectable FindSelectableOnDown() => Find(navigation.selectOnDown, Vector3.down, Navigation.Mode.Vertical);

        Selectable Find(Selectable explicitTarget, Vector3 localDir, Navigation.Mode axis)
        {
            var mode = navigation.mode;
            if (mode == Navigation.Mode.Explicit) return explicitTarget;
            if (mode != Navigation.Mode.Automatic && mode != axis) return null;
            // From the middle of this rect's edge on that side to the other rect's centre: how far along that way over the squared distance.
            Vector3 dir = transform.rotation * localDir, pos = transform.TransformPoint(Centre(this) + Vector3.Scale(Size(this), localDir * 0.5f));
            Selectable best = null;
            float bestScore = 0f;
            foreach (var s in Object.AllLive<Selectable>())
            {
                if (s == this || !s.IsActive() || !s.IsInteractable() || s.navigation.mode == Navigation.Mode.None) continue;
                Vector3 v = s.transform.TransformPoint(Centre(s)) - pos;
                float dot = Vector3.Dot(dir, v);
                if (dot <= 0f) continue;
                float score = dot / v.sqrMagnitude;
                if (score > bestScore) { bestScore = score; best = s; }
            }
            return best;
        }

        static Vector3 Centre(Selectable s) => s.transform is RectTransform r ? (Vector3)(r.rect.position + r.rect.size * 0.5f) : Vector3.zero;
        static Vector3 Size(Selectable s) => s.transform is RectTransform r ? (Vector3)r.rect.size : Vector3.zero;

        public virtual void OnMove(AxisEventData eventData)
        {
            Selectable next = null;
            switch (eventData.moveDir)
            {
                case MoveDirection.Left: next = FindSelectableOnLeft(); break;
                case MoveDirection.Right: next = FindSelectableOnRight(); break;
                case MoveDirection.Up: next = FindSelectableOnUp(); break;
                case MoveDirection.Down: next = FindSelectableOnDown(); break;
            }
            if (next != null && next.IsActive()) eventData.selectedObject = next.gameObject;
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            // Any mouse button selects here, while Unity's Selectable returns at once unless the
            // left button was pressed and also moves its selection-state transition.
            if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }

        /// <summary>
        /// These four are empty in the stub; in Unity they update the hover and selection state
        /// that drives the targetGraphic transition.
        /// </summary>
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        void Press() { if (IsActive() && IsInteractable()) m_OnClick.Invoke(); }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) Press(); }
        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();
        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
        public bool wholeNumbers { get => m_WholeNumbers; set { m_WholeNumbers = value; Set(m_Value); } }
        public virtual float value { get => m_Value; set => Set(value); }

        // A left-to-right slider: left/right step it by a tenth of its range (1 with whole numbers) unless explicit
        // navigation leads that way; up/down navigate.
        float stepSize => m_WholeNumbers ? 1f : (m_MaxValue - m_MinValue) * 0.1f;
        public override Selectable FindSelectableOnLeft() => navigation.mode == Navigation.Mode.Automatic ? null : base.FindSelectableOnLeft();
        public override Selectable FindSelectableOnRight() => navigation.mode == Navigation.Mode.Automatic ? null : base.FindSelectableOnRight();

        public override void OnMove(AxisEventData eventData)
        {
            bool left = eventData.moveDir == MoveDirection.Left;
            if (!IsActive() || !IsInteractable() || !left && eventData.moveDir != MoveDirection.Right
                || (left ? FindSelectableOnLeft() : FindSelectableOnRight()) != null) base.OnMove(eventData);
            else Set(m_Value + (left ? -stepSize : stepSize));
        }

        // Clamps (and rounds if wholeNumbers); onValueChanged fires only when the stored value changes.
        void Set(float input, bool sendCallback = true)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) m_OnValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable, ISubmitHandler, IUpdateSelectedHandler
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = "";
        [SerializeField] int m_CharacterLimit;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] Text m_TextComponent;
        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        [field: NonSerialized] public bool isFocused { get; private set; }

        public int characterLimit
        {
            get => m_CharacterLimit;
            set { m_CharacterLimit = Math.Max(0, value); text = m_Text; }
        }

        // The Text that shows the field's text.
        public Text textComponent { get => m_TextComponent; set { m_TextComponent = value; text = m_Text; } }

        // Cut to characterLimit (0 = no limit); shown on the textComponent.
        public string text
        {
            get => m_Text;
            set
            {
                // Unity's InputField also fires onValueChanged when the text changes; this stub
                // has no such event and only applies the limit.
                string v = value ?? "";
                if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
                m_Text = v;
                if (m_TextComponent != null) m_TextComponent.text = v;
            }
        }

        [NonSerialized] string m_OriginalText;

        public void ActivateInputField()
        {
            // Focus is taken at once here, with no textComponent needed; Unity's InputField
            // returns without a textComponent that has a font, and defers the focus to its next
            // LateUpdate.
            if (!IsActive() || !IsInteractable() || isFocused) return;
            isFocused = true;
            m_OriginalText = m_Text;
        }

        // Ending an edit fires onEndEdit with the text.
        public void DeactivateInputField()
        {
            if (!isFocused) return;
            isFocused = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        // Selecting focuses the field, deselecting ends the edit.
        public override void OnSelect(BaseEventData eventData) => ActivateInputField();
        public override void OnDeselect(BaseEventData eventData) => DeactivateInputField();
        public virtual void OnSubmit(BaseEventData eventData) => ActivateInputField();

        // A press selects the field whatever its navigation, and starts the edit.
        public override void OnPointerDown(PointerEventData eventData)
        {
            // Unity's InputField acts only for the left button and with a textComponent set; here
            // any button selects the field.
            if (!IsActive() || !IsInteractable()) return;
            EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            OnSelect(eventData);
        }

        // While editing, the field takes the keys (the input module then sends no move or submit): Return ends the
        // edit, Escape ends it with the text it had on focus.
        public virtual void OnUpdateSelected(BaseEventData eventData)
        {
            // Typed characters are never inserted in this stub: only Escape, Return and
            // KeypadEnter are read, while Unity's InputField edits its text from the keyboard
            // events it receives.
            if (!isFocused) return;
            if (Input.GetKeyDown(KeyCode.Escape)) text = m_OriginalText;
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) DeactivateInputField();
            eventData.Use();
        }
    }
}
