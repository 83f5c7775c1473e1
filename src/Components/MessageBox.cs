/*
 * Slides a message panel into view, keeps it for IdleTime seconds, slides it back out, fires
 * CompletionEvents and destroys itself. The state goes to msShowing in Start, to msIdle when the
 * slide-in coroutine finishes, and to msHiding on Close. Each slide is tagged with m_SectionId;
 * incrementing it stops any older doMoving coroutine from touching the panel. The static helpers
 * clear the waiting indicator and show error or fixed text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GameBase;
using Components.Effects;
using Components.Attributes;

namespace Components {
	public class MessageBox : MonoBehaviour {
		[System.Serializable]
		public class TMessageBoxEvents : UnityEvent<MessageBox, object> { };  //第一个参数是触发的MessageBox本身，第二个是CallbackContext

		/// <summary>
		/// Invoked once, when the hide slide ends, with the box and m_Callback.
		/// </summary>
		public TMessageBoxEvents CompletionEvents = new TMessageBoxEvents();
		public RectTransform BoxTransform;
		public Text TextMessage;
		/// <summary>
		/// Duration in seconds of both slides and of the blur fades.
		/// </summary>
		public float AnimationTime = 0.2f;
		/// <summary>
		/// Seconds the panel stays idle before Update closes it.
		/// </summary>
		public float IdleTime = 8.0f;

		[AllowNone]
		[SerializeField]
		private BlurBackground _blurFxBg;

		private enum TMessageState {
			msNone,
			msShowing,
			msIdle,
			msHiding
		}

		private object m_Callback;
		private float m_ElapsedTime = 0;
		private TMessageState m_State = TMessageState.msNone;
		/// <summary>
		/// Generation counter: each slide increments it and hands the value to doMoving, which
		/// stops acting once the two differ.
		/// </summary>
		private int m_SectionId = 0;
		/// <summary>
		/// Pause between animation steps; the position still advances by Time.deltaTime.
		/// </summary>
		private const float csInterval = 0.01f;

		void Start () {
			m_State = TMessageState.msShowing;
			m_SectionId ++;

			// Starts at the hidden spot, one panel height above the shown spot at zero.
			BoxTransform.anchoredPosition = getHidingTarget ();
			StartCoroutine (doMoving (getHidingTarget(), getShowingTarget(), this.AnimationTime, TMessageState.msIdle, m_SectionId));

			if (this._blurFxBg != null) {
				StartCoroutine (this._blurFxBg.FadeIn (this.AnimationTime, null));
			}
		}

		/// <summary>
		/// Time is counted only while idle; with the default 8 s, Close runs after eight seconds.
		/// </summary>
		void Update () {
			switch (m_State) {
				case TMessageState.msIdle:
					m_ElapsedTime += Time.deltaTime;
					if (m_ElapsedTime >= IdleTime)
						Close ();
					break;
			}
		}

		/// <summary>
		/// Moves by elapsed time over length. For example, length 0.2 gives factor 5, so the panel
		/// is halfway after 0.1 s. Only the current section snaps to dst and sets the target state.
		/// Finishing in msHiding fires CompletionEvents and destroys the object.
		/// </summary>
		private IEnumerator doMoving (Vector2 src, Vector2 dst, float length, TMessageState target, int sectionId) {
			float deltaTime = 0.0f;
			float factor = 1.0f / length;
			while ((deltaTime < length) && (m_SectionId == sectionId)) {
				yield return new WaitForSeconds (csInterval);

				if (m_SectionId == sectionId) {
					deltaTime += Time.deltaTime;
					Vector3 pos = Vector3.Lerp (src, dst, deltaTime * factor);
					BoxTransform.anchoredPosition = pos;
				}
			}

			if (m_SectionId == sectionId) {
				BoxTransform.anchoredPosition = dst;
				m_State = target;
				if (m_State == TMessageState.msHiding) {
					if (CompletionEvents != null)
						CompletionEvents.Invoke (this, m_Callback);
					Destroy (gameObject);
				}
			}
		}

		Vector2 getShowingTarget () {
			return Vector2.zero;
		}

		Vector2 getHidingTarget () {
			float height = this.BoxTransform.rect.height;
			return Vector2.up * height;
		}

		/// <summary>
		/// The title is ignored here; MessageBoxWithTitle overrides this to show it.
		/// </summary>
		protected virtual void SetContent (string text, string title = "") {
			TextMessage.text = text;
		}

		public void OnButtonCloseClicked () {
			Close ();
		}

		/// <summary>
		/// Only an idle box starts hiding, so calls during the slide-in or while already hiding do
		/// nothing more. The blur fade-out is started on every call.
		/// </summary>
		public void Close () {
			if (m_State == TMessageState.msIdle) {
				m_SectionId ++;
				m_State = TMessageState.msHiding;

				StartCoroutine (doMoving (getShowingTarget (), getHidingTarget (), AnimationTime, TMessageState.msHiding, m_SectionId));

				m_ElapsedTime = 0;
			}

			if (this._blurFxBg != null) {
				StartCoroutine (this._blurFxBg.FadeOut (this.AnimationTime, null));
			}
		}

		/// <summary>
		/// Returns the component. ShowMessageWithTitle returns the GameObject instead and passes a
		/// title, which only the titled subclass displays.
		/// </summary>
		public static MessageBox ShowMessage (string text, UnityAction<MessageBox, object> action = null, object callback = null) {
			GameObject instance = PopupConfig.Instance.InstantiatePopup(PopupConfig.GetPopupPrefabName(SystemPopup.MessageBox));
			MessageBox box = instance.GetComponent<MessageBox> ();

			box.SetContent (text);
			box.m_Callback = callback;
			if (action != null)
				box.CompletionEvents.AddListener (action);

			return box;
		}

        public static GameObject ShowMessageWithTitle(string text, string title, UnityAction<MessageBox, object> action, object callback) {
            GameObject ins = PopupConfig.Instance.InstantiatePopup(PopupConfig.GetPopupPrefabName(SystemPopup.MessageBox));
            MessageBox box = ins.GetComponent<MessageBox>();

            box.SetContent(text, title);
            box.m_Callback = callback;
            if (action != null)
                box.CompletionEvents.AddListener(action);

            return ins;
        }

        /// <summary>
        /// Clears the waiting indicator, then shows a fixed network message.
        /// </summary>
        public static void BadNetworkTips(System.Exception exp = null) {
            Waiting.ClearInstance();
            MessageBox.ShowMessage("网络异常，请稍后再试");
        }

        /// <summary>
        /// Clears the waiting indicator without showing anything.
        /// </summary>
        public static void SilentBadNetwork(System.Exception exp = null) {
            Waiting.ClearInstance();
        }

        /// <summary>
        /// A null errorMsg falls back to a fixed server message.
        /// </summary>
        public static void BadServerRespTips(string errorMsg = null) {
            Waiting.ClearInstance();
            MessageBox.ShowMessage(errorMsg == null ? "服务器异常" : errorMsg);
        }

        public static void BadAuthenticationTips(string errorMsg = null) {
            Waiting.ClearInstance();
            MessageBox.ShowMessage(errorMsg == null ? "身份认证异常" : errorMsg);
        }

        /// <summary>
        /// Falls back to fixed text when exp or its Message is null.
        /// </summary>
        public static void ShowException(System.Exception exp) {
            string message = exp?.Message ?? "异常错误";
            MessageBox.ShowMessage(message);
        }
        
        public static void ClearWaitingAndShowException(System.Exception exp) {
            Waiting.ClearInstance();
            ShowException(exp);
        }
    }
}
