/*
 * Shows a confirm dialog built from a popup prefab, lays out its OK, Cancel and Close buttons, and
 * reports which kind of button was pressed. The static ShowMessage and ShowMessageWithTimeout
 * overloads all go through DoShowMessage. DoShowMessage instantiates the prefab and runs a setup
 * delegate that calls ResetBoxButtons, plus SetTimeout for the timeout variant. It then stores the
 * context object, sets the message text and adds the caller's listener. A click reaches
 * processClosing, which invokes CompletionEvents with true for OK or false for Cancel or Close,
 * along with the stored context. It then either plays the out animation or destroys the box
 * through Clear.
 */
using Components.Attributes;
using Components.Effects;
using GameBase;
using GameBase.LevelLoad;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Components
{
	/// <summary>
	/// Picks which side the OK button takes in the two-button YesNo layout of ResetBoxButtons; the
	/// single-button layouts ignore it.
	/// </summary>
	public enum ButtonLayoutType
    {
		OKButtonOnLeft,
		OKButtonOnRight,
    }
	public class ConfirmationBox : MonoBehaviour
    {
        [System.Serializable]
        public class TConfirmationBoxEvents : UnityEvent<bool, object> { };  //第一个参数是被点击的按钮，第二个是CallbackContext

        /// <summary>
        /// Hidden from the inspector, so listeners come from code: the ShowMessage helpers add the
        /// caller's action here, and processClosing invokes it on each click.
        /// </summary>
        [HideInInspector]
        public TConfirmationBoxEvents CompletionEvents = new TConfirmationBoxEvents();

        public Text TextMessage;
        public Button BtnClose;
        public Button BtnOK;
        public Button BtnCancel;

        /// <summary>
        /// Only SetTimeout uses this label; it moves the label next to the button that the
        /// countdown works on.
        /// </summary>
        [AllowNone]
        public Text TextTimeout;

		/// <summary>
		/// When set and _useAnim is true, Awake plays it in, and processClosing plays it out
		/// instead of calling Clear.
		/// </summary>
		[AllowNone]
		public Components.UIAnimation.UIAnimationInOutPlaylist popAnim;

		/// <summary>
		/// Passed back as the second argument of CompletionEvents; the login confirm stores the box
		/// itself here.
		/// </summary>
		private object _callback;

        /// <summary>
        /// DoShowMessage overwrites this from its useAnim argument; when false, closing calls Clear
        /// at once.
        /// </summary>
        private bool _useAnim = true;

        private const float cfButtonXOffset = 260;	//当有两个按钮时，两个按钮的水平位置

        /// <summary>
        /// Default OK and Cancel labels for the two-argument ResetBoxButtons; a button set missing
        /// from this map makes that lookup throw KeyNotFoundException. Cancel's label is empty for
        /// the sets that hide Cancel.
        /// </summary>
        private Dictionary<ConfirmationBoxButtons, string[]> dictButtonTexts = new Dictionary<ConfirmationBoxButtons, string[]> {
            { ConfirmationBoxButtons.YesNo, new string[] { "是", "否" } },
            { ConfirmationBoxButtons.Yes, new string[] { "确定", "" } },
            { ConfirmationBoxButtons.YesClose, new string[] { "确定", "" } },
        };

		void Awake ()
		{
            BtnOK.onClick.AddListener(OnButtonOkClicked);
            // Close and Cancel share one handler, so both report false to listeners.
            BtnClose.onClick.AddListener(OnButtonCloseClicked);
            BtnCancel.onClick.AddListener (OnButtonCloseClicked);
			
			if (_useAnim && popAnim != null)
            {
				popAnim.PlayIn ();
			}
		}

		public void OnButtonCloseClicked ()
		{
			processClosing (false);
		}

		public void OnButtonOkClicked ()
		{
			processClosing (true);
		}

        /// <summary>
        /// Looks up the default labels for the set and forwards them to the full overload.
        /// </summary>
        public void ResetBoxButtons(ConfirmationBoxButtons buttons, ButtonLayoutType buttonLayoutType) {
            string[] text = dictButtonTexts[buttons];
            ResetBoxButtons(buttons, text[0], text[1], buttonLayoutType);
        }

        public void ResetBoxButtons (ConfirmationBoxButtons buttons, string okText, string cancelText, ButtonLayoutType buttonLayoutType) {
            // Cancel is shown only for YesNo and Close only for YesClose; OK's visibility is never
            // changed here.
            BtnCancel.gameObject.SetActive(buttons == ConfirmationBoxButtons.YesNo);
            BtnClose.gameObject.SetActive(buttons == ConfirmationBoxButtons.YesClose);

            RectTransform btnOkRect = BtnOK.GetComponent<RectTransform>();
            RectTransform btnCancelRect = BtnCancel.GetComponent<RectTransform>();
            switch (buttons) {
                case ConfirmationBoxButtons.YesNo:
                    // Example: with OKButtonOnLeft, OK goes to x = -260 and Cancel to x = +260;
                    // OKButtonOnRight mirrors them.
                    float offset = (buttonLayoutType == ButtonLayoutType.OKButtonOnLeft ? -cfButtonXOffset : cfButtonXOffset);
                    btnOkRect.anchoredPosition = new Vector2(offset, btnOkRect.anchoredPosition.y);
                    // Cancel takes OK's y, so both buttons sit on one row.
                    btnCancelRect.anchoredPosition = new Vector2(-offset, btnOkRect.anchoredPosition.y);
                    break;
                case ConfirmationBoxButtons.Yes:
                case ConfirmationBoxButtons.YesClose:
                    // A single OK button is centred horizontally and keeps its current y.
                    btnOkRect.anchoredPosition = new Vector2(0, btnOkRect.anchoredPosition.y);
                    break;
                default:
                    break;
            }
            BtnOK.GetComponentInChildren<Text>().text = okText;
            // Cancel's label is written even when Cancel is hidden.
            BtnCancel.GetComponentInChildren<Text>().text = cancelText;
        }

		/// <summary>
		/// Listeners run before closing starts, so they still see the live box.
		/// </summary>
		private void processClosing(bool isConfirmed) {
            if (CompletionEvents != null)
            {
				CompletionEvents.Invoke (isConfirmed, _callback);
			}

			// Clear is called here only when there is no out animation to play.
			if (_useAnim && popAnim != null) {
				popAnim.PlayOut ();
			}
            else
            {
				Clear ();
			}
		}

		/// <summary>
		/// Destroys the whole popup object, then asks Unity to unload assets that are no longer
		/// referenced.
		/// </summary>
		public void Clear ()
		{
			Destroy (gameObject);

			Resources.UnloadUnusedAssets ();
        }

        /// <summary>
        /// The settingFunc runs before _useAnim, _callback and the message are set.
        /// DontDestroyOnLoad keeps the popup alive across scene loads.
        /// </summary>
        private static GameObject DoShowMessage(string text, UnityAction<bool, object> action, object callback, UnityAction<ConfirmationBox> settingFunc, bool useAnim = true) {
            GameObject ins = PopupConfig.Instance.InstantiatePopup(PopupConfig.GetPopupPrefabName(SystemPopup.ConfirmBox));
            ConfirmationBox box = ins.GetComponent<ConfirmationBox>();
            DontDestroyOnLoad(box);
            
            if(settingFunc != null) {
                settingFunc(box);
            }

            box._useAnim = useAnim;
            box._callback = callback;
            box.TextMessage.text = text;

            if (action != null) {
                box.CompletionEvents.AddListener(action);
            }

            return ins;
        }

        /// <summary>
        /// Always a YesNo box with two fixed labels; unlike the other overloads, it returns
        /// nothing.
        /// </summary>
        public static void ShowMessage (string text, UnityAction<bool, object> action = null, object callback = null, ButtonLayoutType buttonLayoutType = ButtonLayoutType.OKButtonOnRight)
        {
            DoShowMessage(text, action, callback, delegate(ConfirmationBox box) {
                box.ResetBoxButtons(ConfirmationBoxButtons.YesNo, "确定", "取消", buttonLayoutType);
                return;
            });
		}

        /// <summary>
        /// A notice with only the OK button, and nothing to call back.
        /// </summary>
        public static GameObject ShowMessage (string text)
        {
            return ShowMessage(text, null, ConfirmationBoxButtons.Yes);
        }

		/// <summary>
		/// Labels come from dictButtonTexts for the chosen button set.
		/// </summary>
		public static GameObject ShowMessage (string text, UnityAction<bool, object> action, ConfirmationBoxButtons buttons, object callback = null, ButtonLayoutType buttonLayoutType = ButtonLayoutType.OKButtonOnRight)
		{
            return DoShowMessage(text, action, callback, delegate(ConfirmationBox box) {
                box.ResetBoxButtons(buttons, buttonLayoutType);
                return;
            });
		}

		/// <summary>
		/// The only overload that passes useAnim through, and it takes custom labels.
		/// </summary>
		public static void ShowMessage (string text, UnityAction<bool, object> action, ConfirmationBoxButtons buttons, string okText, string cancelText, object callback = null, bool useAnim = true, ButtonLayoutType buttonLayoutType = ButtonLayoutType.OKButtonOnRight) {
			DoShowMessage (text, action, callback, delegate(ConfirmationBox box) {
				box.ResetBoxButtons(buttons, okText, cancelText, buttonLayoutType);
				return;
			}, useAnim);
		}

        /// <summary>
        /// Always YesNo. The timeout is set after the layout, so SetTimeout reads the final button
        /// positions.
        /// </summary>
        public static GameObject ShowMessageWithTimeout(string text, UnityAction<bool, object> action, string okText, string cancelText, float timeoutSec, bool defaultAction, object callback = null, ButtonLayoutType buttonLayoutType = ButtonLayoutType.OKButtonOnRight) {
            return DoShowMessage(text, action, callback, delegate(ConfirmationBox box) {
                box.ResetBoxButtons(ConfirmationBoxButtons.YesNo, okText, cancelText, buttonLayoutType);
                box.SetTimeout(timeoutSec, defaultAction);
            });
        }

        /// <summary>
        /// A timeout of zero or less adds nothing. defaultAction true picks OK, otherwise Cancel,
        /// and a ButtonTimeout is added to that button. The countdown label goes to the button's
        /// right edge minus 25: a button at x = 260 with width 200 puts it at 260 + 100 - 25 = 335.
        /// </summary>
        private void SetTimeout(float timeoutSec, bool defaultAction) {
            if (timeoutSec > 0.0f) {
                Button btn = BtnCancel;
                if(defaultAction) {
                    btn = BtnOK;
                }

                Common.ButtonTimeout timeoutBtn = btn.gameObject.AddComponent<Common.ButtonTimeout>();
                RectTransform btnRect = btn.GetComponent<RectTransform>();
                TextTimeout.rectTransform.anchoredPosition = new Vector2(
                    btnRect.anchoredPosition.x + btnRect.rect.width / 2  - 25,
                    btnRect.anchoredPosition.y
                );
                TextTimeout.gameObject.SetActive(true);

                timeoutBtn.m_button = btn;
                timeoutBtn.m_showingText = TextTimeout;
                timeoutBtn.StartTimeout(timeoutSec);
			}
        }

		/// <summary>
		/// Uses its own prefab and bypasses DoShowMessage: no DontDestroyOnLoad, no
		/// ResetBoxButtons, and _useAnim keeps its default. The box is its own context object, and
		/// a null text keeps the prefab's message.
		/// </summary>
		public static void ShowWeixinLoginConfirm(string text, UnityAction<bool, object> action) {
			ConfirmationBox box = PopupConfig.Instance.InstantiatePopup<ConfirmationBox>("ConfirmLoginWeixin");

			box._callback = box;
			if (text != null)
				box.TextMessage.text = text;

			if (action != null)
				box.CompletionEvents.AddListener (action);
		}
    }
}
