/*
 * Wraps an InputField so it highlights on pointer down, returns to its recorded colour and trims
 * surrounding whitespace when editing ends, and exposes trimmed Text and an IsValid check; Init
 * must run first because it records the default colour and registers the listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using GameBase.EngineImport;

namespace Components.Login
{
    [System.Serializable]
    public class TInputItem
    {
        public InputField InputFieldItem;


        private Color m_DefaultInputColor;
        /// <summary>
        /// 输入框点击背景高亮颜色
        /// </summary>
        public Color InputColor = new Color(1f, 0.96f, 0.7f, 1f);

        /// <summary>
        /// The select action goes straight to an EventTrigger on the field; pointer down is handled
        /// here.
        /// </summary>
        public void Init(UnityAction<BaseEventData> action)
        {
            m_DefaultInputColor = InputFieldItem.image.color;
            InputFieldItem.onEndEdit.AddListener(DoEndEdit);
            UnityImport.AddUIEventTrigger(InputFieldItem.gameObject, EventTriggerType.Select, action);
            UnityImport.AddUIEventTrigger(InputFieldItem.gameObject, EventTriggerType.PointerDown, OnPointerDownEvent);
        }

        public void OnPointerDownEvent(BaseEventData eventData)
        {
            InputFieldItem.image.color = InputColor;
        }

        /// <summary>
        /// Reads the current text, so whitespace typed during an edit counts until onEndEdit trims
        /// it; a field of only spaces becomes empty and invalid once trimmed.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return !string.IsNullOrEmpty(Text);
            }
        }

        private void DoEndEdit(string value)
        {
            InputFieldItem.image.color = m_DefaultInputColor;
            TextTrim();
        }

        private void TextTrim()
        {
            if (InputFieldItem.text == null)
            {
                return;
            }

            string str = InputFieldItem.text.Trim();
            // Writes back only when trimming changed something, e.g. " abc " becomes "abc" while
            // "abc" is left as is.
            if (!GameBase.SysImport.strIsEqual(str, InputFieldItem.text))
            {
                InputFieldItem.text = str;
            }
        }

        public string Text
        {

            get
            {
                return InputFieldItem.text;
            }
            // Setting Text trims at once, so reading it back may differ from the assigned value.
            set
            {
                InputFieldItem.text = value;
                TextTrim();
            }
        }


    }
}
