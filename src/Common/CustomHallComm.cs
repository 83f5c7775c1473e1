/*
 * Extends the hall message handling with custom user-info parsing and a not-enough-money notice.
 * User info is parsed into a GameUserInfoMsg and merged into a cached or new character. The money
 * message becomes a recharge guide passed to the delegate.
 */
using UnityEngine;
using System.Collections.Generic;
using GameBase;
using Defines;

namespace Common
{
public class CustomHallComm : HallCommBase
{
	public static void analyzeCustomPlayerInfo(ref GameUserInfoMsg chr, List<string> strList)
    {
		chr.Parse(strList, 0);
    }

	//[PH_USERINFO][playername][isban][DISPLAYID][LEVEL][XP][REGUID][UCLOGIN][UCID][UCNAME]
	protected override void didReceiveUserInfo(List<string> strList, long receivedTimeTicks)
	{
		// Field 1 holds the player name; a cached character is reused, otherwise a fresh reset one
		// is built.
		TCharacterBase chr = m_CommDataBase.getRefChrByUserName(strList[1]);

		if (chr == null)
		{
			chr = new TCharacterBase();
			chr.reset();
		}
        GameUserInfoMsg userMsg = new GameUserInfoMsg();

        analyzeCustomPlayerInfo(ref userMsg, strList);

        chr.UpdateByGameUserInfoMsg(userMsg);

		// Called for found and newly built characters alike.
		m_CommDataBase.m_UserList.add(chr);
	}

	protected void didNotEnoughMoney(List<string> strList, long receivedTimeTicks)
	{
		TGuideMessage msg;
		msg = default(TGuideMessage);
		msg.reset();
		msg.type = TGuideMessageType.gmRechargeGuide;
		msg.message = strList[1];
		if (m_DelegateBase != null)
		{
			m_DelegateBase.didReceiveGuideMessageInHall(msg);
		}
	}

	protected override void registerMsgProcs()
	{
		base.registerMsgProcs ();
		if (m_Dispatcher != null)
		{
			// The base handlers are registered first; this handler is added only when a dispatcher
			// exists.
			m_Dispatcher.registerMsgProc("<sh_NotEnough_Money>", didNotEnoughMoney, DispatchMessage.TChannel.chDefault);
		}
	}
}
}
