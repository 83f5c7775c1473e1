/*
 * Init must run first: it keeps the check delegate, reads the field's resting colour and hooks
 * pointer-down and end-edit. Ending an edit restores that colour, trims the text, marks the status
 * Doing and calls the check with SetCheckResult, which stores the answer's status and hint.
 */
using GameBase.EngineImport;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Components.Register
{
    /// <summary>
    /// One input of the register pages: it highlights on press, trims the text when editing ends
    /// and hands it to its check, whose answer it keeps and shows as a hint.
    /// </summary>
    [System.Serializable]
    public class TCheckItem
    {
        public InputField InputFieldItem;
        public Text HintText;
        /// <summary>
        /// 输入框点击背景高亮颜色
        /// </summary>
        public Color InputColor = new Color(1f, 0.96f, 0.7f, 1f);

        protected DoStatus m_IsCheckValid = DoStatus.None;
        protected Color m_DefaultInputColor;
        CheckValidDelegate m_CheckDelegate;

        public virtual void Init(CheckValidDelegate checkDelegate)
        {
            m_CheckDelegate = checkDelegate;
            // Read once here, so ending an edit always restores the colour the image had at Init.
            m_DefaultInputColor = InputFieldItem.image.color;
            InputFieldItem.onEndEdit.AddListener(OnSubmitEvent);
            UnityImport.AddUIEventTrigger(InputFieldItem.gameObject, EventTriggerType.PointerDown, OnPointerDownEvent);
        }

        public void OnPointerDownEvent(BaseEventData eventData)
        {
            InputFieldItem.image.color = InputColor;
        }

        protected virtual void OnSubmitEvent(string text)
        {
            InputFieldItem.image.color = m_DefaultInputColor;
            // Null passes through; the trimmed text is written back so InputValue returns exactly
            // what the check received.
            text = (text != null) ? text.Trim() : text;
            InputFieldItem.text = text;
            m_IsCheckValid = DoStatus.Doing;
            // If the delegate answers at once, the status is already final when this returns;
            // otherwise IsChecking stays true until it calls back.
            m_CheckDelegate(text, SetCheckResult);
        }

        protected void SetCheckResult(DoStatus status, string hintText)
        {
            m_IsCheckValid = status;
            SetInvalidHint(hintText);
        }

        public void SetInvalidHint(string error)
        {
            if (HintText != null)
            {
                HintText.text = error;
            }
        }

        public string InputValue
        {
            get { return InputFieldItem.text; }
        }

        public bool IsValid
        {
            get { return m_IsCheckValid.IsDone(); }
        }

        public bool IsChecking
        {
            get { return m_IsCheckValid == DoStatus.Doing; }
        }
    }
}
