/*
 * Store result popup with three modes: a confirm box with OK and Cancel, and success or fail boxes
 * with Close. The static Show methods create it through PopupConfig, attach the listener and tag,
 * and call show, which sets the texts and visible buttons and starts the showing state. Update
 * then moves from showing to idle after ShowingSec. Success and fail boxes close themselves after
 * IdleSec of idle, while confirm boxes wait for a button. Closing invokes CompletionEvents with
 * the popup, whether OK was pressed and the tag, then destroys the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GameBase;
using Common;

namespace Components
{
	/// <summary>
	/// Caller data handed back unchanged to the completion listener.
	/// </summary>
	public class TStorePopupTag
	{
		public string stringTag = "";
		public int intTag = -1;
		public float floatTag = 0;
		public bool boolTag = false;
		public object objectTag = null;
	}
	public class StorePopup : MonoBehaviour
	{
		/// <summary>
		/// msNone is the default, in which Update does nothing; msHiding marks a popup that has
		/// already closed.
		/// </summary>
		private enum TMessageState
		{
			msNone,
			msShowing,
			msIdle,
			msHiding
		}
		private enum TMessageType
		{
			mtConfirm,
			mtSuccess,
			mtFail
		}
		public GameObject BtnClose;
		public GameObject BtnOK;
		public GameObject BtnCancel;

		public GameObject FailFlag;
		public GameObject SuccFlag;

		public Text	TextInfo;
		
		public Text TextHint;
		public Text TextQuery;
		
		[Serializable]
		public class TCompletionEvents : UnityEvent<StorePopup, bool, TStorePopupTag>
		{
		}
		public TCompletionEvents CompletionEvents;

		public float IdleSec = 8.0f;
		public float ShowingSec = 0.3f;

		private TMessageState m_State;
		/// <summary>
		/// When show runs before Start, as in the static Show methods, Start's initSprites
		/// reapplies the chosen mode's layout.
		/// </summary>
		private TMessageType m_Type = TMessageType.mtSuccess;
		private TStorePopupTag m_Callback;
		private float m_ElapsedSec;

		private const string csPrefabName = "StorePopup";

		void Start()
		{
			initSprites();
		}

		// Update is called once per frame
		void Update()
		{
			if (m_State == TMessageState.msNone)
			{
				return;
			}
			
			m_ElapsedSec += Time.deltaTime;
			switch (m_State)
			{
				case TMessageState.msShowing:
					if (m_ElapsedSec >= ShowingSec)
					{
						m_State = TMessageState.msIdle;
						// The overshoot carries into idle time; for example, 0.35 s elapsed with
						// ShowingSec 0.3 starts idle at 0.05.
						m_ElapsedSec -= ShowingSec;
					}
					break;
				case TMessageState.msIdle:
					// Confirm boxes never time out.
					if (m_ElapsedSec >= IdleSec && m_Type != TMessageType.mtConfirm)
					{
						processClosing(false);
					}
					break;
			}
		}

		
		void initSprites()
		{
			BtnOK.SetActive(m_Type == TMessageType.mtConfirm);
			BtnCancel.SetActive(m_Type == TMessageType.mtConfirm);

			BtnClose.SetActive(m_Type == TMessageType.mtFail || m_Type == TMessageType.mtSuccess);
			FailFlag.SetActive(m_Type == TMessageType.mtFail);
			SuccFlag.SetActive(m_Type == TMessageType.mtSuccess);
		}

		void processClosing(bool isConfirmed)
		{
			// Closing works only from idle, so buttons pressed during the showing phase are
			// ignored, and msHiding blocks a second callback.
			if (m_State == TMessageState.msIdle)
			{
				m_State = TMessageState.msHiding;
				m_ElapsedSec = 0;
				if (CompletionEvents != null)
				{
					CompletionEvents.Invoke(this, isConfirmed, m_Callback);
				}
				Destroy(gameObject);
				Resources.UnloadUnusedAssets();
			}
		}

		void show(TMessageType messageType, string query, string info)
		{
			m_State = TMessageState.msShowing;
			m_ElapsedSec = 0;

			m_Type = messageType;
			switch (m_Type)
			{
				case TMessageType.mtConfirm:
					// Confirm mode fills the query and hint texts; the other modes put info into
					// TextInfo and ignore query.
					TextQuery.text = query;
					TextHint.text = info;
					break;
				default:
					TextInfo.text = info;
					break;
			}

			initSprites();
		}

		private static StorePopup Create(UnityAction<StorePopup, bool, TStorePopupTag> action, TStorePopupTag tag)
		{
			StorePopup result = PopupConfig.Instance.InstantiatePopup<StorePopup>(null);

			result.m_Callback = tag;
			if (action != null)
			{			
				// CompletionEvents is created when the prefab supplies none, so the listener
				// always has an event to join.
				if (result.CompletionEvents == null) 
				{
					result.CompletionEvents = new StorePopup.TCompletionEvents();
				}
				result.CompletionEvents.AddListener(action);
			}
	        return result;
		}

		public void OnButtonOkClicked()
		{
			processClosing(true);
		}
		public void OnButtonCloseClicked()
		{
			processClosing(false);
		}
		public void OnButtonCancelClicked()
		{
			processClosing(false);
		}

		#region static method
	    /// <summary>
	    /// 目前查询框主要是使用于多个界面需要执行删除操作后的提示
	    /// </summary>
	    /// <param name="query">查询框主标题</param>
	    /// <param name="hint">查询框副标题</param>
	    /// <param name="action">查询框操作回调</param>
	    /// <param name="tag">操作备注数据</param>
	    public static void ShowConfirmBox(string query, string hint, UnityAction<StorePopup, bool, TStorePopupTag> action, TStorePopupTag tag)
	    {
	        Create(action, tag).show(TMessageType.mtConfirm, query, hint);
	    }

	    /// <summary>
	    /// 查失败框
	    /// </summary>
	    /// <param name="info">提示内容</param>
	    /// <param name="action">回调</param>
	    /// <param name="tag">操作备注数据</param>
	    public static void ShowFailBox(string info, UnityAction<StorePopup, bool, TStorePopupTag> action, TStorePopupTag tag)
	    {
	        Create(action, tag).show(TMessageType.mtFail, "", info);
	    }


	    /// <summary>
	    /// 成功框
	    /// </summary>
	    /// <param name="info">提示内容</param>
	    /// <param name="action">回调</param>
	    /// <param name="tag">操作备注数据</param>
	    public static void ShowSuccessBox(string info, UnityAction<StorePopup, bool, TStorePopupTag> action, TStorePopupTag tag)
	    {
	       Create(action, tag).show(TMessageType.mtSuccess, "", info);
	    }

	    #endregion
	}
}
