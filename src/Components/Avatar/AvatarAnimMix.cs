/*
 * Bundles a stance, gesture and emotion choice, each optional and each with an optional string
 * key, into one animation request, along with delay, speed, lifecycle callbacks and keyed events.
 * Make creates the instance and registers an OnComplete handler that marks it finished. The
 * chainable setters return the same object, so calls can be strung together. The playing side then
 * calls InvokeCallback for each phase, and InvokeEvent or InvokeEventsSkip for events. An OnKill
 * handler receives whether completion had happened before the kill.
 */
using System;
using System.Collections.Generic;

namespace Components.Avatar
{
	public class AvatarAnimMix
	{
		#region Nested Types

		struct AnimEvent
		{
			public string Key;
			public Action onFire;
			public Action onSkip;
		}

		#endregion

		#region Field

		public AvatarStance? stance;
		public AvatarGesture? gesture;
		public AvatarEmotion? emotion;
		public string stanceKey;
		public string gestureKey;
		public string emotionKey;

		/// <summary>
		/// Set true by the OnComplete phase and read when OnKill fires, so a kill after completion
		/// can be told apart from an early kill.
		/// </summary>
		private bool isAnimFinish;
		private List<AnimEvent> events;
		private AnimCallbacks _callbacks;

		#endregion

		#region Property

		public float delayTime { get; private set; }

		public float speed = 1f;

		#endregion

		#region Constructor

		private AvatarAnimMix() : base()
		{
			this.events = new List<AnimEvent>();
		}

		#endregion

		#region Static Method

		public static AvatarAnimMix Make(AvatarGesture? gesture = null, AvatarStance? stance = null, AvatarEmotion? emotion = null,
										string gestureKey = null, string stanceKey = null, string emotionKey = null)
		{
			AvatarAnimMix animMix = new AvatarAnimMix()
			{
				stance = stance,
				gesture = gesture,
				emotion = emotion,
				stanceKey = stanceKey,
				gestureKey = gestureKey,
				emotionKey = emotionKey
			};

			// Registering the finish flag here means isAnimFinish is set on completion even if
			// OnComplete is never called.
			AnimCallbacks.Prepare(ref animMix._callbacks)
						   .SetCallback(AnimCallbacks.Phase.OnComplete, () =>
						   {
							   animMix.isAnimFinish = true;
						   });

			return animMix;
		}

		#endregion

		#region Override Method

		public override string ToString()
		{
			return string.Format("GESTURE: {0}, STANCE: {1}, EMOTION: {2}", this.gesture, this.stance, this.emotion);
		}

		#endregion

		#region Method

		public AvatarAnimMix SetDelay(float delay)
		{
			this.delayTime = delay;
			return this;
		}

		public AvatarAnimMix SetSpeed(float speed)
		{
			this.speed = speed;
			return this;
		}

		public AvatarAnimMix AddEventCallback(string eventKey, Action onFire, Action onSkip)
		{
			this.events.Add(new AnimEvent() { Key = eventKey, onFire = onFire, onSkip = onSkip });
			return this;
		}

		#region Chainable Method

		public AvatarAnimMix OnStart(Action callback)
		{
			if (callback != null)
			{
				AnimCallbacks.Prepare(ref this._callbacks)
							   .SetCallback(AnimCallbacks.Phase.OnStart, callback);
			}

			return this;
		}

		public AvatarAnimMix OnComplete(Action callback)
		{
			if (callback != null)
			{
				// Appending the flag setter keeps isAnimFinish set on completion, whatever
				// SetCallback does with the handler that Make registered.
				callback += () =>
				{
					this.isAnimFinish = true;
				};

				AnimCallbacks.Prepare(ref this._callbacks)
							   .SetCallback(AnimCallbacks.Phase.OnComplete, callback);
			}

			return this;
		}

		public AvatarAnimMix OnKill(Action<bool> callback)
		{
			if (callback != null)
			{
				// The flag is read when the kill phase fires, not now, so the callback gets true
				// only if completion ran before the kill.
				AnimCallbacks.Prepare(ref this._callbacks)
							   .SetCallback(AnimCallbacks.Phase.OnKill, () =>
											callback(this.isAnimFinish));
			}

			return this;
		}

		#endregion

		internal void InvokeCallback(AnimCallbacks.Phase phase)
		{
			if (this._callbacks != null)
			{
				this._callbacks.Invoke(phase);
			}
		}

		internal void InvokeEvent(string eventKey)
		{
			// Walking backwards lets RemoveAt drop the current entry without shifting the
			// unvisited ones. Every entry with the key fires once, newest first, and is then
			// removed.
			for (int i = this.events.Count - 1; i > -1; --i)
			{
				if (this.events[i].Key == eventKey)
				{
					// onFire may be null when no handler was passed to AddEventCallback,
					// so it is only called when set.
					if (this.events[i].onFire != null)
					{
						this.events[i].onFire();
					}
					this.events.RemoveAt(i);
				}
			}
		}

		internal void InvokeEventsSkip()
		{
			foreach (AnimEvent e in this.events)
			{
				if (e.onSkip != null)
				{
					e.onSkip();
				}
			}

			// Clearing after the skip pass, together with InvokeEvent removing fired entries,
			// means each registered event runs at most one of its two handlers.
			this.events.Clear();
		}

		#endregion
	}
}
