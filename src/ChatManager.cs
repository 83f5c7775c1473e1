/*
 * Drives the chat input panel and the message bubbles. Update toggles the panel with Enter, and
 * while typing it lets the arrow keys replace the field text from ChatHistoryManager. EndInput
 * records the text, then either handles the debug command or raises ChatInputEndEvent, and finally
 * refocuses the field through StartInput. ShowChat routes incoming messages to the system bubble
 * or to a seat's bubble, with different display times.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Events;

public class ChatManager : MonoBehaviour
{
    #region 类定义

    [Serializable]
    public class TChatEvent : UnityEvent<string, string>
    {
    }

    /// <summary>
    /// History is static, so every ChatManager shares one list and one cursor. StartInput puts the
    /// cursor one past the last entry.
    /// </summary>
    private class ChatHistoryManager
    {
        private static List<string> m_HistoryWords = new List<string>();
        private static int m_HistoryIndex = -1;

        public static int HistoryMaxSize { get; set; }

        public static void StartInput()
        {
            m_HistoryIndex = m_HistoryWords.Count;
        }

        public static string UpdateHistoryInput(string currentText)
        {
            if (m_HistoryWords.Count == 0)
            {
                return string.Empty;
            }

            // Up first stores unseen non-empty text, then steps back with wraparound. With 3
            // entries and the cursor at 3, (3+2)%3 gives entry 2, and from 0 it wraps to 2. If the
            // text was just stored, the count is 4 and (3+3)%4 still gives entry 2.
            if (Input.GetKeyUp(KeyCode.UpArrow))
            {
                //如果是相同的指令，那么只往上滚历史记录，不加入历史记录列表
                if (!string.IsNullOrEmpty(currentText) && !m_HistoryWords.Contains(currentText))
                {
                    m_HistoryWords.Add(currentText);
                }
                m_HistoryIndex = (m_HistoryIndex + m_HistoryWords.Count - 1) % m_HistoryWords.Count;
                return m_HistoryWords[m_HistoryIndex];
            }

            if (Input.GetKeyUp(KeyCode.DownArrow))
            {
                m_HistoryIndex = (m_HistoryIndex + 1) % m_HistoryWords.Count;
                return m_HistoryWords[m_HistoryIndex];
            }

            // An empty result means no arrow key was released this frame, and Update then leaves
            // the field alone.
            return string.Empty;
        }

        public static void AddHistory(string words)
        {
            if (string.IsNullOrEmpty(words))
            {
                return;
            }

            //不能有重复的
            int index = m_HistoryWords.IndexOf(words);
            if (index != -1)
            {
                m_HistoryWords.RemoveAt(index);
            }

            while (m_HistoryWords.Count >= HistoryMaxSize)
            {
                m_HistoryWords.RemoveAt(0);
            }
            m_HistoryWords.Add(words);
        }
    }

    #endregion

    #region 属性 & 序列化

    public TChatEvent ChatInputEndEvent;
    public ChatBubble[] UserBubbles;
    public ChatBubble SystemBubble;
    public UnityEngine.UI.InputField ChatInput;
    public Animator ChatInputAnimator;
    public GameObject OpenChatBtnObj;

    public bool IsInput { get; private set; }

    public bool EnableChat
    {
        get
        {
            return m_IsEnable;
        }
        set
        {
            if(m_IsEnable != value)
            {
                m_IsEnable = value;
                OpenChatBtnObj.SetActive(m_IsEnable);
            }
        }
    }

    public float SystemTime = 5;
    public float NormalTime = 3;

    #endregion

    #region 成员

    private string m_ChatReceiver = string.Empty;

    private bool m_IsEnable = true;

    #endregion

    #region 公有

    private void Update()
    {
        if(!m_IsEnable)
        {
            return;
        }

        if (Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.KeypadEnter))
        {
            // Enter while typing sends the text. With an empty field EndInput returns early, so
            // the panel stays open.
            if (IsInput)
            {
                EndInput();
            }
            else
            {
                OnBtnOpenChatClick();
            }
        }

        if (IsInput)
        {
            string text = ChatHistoryManager.UpdateHistoryInput(ChatInput.text);
            if (!string.IsNullOrEmpty(text))
            {
                ChatInput.text = text;
                ChatInput.MoveTextEnd(false);
            }
        }
    }

    private void EndInput()
    {
        var text = ChatInput.text;
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        ChatHistoryManager.AddHistory(text);

        ChatInput.text = string.Empty;
        // The receiver is reset before the event fires, so listeners here get an empty receiver.
        m_ChatReceiver = string.Empty;       

        // The debug.fps command is matched case-insensitively and shows timing figures in the
        // first user bubble instead of being sent. FPS comes from the current frame's deltaTime
        // alone.
        if (text.ToLower().Equals("debug.fps"))
        {//专属命令，显示fps
            float fps = 1f / Time.deltaTime;
            float sysTime = (float)(DateTime.Now - Process.GetCurrentProcess().StartTime).TotalSeconds;
            UserBubbles[0].ShowChat(string.Format("FPS:{0:F0}\nSysTime:{1:F3}\nRealTime:{2:F3}\nUnScaleTime:{3:F3}", fps, sysTime, Time.realtimeSinceStartup, Time.unscaledTime), NormalTime);
        }
        else if(ChatInputEndEvent != null)
        {            
            ChatInputEndEvent.Invoke(m_ChatReceiver, text);
        }

        StartInput();
    }

    private void StartInput()
    {
        ChatInput.text = string.Empty;
        ChatInput.ActivateInputField();
        ChatInput.Select();
        ChatHistoryManager.StartInput();
    }

    public void ShowChat(GameBase.TSeatType sender, GameBase.TChatInfo info)
    {
        ChatBubble bubble = null;
        float showTime = 0f;
        if(info.m_Type == GameBase.TChatType.ctSystem)
        {//系统消息并不区分发送者。
            bubble = SystemBubble;
            showTime = SystemTime;
        }
        else
        {
            // The seat enum value is used directly as the bubble array index.
            bubble = UserBubbles[(int)sender];
            showTime = NormalTime;
        }
        if (bubble != null)
        {
            bubble.ShowChat(info.m_Content, showTime);
        }
        else
        {
            DebugWrapper.LogError("Show Chat Error! Sender is Null: " + sender);
        }
    }

    public void OnInputValueChanged(string value)
    {
    }

    public void OnBtnOpenChatClick()
    {
        ChatInputAnimator.SetTrigger("Open");
        IsInput = true;
        OpenChatBtnObj.SetActive(false);
        StartInput();
    }

    public void OnBtnCloseChatClick()
    {
        ChatInputAnimator.SetTrigger("Close");
        IsInput = false;
        OpenChatBtnObj.SetActive(true);
    }

    public void OnBtnSendClick()
    {
        EndInput();
    }

    #endregion

    #region 私有

    private void Start()
    {
        // The shared history limit is set here, and AddHistory trims against it.
        ChatHistoryManager.HistoryMaxSize = 30;
    }

    #endregion
}
