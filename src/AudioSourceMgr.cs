/*
 * Keeps the scene's system and background AudioSources, a set of clips and per-seat voice data,
 * and hands all playback to App.audioPlayer instead of playing on the sources directly. Awake
 * registers the sources with that player under SYSTEM, BACKGROUND and, when a subclass supplies
 * one, TRASHTALK_SELF. OnDestroy unregisters them and clears the cached static instance. The
 * virtual hooks for trash talk, the player source and game start or restart return null, zero or a
 * fixed volume here, so subclasses decide what they do.
 */
using GameBase;
using Components;
using UnityEngine;
using UnityEngine.Audio;
using Common;
using Components.Attributes;
using Components.Audio;

public class AudioSourceMgr : MonoBehaviour
{
	/// <summary>
	/// Cached singleton, filled by instance() and set back to null in OnDestroy so a later call
	/// searches the scene again.
	/// </summary>
	static private AudioSourceMgr g_SourceMgr = null;
	
    [SerializeField]protected AudioSource m_SystemAudio;
    [SerializeField]protected AudioSource m_BackgroundAudio;

	[SerializeField]private AudioClip[] m_BackClips;
	
	public AudioClip m_ButtonClickClip;
    public AudioClip m_ClockWarningClip;
	public AudioClip m_GameStartClip;
	public AudioClip m_UpgradeClip;		
	public AudioClip m_AddExpClip;
    [AllowNone]
    public AudioClip _moneyChangeClip;
	
	//对战场景开始战斗
	public AudioClip m_battleNewRoundClip;
	//对战场景战斗胜利
	public AudioClip m_battleEpicWinClip;

    [SerializeField] protected System.Collections.Generic.List<PlayerVoiceInfo> _voiceInfos = new System.Collections.Generic.List<PlayerVoiceInfo>();

    /// <summary>
    /// Returns the cached manager, or searches the scene with FindObjectOfType when nothing is
    /// cached. While none exists, every call searches again, logs a warning and returns null, so
    /// callers check for null.
    /// </summary>
    static public AudioSourceMgr instance()
	{
		if( g_SourceMgr == null)
		{
			g_SourceMgr = GameObject.FindObjectOfType(typeof(AudioSourceMgr)) as AudioSourceMgr;
			if( g_SourceMgr == null)
			{
				Debug.LogWarning("Can't find AudioSourceMgr");
			}
		}
		
		return g_SourceMgr;
	}

    /// <summary>
    /// The base class has no trash-talk table and returns null; subclasses supply one.
    /// </summary>
    public virtual TrashTalk[] getTrashTalkConfig()
    {
        return null;
    }

    public virtual AudioSource getTrashTalkAudioSource( TSeatType seat ){
        return null;
    }

    #region Public Functions

    /// <summary>
    /// Mixer group of the system source, or null while that source is unassigned; bgmMixer does the
    /// same for the background source.
    /// </summary>
    public AudioMixerGroup systemMixer {
        get {
            if (m_SystemAudio != null) {
                return m_SystemAudio.outputAudioMixerGroup;
            }
            return null;
        }
    }
    public AudioMixerGroup bgmMixer {
        get {
            if (m_BackgroundAudio != null) {
                return m_BackgroundAudio.outputAudioMixerGroup;
            }
            return null;
        }
    }

    /// <summary>
    /// Turns background music down to 0.3 when a game starts; restartGame sets it back to full
    /// volume 1.
    /// </summary>
    public virtual void startGame()
    {
        if (m_BackgroundAudio != null)
            m_BackgroundAudio.volume = 0.3f;
    }

    public virtual void restartGame()
    {
        if (m_BackgroundAudio != null)
            m_BackgroundAudio.volume = 1;
    }

    public void gameOver()
    {
        m_BackgroundAudio.Stop();
    }

    /// <summary>
    /// Each play method returns whatever App.audioPlayer.PlayOneShot returns for its clip, routed
    /// as SYSTEM audio.
    /// </summary>
    public float playGameStart()
    {
        return playOneShot(m_SystemAudio, m_GameStartClip);
    }

    public float playBattleNewRoundStart()
    {
        return playOneShot(m_SystemAudio, m_battleNewRoundClip);
    }

    public float playBattleEpicWin()
    {
        return playOneShot(m_SystemAudio, m_battleEpicWinClip);
    }

    public float playAddExp()
    {
        return playOneShot(m_SystemAudio, m_AddExpClip);
    }

    public float playUpgrade()
    {
        return playOneShot(m_SystemAudio, m_UpgradeClip);
    }

	public float playButtonClick()
	{
		return playOneShot(m_SystemAudio, m_ButtonClickClip);;
	}

	public float playClockWarning(TSeatType st)
	{
		return playOneShot(m_SystemAudio, m_ClockWarningClip);;
	}

	// Play clock warning in self-seat
	public float playClockWarning()
	{
		return playOneShot(m_SystemAudio, m_ClockWarningClip);;
	}

    /// <summary>
    /// Clamps the index into the clip array. With 3 clips, index 5 becomes 2 and -1 becomes 0. With
    /// no clips, a null clip is still passed to PlayLoop, and nothing happens when the background
    /// source is unassigned.
    /// </summary>
    public virtual void playBackground(int clipIndex)
    {
        if (m_BackgroundAudio != null)
        {
            AudioClip clip = null;
            if (m_BackClips != null && m_BackClips.Length > 0)
            {
                if (clipIndex < 0)
                {
                    clipIndex = 0;
                }
                clipIndex = Mathf.Min(m_BackClips.Length - 1, clipIndex);
                clip = m_BackClips[clipIndex];
            }
            App.audioPlayer.PlayLoop(clip, AudioSourceType.BACKGROUND);
        }
    }
    #endregion
    	
	#region Unity Events
	
	protected virtual void Awake()
	{
		// Registration ties each source to an AudioGroupType. ToggleMoneyChangeSfx later checks
		// whether the MONO group is on.
		App.audioPlayer.Register(AudioSourceType.SYSTEM, m_SystemAudio, Components.Audio.AudioGroupType.MONO);
        App.audioPlayer.Register(AudioSourceType.BACKGROUND, m_BackgroundAudio, Components.Audio.AudioGroupType.MUSIC); 
        
        // The base GetPlayerAudioSource returns null, so the trash-talk source is registered only
        // when a subclass provides one.
        if (GetPlayerAudioSource() != null)
        {
            App.audioPlayer.Register(AudioSourceType.TRASHTALK_SELF, GetPlayerAudioSource(), Components.Audio.AudioGroupType.MONO);
        }   
	}
	
	protected virtual void OnDestroy () 
	{
        // Clears the static cache first, so instance() will not return this destroyed object.
        g_SourceMgr = null;
        App.audioPlayer.Unregister(AudioSourceType.SYSTEM, m_SystemAudio);
        App.audioPlayer.Unregister(AudioSourceType.BACKGROUND, m_BackgroundAudio);

        if (GetPlayerAudioSource() != null)
        {
            App.audioPlayer.Unregister(AudioSourceType.TRASHTALK_SELF, GetPlayerAudioSource());
        }
    }

    #endregion

    #region Protected functions

    /// <summary>
    /// Chooses the routing type by comparing the given source with the player source. The clip is
    /// played through App.audioPlayer, not on audioSource itself.
    /// </summary>
    protected float playOneShot(AudioSource audioSource, AudioClip clip)
    {
        if(audioSource == GetPlayerAudioSource()){
            return App.audioPlayer.PlayOneShot(clip, AudioSourceType.TRASHTALK_SELF);
        }else{
            return App.audioPlayer.PlayOneShot(clip, AudioSourceType.SYSTEM);
        }
    }

    protected virtual AudioSource GetPlayerAudioSource()
    {
        return null;
    }

    public virtual float playTrashTalk(TSex sex, string regionID, string talkId)
    {
        return 0;
    }

    public virtual float getTrashTalkDuration(TSex sex, string regionId, string talkId)
    {
        return 0;
    }

    #endregion

    /// <summary>
    /// A null source is ignored. The clip plays only when isOn is true and the MONO group is on. In
    /// every other case the source is stopped and its clip cleared.
    /// </summary>
    public void ToggleMoneyChangeSfx(AudioSource src, bool isOn)
    {
        if (src == null)
        {
            return;
        }

        if (isOn && App.audioPlayer.IsAudioGroupOn(AudioGroupType.MONO))
        {
            src.clip = _moneyChangeClip;
            src.Play();
        }
        else
        {
            src.Stop();
            src.clip = null;
        }
    }

    #region Voice
    /// <summary>
    /// Grows the list so the seat's integer value is a valid index. With 2 entries and seat 4, it
    /// adds 4 - 2 + 1 = 3 default entries, giving 5, and then stores the voice at index 4.
    /// </summary>
    public void SetVoice(TSeatType seat, PlayerVoiceInfo voiceInfo)
    {
        if ((int)seat >= _voiceInfos.Count)
        {
            _voiceInfos.AddRange(new PlayerVoiceInfo[(int)seat - _voiceInfos.Count + 1]);
        }
        _voiceInfos[(int)seat] = voiceInfo;
    }

    /// <summary>
    /// Out-of-range seats, including negative ones, get a freshly constructed PlayerVoiceInfo.
    /// In-range seats may return a padding entry that SetVoice never filled.
    /// </summary>
    protected PlayerVoiceInfo GetVoice(TSeatType seat)
    {
        if ((int)seat < 0 || (int)seat >= _voiceInfos.Count)
        {
            return new PlayerVoiceInfo();
        }
        else
        {
            return _voiceInfos[(int)seat];
        }
    }
    #endregion
}
