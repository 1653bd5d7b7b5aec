// Stand-in for Unity's UI controls (Selectable, Button, Toggle, Scrollbar, Dropdown, InputField): values and events, no input handling of their own.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;
        public float colorMultiplier, fadeDuration;

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = Color.white,
                    highlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f),
                    pressedColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 1f),
                    disabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f),
                    colorMultiplier = 1f,
                    fadeDuration = 0.1f
                };
            }
        }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public ColorBlock colors = ColorBlock.defaultColorBlock;

        // The control that has the (single) UI selection, as the event system would hold it.
        internal static Selectable selected;

        /// <summary>
        /// Only the field is read; Unity's version also returns false when a parent CanvasGroup
        /// disallows interaction.
        /// </summary>
        public bool IsInteractable() { return interactable; }
        public virtual void Select() { selected = this; }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on;

        public bool isOn
        {
            get { return on; }
            set { if (on == value) return; on = value; onValueChanged.Invoke(on); }
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        public ScrollEvent onValueChanged = new ScrollEvent();
        float val;

        public float value
        {
            get { return val; }
            set { float v = Mathf.Clamp01(value); if (v == val) return; val = v; onValueChanged.Invoke(val); }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        public DropdownEvent onValueChanged = new DropdownEvent();
        public Text captionText;
        public List<OptionData> options = new List<OptionData>();
        int val;

        // As in Unity, setting the value does nothing while there are no options.
        public int value
        {
            get { return val; }
            set
            {
                if (options.Count == 0) return;
                int v = Mathf.Clamp(value, 0, options.Count - 1);
                if (v == val) return;
                val = v;
                RefreshShownValue();
                onValueChanged.Invoke(val);
            }
        }

        // As in Unity, the caption shows the value's option from the start.
        void Start() { RefreshShownValue(); }

        public void RefreshShownValue()
        {
            if (captionText != null)
                captionText.text = options.Count > 0 ? options[Mathf.Clamp(val, 0, options.Count - 1)].text : "";
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChange { get { return onValueChanged; } }
        public int characterLimit;
        string textValue = "";

        public bool isFocused { get; private set; }

        public string text
        {
            get { return textValue; }
            set
            {
                string v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == textValue) return;
                textValue = v;
                onValueChanged.Invoke(textValue);
            }
        }

        /// <summary>
        /// Here isFocused becomes true at once, even on an inactive or non-interactable field;
        /// Unity sets it on the field's next update and only when the field is active and
        /// interactable.
        /// </summary>
        public void ActivateInputField() { isFocused = true; }
    }
}
