/*
 * Plays card-game sound effects and dialect voice lines on top of the shared AudioSourceMgr base.
 * Effects go through the base class's system source. Voice clips, resolved by a lazily created
 * PHZDialectManager, go through m_PlayerAudio, which GetPlayerAudioSource also hands to the base
 * class. The static instance accessor casts the base singleton, so callers get null when that
 * singleton is not this subclass.
 */
using Common;
using GameBase;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class PHZAudioSourceMgr : AudioSourceMgr
{
    /// <summary>
    /// String keys naming action clips. The last four constants reuse values of earlier ones, so
    /// they cannot be told apart by value.
    /// </summary>
    public class TActionType
    {
        public const string Chi = "Chi";
        public const string Peng = "Peng";
        public const string Bi = "Bi";
        public const string Ti = "Ti";
        public const string Pao = "Pao";
        public const string Wei = "Wei";
        public const string Hu = "Hu";
        public const string ZiMo = "MoHu";
        public const string HuangZhuang = "HuangPai";

        public const string Sao = "Wei";
        public const string GuoSao = "Wei1";
        public const string KaiDuo = "Pao";
        public const string Saochuan = "Ti";
    }

    [SerializeField]
    private AudioSource m_PlayerAudio;

    protected override AudioSource GetPlayerAudioSource()
    {
        return this.m_PlayerAudio;
    }


    [Header("出牌相关")]
    public AudioClip m_DealCardClip;    //发牌
    public AudioClip m_GetCardClip;     //扫牌
    public AudioClip m_OutCardClip;     //点牌
    public AudioClip m_WinNoneClip;     //胡牌无番
    public AudioClip m_ShowWinPaiClip;     //亮胡牌
    public AudioClip m_ShowBottomClip;     //亮底牌
    public AudioClip m_DragonClip;      //摸到龙
    public AudioClip m_ShowHuXiClip;        //亮胡息
    public AudioClip m_WinMingTangClip;     //亮明堂

    [Header("牌局音效")]
    public AudioClip m_WinCheersClip;      //胜利欢呼声
    public AudioClip[] m_WinSmileClip;      //胜利笑声
    public AudioClip m_CardSortClip;        //整牌声
    public AudioClip m_MoneyChangedClip;    //金币显示
    public AudioClip m_PointerEnterClip;    //悬浮音
    public AudioClip m_PointerExitClip;     //移除悬浮音

    /// <summary>
    /// Only lowers the background source's volume to 0.7 when one is assigned.
    /// </summary>
    public override void startGame()
    {
        if (this.m_BackgroundAudio != null)
        {
            this.m_BackgroundAudio.volume = 0.7f;
        }
    }

    public static PHZAudioSourceMgr instance()
    {
        return AudioSourceMgr.instance() as PHZAudioSourceMgr;
    }

    /// <summary>
    /// Matches by clip name, ignoring case. Returns null for a null or empty array, and the first
    /// element when no name matches, so an unknown name still yields a clip when the first entry is
    /// set.
    /// </summary>
    AudioClip getAudioClip(AudioClip[] clips, string clipName)
    {
        if (clips == null || clips.Length == 0)
        {
            return null;
        }
        foreach (var c in clips)
        {
            if (c != null && GameBase.SysImport.strIsEqualIgnoreCase(clipName, c.name))
            {
                return c;
            }
        }
        return clips[0];
    }

    #region 播放牌局音效
    public float playMoneyChanged()
    {
        return this.playOneShot(m_SystemAudio, m_MoneyChangedClip);
    }

    public float playDealCard()
    {
        return this.playOneShot(m_SystemAudio, m_DealCardClip);
    }

    public float playGetCard()
    {
        return this.playOneShot(m_SystemAudio, m_GetCardClip);
    }

    public float playOutCard()
    {
        return this.playOneShot(m_SystemAudio, m_OutCardClip);
    }

    public float playSortCard()
    {
        return this.playOneShot(m_SystemAudio, m_CardSortClip);
    }

    public float playWinCheers()
    {
        return this.playOneShot(m_SystemAudio, m_WinCheersClip);
    }

    public float playWinSmile(TSex sex)
    {
        if (sex == TSex.sxUnknown)
            return 0;

        // The clip array must be ordered by the integer value of TSex; an unknown sex returns 0
        // and plays nothing.
        return this.playOneShot(m_SystemAudio, m_WinSmileClip[(int)sex]);
    }

    public float playWinShowHuXi()
    {
        return this.playOneShot(m_SystemAudio, m_ShowHuXiClip);
    }

    public float playWinMingTang()
    {
        return this.playOneShot(m_SystemAudio, m_WinMingTangClip);
    }

    public float playDragon()
    {
        return this.playOneShot(m_SystemAudio, m_DragonClip);
    }

    public float playWinNone()
    {
        return this.playOneShot(m_SystemAudio, m_WinNoneClip);
    }

    public float playShowWinCard()
    {
        return this.playOneShot(m_SystemAudio, m_ShowWinPaiClip);
    }

    public float playShowBottomCard()
    {
        return this.playOneShot(m_SystemAudio, m_ShowBottomClip);
    }

    public float playPointerEnter()
    {
        return this.playOneShot(m_SystemAudio, m_PointerEnterClip);
    }
    #endregion

    #region 方言语音
    public float playOutCard(string regionId, TSex sex, int cardNo)
    {
        // The dialect manager turns the card number into a clip path; voices use the player
        // source, separate from the system source used for effects.
        return playOneShot(m_PlayerAudio, DialectManager.getCardAudio(sex, regionId, cardNo));
    }

    public float playAction(string regionId, TSex sex, string action)
    {
        return playOneShot(m_PlayerAudio, DialectManager.getAudio(sex, regionId, action));
    }

    private PHZDialectManager m_DialectMgs;
    /// <summary>
    /// The getter is private, so only this class reads the manager, while the public setter lets
    /// other code replace it. When none is set, the first read builds one whose root depends on
    /// AppController.GameSign: one specific sign selects the BYZPSound folder and every other sign
    /// the default.
    /// </summary>
    public PHZDialectManager DialectManager
    {
        private get
        {
            if (m_DialectMgs==null )
            {
                if (AppController.GameSign=="3DBYZP")
                {
                    m_DialectMgs = new PHZDialectManager("BYZPSound");
                }
                else
                {
                    m_DialectMgs=new PHZDialectManager();
                }
            }
            return m_DialectMgs;
        }
        set { m_DialectMgs = value; }
    }

    public override float getTrashTalkDuration(TSex sex, string regionId, string talkId)
    {
        // Trash-talk clips sit in a XianHua subfolder of the dialect path; the duration is the
        // clip length in seconds.
        return DialectManager.getAudio(sex, regionId,"XianHua/"+ talkId).length;
    }

    public override float playTrashTalk(TSex sex, string regionID, string talkId)
    {
        var clip = DialectManager.getAudio(sex, regionID, ("XianHua/" + talkId));
        playOneShot(m_PlayerAudio, clip);
        // Returns the clip length rather than playOneShot's result, matching getTrashTalkDuration.
        return clip.length;
    }
    #endregion

}
