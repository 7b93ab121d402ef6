// Stand-in for UnityEngine.UI (Unity UI): Slider, Scrollbar, Dropdown, InputField and ScrollRect.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        float m_MinValue;
        float m_MaxValue = 1f;
        float m_Value;
        RectTransform m_FillRect;
        RectTransform m_HandleRect;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue
        {
            get { return m_MinValue; }
            set
            {
                if (m_MinValue != value)
                {
                    m_MinValue = value;
                    Set(m_Value);
                    UpdateVisuals();
                }
            }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                if (m_MaxValue != value)
                {
                    m_MaxValue = value;
                    Set(m_Value);
                    UpdateVisuals();
                }
            }
        }

        public float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        public float normalizedValue
        {
            get
            {
                if (Math.Abs(m_MaxValue - m_MinValue) < 1e-6f)
                {
                    return 0f;
                }
                return Clamp((value - m_MinValue) / (m_MaxValue - m_MinValue), 0f, 1f);
            }
            set { this.value = m_MinValue + (m_MaxValue - m_MinValue) * Clamp(value, 0f, 1f); }
        }

        public RectTransform fillRect
        {
            get { return m_FillRect; }
            set
            {
                m_FillRect = value;
                UpdateVisuals();
            }
        }

        public RectTransform handleRect
        {
            get { return m_HandleRect; }
            set
            {
                m_HandleRect = value;
                UpdateVisuals();
            }
        }

        static float Clamp(float v, float min, float max)
        {
            return v < min ? min : v > max ? max : v;
        }

        void Set(float input)
        {
            float v = Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == v)
            {
                return;
            }
            m_Value = v;
            UpdateVisuals();
            onValueChanged.Invoke(v);
        }

        // Left to right: the fill spans up to the value, the handle sits on it.
        void UpdateVisuals()
        {
            float n = normalizedValue;
            if (m_FillRect != null)
            {
                m_FillRect.anchorMin = new Vector2(0f, 0f);
                m_FillRect.anchorMax = new Vector2(n, 1f);
            }
            if (m_HandleRect != null)
            {
                m_HandleRect.anchorMin = new Vector2(n, 0f);
                m_HandleRect.anchorMax = new Vector2(n, 1f);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        float m_Value;

        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        public RectTransform handleRect { get; set; }
        public Direction direction { get; set; }

        /// <summary>
        /// The handle is never moved here, unlike Unity's scrollbar, which places handleRect's
        /// anchors from the value.
        /// </summary>
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = value < 0f ? 0f : value > 1f ? 1f : value;
                if (m_Value != v)
                {
                    m_Value = v;
                    onValueChanged.Invoke(v);
                }
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }

            public OptionData(string text, Sprite image)
            {
                this.text = text;
                this.image = image;
            }

            public string text { get; set; }
            public Sprite image { get; set; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        List<OptionData> m_Options = new List<OptionData>();
        int m_Value;

        /// <summary>
        /// No option list opens on click in this stub; template and itemText are only stored.
        /// </summary>
        public RectTransform template { get; set; }
        public Text captionText { get; set; }
        public Text itemText { get; set; }
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        public List<OptionData> options
        {
            get { return m_Options; }
            set
            {
                m_Options = value;
                RefreshShownValue();
            }
        }

        // Clamped to the options' range; listeners hear only real changes.
        public int value
        {
            get { return m_Value; }
            set
            {
                int v = value < 0 || m_Options.Count == 0 ? 0 : value > m_Options.Count - 1 ? m_Options.Count - 1 : value;
                if (m_Value == v)
                {
                    return;
                }
                m_Value = v;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }

        public void RefreshShownValue()
        {
            if (captionText == null)
            {
                return;
            }
            if (m_Options.Count == 0)
            {
                captionText.text = string.Empty;
                return;
            }
            int i = m_Value < 0 ? 0 : m_Value > m_Options.Count - 1 ? m_Options.Count - 1 : m_Value;
            captionText.text = m_Options[i].text ?? string.Empty;
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        string m_Text = string.Empty;

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public string text
        {
            get { return m_Text; }
            // No line-type, character-limit or content validation is applied here as in Unity; the
            // text is stored as given.
            set
            {
                string v = value ?? string.Empty;
                if (m_Text == v)
                {
                    return;
                }
                m_Text = v;
                onValueChanged.Invoke(m_Text);
            }
        }
    }

    /// <summary>
    /// Settings only: content never scrolls and the scrollbars are not linked to it, unlike Unity.
    /// </summary>
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public bool inertia { get; set; } = true;
        public float decelerationRate { get; set; } = 0.135f;
        public float scrollSensitivity { get; set; } = 1f;
        public Scrollbar horizontalScrollbar { get; set; }
        public Scrollbar verticalScrollbar { get; set; }
        public ScrollbarVisibility horizontalScrollbarVisibility { get; set; }
        public ScrollbarVisibility verticalScrollbarVisibility { get; set; }
        public float horizontalScrollbarSpacing { get; set; }
        public float verticalScrollbarSpacing { get; set; }
    }
}
