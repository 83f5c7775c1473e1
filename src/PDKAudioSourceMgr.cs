/*
 * Audio manager for this game. Effects play on the inherited m_SystemAudio and voice lines on
 * m_PlayerAudio. Voiced clips come from a DialectManager created in Awake, so the voice methods
 * depend on Awake having run. Most play methods pass back the float that playOneShot returns.
 */
using UnityEngine;
using ChinesePokerAI;
using GameBase;
using Components;
using Components.Card;

public class PDKAudioSourceMgr : AudioSourceMgr
{
	/// <summary>
	/// Handed to the base class through the GetPlayerAudioSource override.
	/// </summary>
	public AudioSource m_PlayerAudio;

    [Header("出牌相关")]
	public AudioClip m_DealCardClip;
	/// <summary>
	/// playThrowingCards indexes this array with 0 to 2, so it needs at least three clips.
	/// </summary>
	public AudioClip[] m_PlayingCardsClips;
	public AudioClip m_BaoPaiClip;
	public AudioClip m_CardSortClip;
	public AudioClip m_AddMoneyClip;

    [Header("牌局音效")]
    public AudioClip m_SpringEffectClip;			//春天成功音效
	public AudioClip m_ChipsMovingClip;			//筹码移动音效
	public AudioClip m_BombClip;					//炸弹变筹码时音效
	public AudioClip m_AirPlaneClip;				//飞机筹码音效
	public AudioClip m_LightningClip;			    //天关成功音效
	public AudioClip m_MoneyChangedClip;			//赢得金额统计时音效
	public AudioClip m_WonClip;				    //赢音效
	public AudioClip m_LoseClip;					//输音效

	DialectManager m_DialectManager;    

    protected override AudioSource GetPlayerAudioSource()
    {
        return m_PlayerAudio;
    }

    /// <summary>
    /// Hides the base instance(). The `as` cast gives null if the shared instance is not this
    /// subclass.
    /// </summary>
    new public static PDKAudioSourceMgr instance()
    {
        return AudioSourceMgr.instance() as PDKAudioSourceMgr;
    }

    protected override void Awake()
    {
        base.Awake();
        m_DialectManager = new DialectManager();
    }

    #region NON CARD
    //播放报牌
    public float playBaoPai()
    {
        return playOneShot(m_SystemAudio, m_BaoPaiClip);
    }

    //播放炸弹加钱声效
    public float playBombAddMoney()
    {
        return playOneShot(m_SystemAudio, m_AddMoneyClip);
    }
    //理牌音效
    public float playCardSort()
    {
        return playOneShot(m_SystemAudio, m_CardSortClip);
    }

    public void playCardWarnEffect(int lastCardCount)
    {
        // Sets a volume floor of 1.5 divided by the cards left: 3 cards give 0.5, and 1 card gives
        // 1.5, which Unity clamps to 1. The volume is only ever raised here, never lowered.
        float tmp = 1.5f / lastCardCount;
        if (m_BackgroundAudio.volume < tmp) {
            m_BackgroundAudio.volume = tmp;
        }
    }

    //播放筹码升起音效
    public float playBalanceChipsMoving()
    {
        return playOneShot(m_SystemAudio, m_ChipsMovingClip);
    }

    //播放筹码改变音效
    public float playMoneyChanged()
    {
        return playOneShot(m_SystemAudio, m_MoneyChangedClip);
    }
    #endregion

    #region cards
    //发牌声效
    public void playDealCard()
    {
        playOneShot(m_SystemAudio, m_DealCardClip);
    }

    public void stopPlayDealCard()
    {
        // Stops the whole system source, which also cuts off any other effect playing on it.
        this.m_SystemAudio.Stop();
    }

    /// <summary>
    /// Has the deal-finished callback's signature; its arguments are ignored and it only stops the
    /// deal sound.
    /// </summary>
    public void onDealCardFinish(CardListObject cards, CardListObject newCards, ICardsLayout layout)
    {
        stopPlayDealCard();
    }
    //播放甩牌声效
    public float playThrowingCards(TSeatType st, int cardCount)
    {
        // Picks a clip by card count: 1 card uses clip 0, 2 to 5 use clip 1, and 6 or more use
        // clip 2.
        int idx = 0;
        if (cardCount > 5) { idx = 2; } 
        else if (cardCount > 1) { idx = 1; }

        return playOneShot(m_SystemAudio, m_PlayingCardsClips[idx]);
    }
    #endregion

    //输赢声效
    public float playWonLose(bool isWon)
    {
        AudioClip wonLoseClip = null;
        if (isWon)
        {
            wonLoseClip = m_WonClip;
        }
        else
        {
            wonLoseClip = m_LoseClip;
        }
        return playOneShot(m_SystemAudio, wonLoseClip);
    }

    //播放春天赢声效
    public float playSpringEffect()
    {
        return playOneShot(m_SystemAudio, m_SpringEffectClip);
    }

    //播放报剩余牌数声音
    public float playRemainCardCountSpeaking(TSeatType st, TSex sx, string regionID)
    {
        // BaoPian is listed in AudioCount, so one of two variants plays at random.
        return playOneShot(m_PlayerAudio, m_DialectManager.getAudio(sx, regionID, DialectManager.AudioName.BaoPian));
    }

    //播放牌型对应的效果，牌型包括炸弹，飞机...
    public float playCardsCombEffect(TSeatType st, TCardCombination comb)
    {
        float duration = 0;

        // Only bombs and the two airplane combinations have an effect. Every other combination
        // plays nothing and returns 0.
        switch (comb)
        {
            case TCardCombination.cbBomb:
                duration = playOneShot(m_SystemAudio, m_BombClip);
                break;

            case TCardCombination.cbTriplesOfWing:
            case TCardCombination.cbTriples:
                duration = playOneShot(m_SystemAudio, m_AirPlaneClip);
                break;
        }

        return duration;
    }

    //播放炸弹出牌特效
    public void playCardsBombEffect(TSeatType st)
    {
        playOneShot(m_SystemAudio, m_BombClip);
    }

    //播放飞机出牌特效
    public void playCardsTriplesEffect(TSeatType st)
    {
        playOneShot(m_SystemAudio, m_AirPlaneClip);
    }


    //播放天关出牌特效
    public void playLightningEffect(TSeatType st)
    {
        playOneShot(m_SystemAudio, m_LightningClip);
    }

    // 播放赢的声音文字
    public void playWinSound(TSex sex, string regionID)
    {
        playOneShot(m_PlayerAudio, m_DialectManager.getAudio(sex,regionID, DialectManager.AudioName.Win));
    }

    //报牌声音
    public void playBaoPaiSound(TSex sex, string regionID)
    {
        playOneShot(m_PlayerAudio, m_DialectManager.getAudio(sex, regionID, DialectManager.AudioName.BaoPai));
    }

    //播放出牌音效
    public void playOutCardSound(TSex sex, string regionID, TCardCombination cardType, TCardNo keyCardNo)
    {
        // getCardAudio can return null when it finds no name or no clip; the null is passed to
        // playOneShot.
        playOneShot(m_PlayerAudio, m_DialectManager.getCardAudio(sex, regionID, cardType, keyCardNo));
    }

    public void playXianHuaQuickly(TSex sex, string regionID)
    {
        playOneShot(m_PlayerAudio, m_DialectManager.getAudio(sex, regionID, DialectManager.AudioName.KKK));
    }

    public void XianHuaZhaDan(TSex sex, string regionID)
    {
        playOneShot(m_PlayerAudio, m_DialectManager.getAudio(sex, regionID, DialectManager.AudioName.Bomb));
    }

    public override float playTrashTalk(TSex sex, string regionID, string talkId)
    {
        // Talk clips are loaded from the "XianHua" subfolder of the region. The clip must exist,
        // because its length is read right after playing it.
        var clip = m_DialectManager.getAudio(sex, regionID, "XianHua/" + talkId);
        playOneShot(m_PlayerAudio, clip);
        return clip.length;
    }

    public override float getTrashTalkDuration(TSex sex, string regionId, string talkId)
    {
        // Loads the clip only to read its length. "XianHua/" names are not in AudioCount, so this
        // gives the same clip that playTrashTalk plays.
        return m_DialectManager.getAudio(sex, regionId, "XianHua/" + talkId).length;
    }
}
