/*
 * Shows and hides an effect by switching a root object on and off, either until told otherwise
 * through Play, Stop and Toggle, or for one timed run through the PlayOnce coroutines. A timed run
 * lasts as long as the Animator's current layer-0 state, or a fixed default when no Animator is
 * assigned. Subclasses fill in content through Init and can replace the timing step.
 */
using System.Collections;
using UnityEngine;

namespace Mahjong
{
	/// <summary>
	/// 播放特效
	/// </summary>
	public class ActionFx : MonoBehaviour
	{
		[SerializeField]
		protected GameObject _fxRoot;       //控制显示的根对象

		[Components.Attributes.AllowNone]
		[SerializeField]
		protected Animator _anim;           //动画

		[SerializeField]
		protected float _defaultAnimDuration = 3f;  //动画默认时长

		private void Awake()
		{
			// The effect starts hidden, so isOn stays false until Play or a PlayOnce run turns the
			// root on.
			_fxRoot.SetActive(false);
		}

		protected bool isOn
		{
			get { return _fxRoot.activeSelf; }
		}

		public float TimeLength
		{
			get
			{
				if (_anim != null)
				{
					// Reports the state playing right now on layer 0, so a read taken before the
					// root is active may not give the effect's clip.
					return _anim.GetCurrentAnimatorStateInfo(0).length;
				}
				return _defaultAnimDuration;
			}
		}

		public virtual void Init(Hashtable args)
		{
		}

		/// <summary>
		/// 一次性播放（结束表演完成时触发onComplete）
		/// </summary>
		public void PlayOnce(System.Action onComplete)
		{
			StartCoroutine(PlayOnceCo(onComplete));
		}

		/// <summary>
		/// 一次性播放 （播放完成时继续协程）
		/// </summary>
		public IEnumerator PlayOnceCo()
		{
			// If a run is in progress or Play left the root on, this returns at once without
			// waiting or hiding, and the callback overload then fires onComplete immediately.
			if (isOn)
				yield break;

			_fxRoot.SetActive(true);
			yield return PlayOnceCoInternal();
			_fxRoot.SetActive(false);
		}

		public IEnumerator PlayOnceCo(System.Action onComplete)
		{
			yield return PlayOnceCo();
			onComplete?.Invoke();
		}

		protected virtual IEnumerator PlayOnceCoInternal()
		{
			if (_anim != null)
			{
				// Waits one frame after the root is activated so the Animator reports the state it
				// has just entered before its length is read.
				yield return null;
				float playedTime = _anim.GetCurrentAnimatorStateInfo(0).length;
				yield return new WaitForSeconds(playedTime);
			}

			//固定的默认播放时长
			else
				yield return new WaitForSeconds(_defaultAnimDuration);
		}


		/// <summary>
		/// 播放一次
		/// (需要其它方式停止）
		/// </summary>
		public virtual void Play()
		{
			if (isOn) return;

			_fxRoot.SetActive(true);
		}

		public virtual void Stop()
		{
			_fxRoot.SetActive(false);
		}

		public void Toggle()
		{
			if (isOn)
				this.Stop();
			else
				this.Play();
		}
	}
}
