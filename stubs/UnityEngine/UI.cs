// Stand-in for the Unity engine: Canvas, CanvasGroup and UnityEngine.UI (Graphic, Text, Image, RawImage, Selectable, Button, Toggle, Slider, InputField, ScrollRect, LayoutElement). Nothing is drawn: each holds what it would show.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Empty in this stub; Unity's Canvas carries settings such as renderMode, sortingOrder and
    /// scaleFactor.
    /// </summary>
    public class Canvas : Behaviour { }

    public class CanvasGroup : Component
    {
        [SerializeField] float m_Alpha = 1;
        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        [SerializeField] float m_FillAmount = 1;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        // A click (the host's `tap`): calls onClick when the button is active and interactable.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // eventData is ignored, so a click from any pointer button counts; Unity's Button
            // reacts only to the left button and also honours interactable being off on a parent
            // CanvasGroup.
            if (IsActive() && interactable) m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }

        // A click (the host's `tap`): flips isOn when the toggle is active and interactable.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // As with Button, the pointer button is not checked here, while Unity's Toggle acts on
            // left clicks only.
            if (IsActive() && interactable) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1;
        [SerializeField] float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public float minValue { get { return m_MinValue; } set { if (m_MinValue != value) { m_MinValue = value; Set(m_Value); } } }
        public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value); } } }
        public virtual float value { get { return m_Value; } set { Set(value); } }

        void Set(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == v) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        // No layout is computed here: the position is kept as set (1 = top, 0 = bottom).
        public float verticalNormalizedPosition = 1;
    }

    public class LayoutElement : MonoBehaviour
    {
        public float preferredHeight = -1;
    }
}
