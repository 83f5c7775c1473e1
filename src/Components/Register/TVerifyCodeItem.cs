/*
 * SetData takes each fetched code and shows its picture only when the fetch succeeded. Ending an
 * edit writes the typed text into that data and passes it to the verify delegate, whose answer
 * lands in the base's SetCheckResult. Clear resets text, status and hint but keeps the data, so
 * HasCode and Token still reflect the last fetch.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GameBase;

namespace Components.Register
{
    /// <summary>
    /// The picture check code: shows the fetched picture, sends the typed code with it to its
    /// check, and keeps the token the check answers.
    /// </summary>
    [System.Serializable]
    public class TVerifyCodeItem : TCheckItem
    {
        public RawImage CodeImage;
        public Button BtnRefresh;
        public GameObject CodePanel;

        TCodeData m_Data;
        TVerifyCodeDelegate m_VerifyDelegate;

        public void Init(TVerifyCodeDelegate verifyDelegate, UnityAction refreshAction)
        {
            m_VerifyDelegate = verifyDelegate;
            // Null is fine here: the override below never calls the base check delegate, while
            // base Init still reads the colour and adds the listeners.
            base.Init(null);
            BtnRefresh.onClick.AddListener(refreshAction);
        }

        protected override void OnSubmitEvent(string text)
        {
            InputFieldItem.image.color = m_DefaultInputColor;
            text = (text != null) ? text.Trim() : text;
            InputFieldItem.text = text;
            // Before any SetData there is nothing to verify against, so the item fails at once
            // with the refresh hint.
            if (m_Data == null)
            {
                SetCheckResult(DoStatus.Fail, GameMsgBase.csRegRefreshCodeError);
                return;
            }
            m_Data.code = text;
            m_IsCheckValid = DoStatus.Doing;
            m_VerifyDelegate(m_Data, SetCheckResult);
        }

        public bool HasCode
        {
            get { return m_Data != null && m_Data.isSucc; }
        }

        public string Token
        {
            get { return m_Data != null ? m_Data.token : null; }
        }

        public void SetData(TCodeData data)
        {
            m_Data = data;
            CodeImage.texture = data.isSucc ? data.texture : null;
            if (!data.isSucc)
            {
                SetInvalidHint(GameMsgBase.csRegRefreshCodeError);
            }
        }

        public void Clear()
        {
            InputFieldItem.text = string.Empty;
            m_IsCheckValid = DoStatus.None;
            SetInvalidHint(string.Empty);
        }

        public void SetIsUp(bool isUp)
        {
            if (CodePanel != null)
            {
                CodePanel.SetActive(isUp);
            }
        }
    }
}
