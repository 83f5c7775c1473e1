/*
 * Plays this mode's sound effects on top of the shared mahjong audio manager. Most effects are
 * one-shots on the system source. The countdown loop has its own source, so StopCountDownLoop can
 * silence it without touching other sounds.
 */
using UnityEngine;
using GameBase;
using Mahjong;

namespace MJSchool.World
{
	// 用于播放牌桌声音效果的管理类
	[Components.Attributes.AllowNone]
	public class MJSchoolAudioSourceManager : MahjongAudioSourceManagerGeneric<MJSchoolAudioSourceManager>
	{
		[SerializeField] private AudioSource m_CountDownLoopAudioSource;
		[SerializeField] private AudioClip m_StartClip;
		[SerializeField] private AudioClip m_AnswerRightClip;
		[SerializeField] private AudioClip m_AnswerWrongClip;
		[SerializeField] private AudioClip m_ClickUpClip;
		[SerializeField] private AudioClip m_ClickDownClip;
		[SerializeField] private AudioClip[] m_BalanceClips;
		[SerializeField] private AudioClip m_TimeCountDownLoopClip;
		[SerializeField] private AudioClip m_TimeCountDownUrgeClip;

		// 游戏中不使用到地区的概念
		protected override MahjongDialect InitDialect()
		{
			return null;
		}
		
		public override void startGame()
		{
			if (m_BackgroundAudio != null) {
				// The volume is set before playBackground, so the track starts at 0.3.
				m_BackgroundAudio.volume = 0.3f;
			}
			playBackground(1);
		}

		public void PlayStart()
		{
			playOneShot(m_SystemAudio, m_StartClip);
		}

		public void PlayAnswerRight()
		{
			playOneShot(m_SystemAudio, m_AnswerRightClip);
		}

		public void PlayAnswerWrong()
		{
			playOneShot(m_SystemAudio, m_AnswerWrongClip);
		}

		public void PlayClickUp()
		{
			playOneShot(m_SystemAudio, m_ClickUpClip);
		}

		public void PlayClickDown()
		{
			playOneShot(m_SystemAudio, m_ClickDownClip);
		}

		public void PlayBalance(int level)
		{
			// level indexes m_BalanceClips directly; a level out of range logs an error and plays
			// nothing.
			if (level >= 0 && level < m_BalanceClips.Length) {
				playOneShot(m_SystemAudio, m_BalanceClips[level]);
			} else {
				PrettyLog.Error("麻神学院里无对应此分数的结算音效");
			}
		}

		// 播放倒计时的循环音效
		public void PlayTimeCountDownLoop()
		{
			// Plays through its dedicated source rather than playOneShot. It starts only when the
			// BGM group is on and all audio is not muted; otherwise the call does nothing.
			if (Components.App.audioPlayer.IsAudioGroupOn(Components.Audio.AudioGroupType.BGM) && !Components.App.audioPlayer.IsMuteAll) {
				m_CountDownLoopAudioSource.clip = m_TimeCountDownLoopClip;
				m_CountDownLoopAudioSource.Play();
			}
		}

		public void PlayTimeCountDownUrge()
		{
			playOneShot(m_SystemAudio, m_TimeCountDownUrgeClip);
		}

		public void StopCountDownLoop()
		{
			// The null check lets this run even when no loop source is assigned.
			if (m_CountDownLoopAudioSource != null) {
				m_CountDownLoopAudioSource.clip = null;
				m_CountDownLoopAudioSource.Stop();
			}
		}
	}
}
