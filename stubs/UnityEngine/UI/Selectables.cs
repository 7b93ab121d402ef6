// Stand-in for UnityEngine.UI (Unity UI): Selectable, ColorBlock, Button and Toggle.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = new Color(1f, 1f, 1f, 1f),
                    highlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f),
                    pressedColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 1f),
                    disabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f),
                    colorMultiplier = 1f,
                    fadeDuration = 0.1f
                };
            }
        }
    }

    /// <summary>
    /// Transition and colors are only stored, so no tint or sprite swap is applied as in Unity.
    /// </summary>
    public class Selectable : UIBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        public bool interactable { get; set; } = true;
        public Transition transition { get; set; } = Transition.ColorTint;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public Graphic targetGraphic { get; set; }

        protected virtual void Awake()
        {
            if (targetGraphic == null)
            {
                targetGraphic = GetComponent<Graphic>();
            }
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                Press();
            }
        }

        void Press()
        {
            // Only the interactable flag is checked; Unity's IsInteractable also consults parent
            // CanvasGroups.
            if (IsActive() && interactable)
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        bool m_IsOn;

        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value); }
        }

        void Set(bool value)
        {
            if (m_IsOn == value)
            {
                return;
            }
            m_IsOn = value;
            if (graphic != null)
            {
                graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, 0f, true);
            }
            onValueChanged.Invoke(m_IsOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                InternalToggle();
            }
        }

        void InternalToggle()
        {
            if (IsActive() && interactable)
            {
                isOn = !isOn;
            }
        }
    }
}
