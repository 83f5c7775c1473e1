/*
 * Processes chat text. It removes inline `{\\...}` markup, reads a value from such markup, detects
 * keyword chats with a 60-second cooldown, and builds or parses messages that start with a fixed
 * prefix. The keyword cooldown is kept in static fields, so it is shared by every caller for the
 * whole process. UnityEngine.Time.time supplies the clock, which ties keyword detection to a
 * running Unity player.
 */
using GameBase;
using System;
using System.Collections.Generic;


namespace GameBase
{
	public class TGameChat
	{
		public enum TKKKChatType
		{
			None=0,
			KK=1,
			Bomb=2
		}

	    private const string Begin_Tag = "{\\\\";
	    private const string End_Tag = "{//}";
	    private const string tag_end_tag = "}";
	    private const string Font_Style_Tag = "style";
	    private const string icon_tag = "icon";
	    private const string anchor_tag = "anchor";
	    public const string PlayerName_Tag = "playername";
	    private const string EqualSign = "=";

		private const string csKK = "kk";
		private const string csBomb = "炸弹";

	    public static string TranslateChat(string ChatText)
	    {
	        return $"<color=#00FF00>{FilterFormat(ChatText)}</color>";
	    }

		/// <summary>
		/// End tags are removed everywhere first. Each remaining begin tag is then cut through the
		/// next "}". For example, "hi{\\style=b}there" becomes "hithere". An unclosed begin tag
		/// stops the loop and stays in the text.
		/// </summary>
		public static string FilterFormat(string ChatText)
		{
			var rst = ChatText;
			int indBegin = -1;
			rst = rst.Replace(End_Tag,"");
			while((indBegin = rst.IndexOf(Begin_Tag)) >= 0)
			{
				int indEnd = rst.IndexOf("}",indBegin);
				if(indEnd < 0)
				{
					break;
				}
				rst = rst.Remove(indBegin,(indEnd-indBegin+1));
			}

			return rst;
		}

	    /// <summary>
	    /// parse {\\key=value} to get value
	    /// </summary>
	    /// <param name="prop">key</param>
	    /// <returns>failed:null</returns>
	    public static string ParseProperty(string text,string prop)
	    {
	        // Only the first occurrence is used. For example, in "a{\\icon=5}b" with prop "icon"
	        // the value ends at the next "}" and "5" is returned.
	        string kv = Begin_Tag + $"{prop}=";
	        string vEnd = "}";
	        int kb = text.IndexOf(kv);
	        if(kb < 0)
	        {
	            return null;
	        }
	        int vEndInd = text.IndexOf(vEnd,kb);
	        if(vEndInd < 0)
	        {
	            return null;
	        }
	        int vb = kb + kv.Length;
	        int len = vEndInd - vb;
	        return text.Substring(vb,len);
	    }

		/// <summary>
		/// The cooldown state is shared by all callers. It is only ever set by a match, never
		/// cleared.
		/// </summary>
		private static float m_LastKKKTime = 0;
		private static bool m_IsLastKKK = false;
		public static TKKKChatType DoKKKChat(TChatInfo chatInfo)
		{
			if(chatInfo.m_Type != TChatType.ctCommon || string.IsNullOrEmpty(chatInfo.m_Content))
			{
				return TKKKChatType.None;
			}
			TKKKChatType ret = TKKKChatType.None;
			// Only chats between different names qualify. The source seat must be from 0 up to
			// minPlayerCount, exclusive. The target seat may also be -1.
			if(chatInfo.m_SrcName != chatInfo.m_DestName && chatInfo.m_SrcSeatIndex >= 0 && chatInfo.m_SrcSeatIndex < TOnlineGameInfos.instance().minPlayerCount
				&& chatInfo.m_DestSeatIndex >= -1 && chatInfo.m_DestSeatIndex < TOnlineGameInfos.instance().minPlayerCount)
			{
				var nowTm = UnityEngine.Time.time;
				// Within 60 seconds of the last match, nothing is detected and the cooldown is not
				// extended.
				if(m_IsLastKKK && nowTm - m_LastKKKTime <= csKKKTimeLengthS)
				{
				}
				else
				{

					// Matching ignores case. "kk" is checked before the bomb keyword, so a message
					// containing both counts as KK.
					var cnt = chatInfo.m_Content.ToLower();
					bool isKKK = false;
					// The check is >= 0, so a keyword anywhere in the message, including at the
					// very start, counts.
					if(cnt.IndexOf(csKK) >= 0)
					{
						isKKK = true;
						ret = TKKKChatType.KK;
					}
					else if(cnt.IndexOf(csBomb) >= 0)
					{
						isKKK = true;
						ret = TKKKChatType.Bomb;
					}
					if(isKKK)
					{
						m_LastKKKTime = nowTm;
						m_IsLastKKK = true;
					}
				}
			}
			return ret;
		}




	    private const float csKKKTimeLengthS = 60.0f;
	    public static readonly string headerTrashTalk = "<tt@>";

	    public static string BuildTrashTalkMsg(string id)
	    {
	        return headerTrashTalk + id;
	    }
	    /// <summary>
	    /// 解析是否是发言消息
	    /// </summary>
	    /// <param name="chatInfo"></param>
	    /// <param name="trashTalkInfo"></param>
	    /// <returns></returns>
	    public static bool TryParseTrashTalk(TChatInfo chatInfo,out TTrashTalkInfo trashTalkInfo)
	    {
	        // The prefix is stripped and the rest is kept as content. On no match a new empty info
	        // is still returned through the out parameter.
	        if(chatInfo.m_Content.StartsWith(headerTrashTalk))
	        {
	            trashTalkInfo = new TTrashTalkInfo();
	            trashTalkInfo.content = chatInfo.m_Content.Substring(headerTrashTalk.Length);
	            trashTalkInfo.serverSeatIndex = chatInfo.m_SrcSeatIndex;
	            trashTalkInfo.srcName = chatInfo.m_SrcName;
	            return true;
	        }
	        trashTalkInfo = new TTrashTalkInfo();
	        return false;
	    }

	}
}
