/*
 * Builds a poker audio manager on top of AudioSourceMgr. It binds the system, background and
 * player sources, plays music, dealing and card-play sounds on the system source, and loads
 * per-seat voice clips from Resources. SetVoice records each seat's voice info, and the clip
 * finders choose a sex folder from it and build a path under _rootFolder. Instance casts the base
 * singleton to T.
 */
using Cheers;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameBase;

public class PokerAudioManager<T> : AudioSourceMgr where T : AudioSourceMgr
{
    [SerializeField]
    [Help("玩家音源")]
    protected AudioSource _playerAudioSrc;

    [Header("======牌面音效======")]
    [SerializeField]
    protected AudioClip _dealCardsClip;
    [SerializeField]
    protected AudioClip[] _outCardsClips = null;

    [Header("=== 人声通用设置 ===")]
    [SerializeField]
    protected string _rootFolder = "NCGZAudio";
    [SerializeField]
    protected string _maleFolder = "Male";
    [SerializeField]
    protected string _femaleFolder = "Female";
    [SerializeField]
    protected string _defaultRegion = "00";

    public new static T Instance
    {
        get
        {
            return (T)(instance() as object);
        }
    }

    protected override AudioSource GetPlayerAudioSource()
    {
        return _playerAudioSrc;
    }

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset, so the sources are
    /// rebound then.
    /// </summary>
    protected void Reset()
    {
        ResetAudioSources();
        ResetGeneralAudioClips();
    }

    [ClickMe("重新绑定音源")]
    protected void ResetAudioSources()
    {
        // Children are found by these exact names; a missing child leaves the matching field
        // unchanged.
        Transform transSys = transform.Find("SystemAudioSource");
        Transform transBg = transform.Find("BackgroundAudioSource");
        Transform transP = transform.Find("PlayerAudioSource");
        if (transSys != null)
            m_SystemAudio = transSys.GetComponent<AudioSource>();

        if (transBg != null)
            m_BackgroundAudio = transBg.GetComponent<AudioSource>();

        if (transP != null)
            _playerAudioSrc = transP.GetComponent<AudioSource>();
    }

    [ClickMe("重新绑定通用剪辑")]
    protected void ResetGeneralAudioClips()
    {

    }


    public virtual void PlayBgm(bool isWaiting)
    {
        // Background index 0 plays while waiting, index 1 otherwise.
        if (isWaiting)
            playBackground(0);
        else
            playBackground(1);
    }

    public virtual void PlayDealCards()
    {
        playOneShot(m_SystemAudio, _dealCardsClip);
    }

    public virtual IEnumerator PlayDealCardsForSecondsCo(float duration)
    {
        // Skipped entirely while the Sfx group is off. This must run as a coroutine; loop and clip
        // are reset afterwards so the system source is not left looping the deal clip.
        if(!Components.App.audioPlayer.IsAudioGroupOn(Components.Audio.AudioGroupType.Sfx))
        {
            yield break;
        }
        m_SystemAudio.clip = _dealCardsClip;
        m_SystemAudio.loop = true;
        m_SystemAudio.Play();
        yield return new WaitForSeconds(duration);
        m_SystemAudio.Stop();
        m_SystemAudio.loop = false;
        m_SystemAudio.clip = null;
    }

    public virtual void PlayOutCards(int level)
    {
        // level indexes _outCardsClips directly, so it must lie within the array.
        playOneShot(m_SystemAudio, _outCardsClips[level]);
    }

    public void SetVoice(TSeatType seat, PlayerVoiceInfo voiceInfo)
    {
        if ((int)seat >= _voiceInfos.Count)
        {
            // Grows the list with default entries so the seat index exists; e.g. seat 3 with 1
            // entry adds 3, giving 4.
            _voiceInfos.AddRange(new PlayerVoiceInfo[(int)seat - _voiceInfos.Count + 1]);
        }
        _voiceInfos[(int)seat] = voiceInfo;
    }

    protected PlayerVoiceInfo GetVoice(TSeatType seat)
    {
        // Unknown seats yield the default PlayerVoiceInfo rather than an error.
        if ((int)seat < 0 || (int)seat >= _voiceInfos.Count)
            return default(PlayerVoiceInfo);

        return _voiceInfos[(int)seat];
    }

    protected AudioClip FindVoiceClip(TSeatType seat, string clipName)
    {
        var voice = GetVoice(seat);
        var subFolder = voice.sex == TSex.sxFemale ? _femaleFolder : _maleFolder;
        // Example: root NCGZAudio, a female voice and clip pass load NCGZAudio/Female/pass;
        // Resources.Load gives null when nothing is there, and that is logged.
        var clip = FindClipInResources(subFolder.Trim('/'), clipName.Trim('/'));
        if (clip == null)
        {
            PrettyLog.Error("Cannot find clip: {0} of {1}", clipName, voice.sex);
        }

        return clip;
    }

    protected AudioClip FindRegionClip(TSeatType seat, string clipName, bool findInDefaultRegion = true)
    {
        var voice = GetVoice(seat);
        var subFolder = voice.sex == TSex.sxFemale ? _femaleFolder : _maleFolder;
        // Looks under the seat's region first, as NCGZAudio/regionID/Male/clip, then, if allowed,
        // under _defaultRegion, such as NCGZAudio/00/Male/clip.
        var clip = FindClipInResources(voice.region.regionID, subFolder, clipName);

        if (clip == null && findInDefaultRegion)
        {
            clip = FindClipInResources(_defaultRegion, subFolder, clipName);
        }

        if (clip == null)
        {
            PrettyLog.Error("Cannot find clip: {0} of {1}", clipName, voice.sex);
        }

        return clip;
    }


    AudioClip FindClipInResources(params string[] paths)
    {
        return Resources.Load<AudioClip>(string.Format("{0}/{1}", _rootFolder.Trim('/'), string.Join("/", paths)));
    }

    protected U RandomItem<U>(U[] collection)
    {
        // The integer Range excludes its upper bound, so every index can be picked; an empty array
        // fails on the lookup.
        var idx = UnityEngine.Random.Range(0, collection.Length);
        return collection[idx];
    }

}
