/*
 * Shows chat bubbles over seats. Each chat model reaching UpdateModel is dropped if it is a
 * consortia or group message; otherwise its content is translated and handed to PopupChat.
 * PopupChat then drops system messages and messages with neither a source nor a destination name,
 * and pops the bubble for the sender's seat for ChatTime seconds.
 */
using GameBase;
using Fashion;
using Components;

public class BubbleManager : ModelingViewInTime<TChatInfo>
{
    public float ChatTime = 3.0f;
    public Bubble[] GameBubbles;
    public Bubble[] ChatBubbles;

    /// <summary>
    /// Turns on every game bubble and each non-null chat bubble at startup, so Popup can later show
    /// them.
    /// </summary>
    private void Awake()
    {
        foreach (var b in this.GameBubbles) {
            b.gameObject.SetActive(true);
        }

        foreach(var b in ChatBubbles) {
            if(b == null || b.gameObject == null) {
                continue;
            }
            b.gameObject.SetActive(true);
        }
    }

    public void PopupChat(TSeatType st, TChatInfo info)
    {
        if (info.m_Type == TChatType.ctSystem) { return; }
        if(string.IsNullOrEmpty(info.m_SrcName) && string.IsNullOrEmpty(info.m_DestName)) { return; }

        //显示气泡.
        if (st != null && ChatBubbles[(int)st] != null) {
            // The seat enum value is used directly as the ChatBubbles index, so the array must be
            // ordered like TSeatType.
            ChatBubbles[(int)st].Popup(info.m_Content, ChatTime);
        }
    }

    protected override void UpdateModel(TChatInfo model, ref float timeTaken)
    {
        if (model.m_Type == TChatType.ctConsortia || model.m_Type == TChatType.ctGroup) {
            return;
        }
        //zh-tw translate
        model.m_Content = TGameChat.TranslateChat(model.m_Content);
        // The sender's view index is cast to a seat type, so it must already be relative to the
        // local view.
        PopupChat((TSeatType)model.m_SrcViewIndex, model);
    }
}
