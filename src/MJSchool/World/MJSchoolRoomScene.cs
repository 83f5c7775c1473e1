/*
 * Entry point of the room scene. On Awake it wires the view to the main event queue, creates the
 * room controller over a named receiver queue and the control queue, prepares the game and starts
 * the audio. Events from the control queue reach the ViewsManager through ReceiveEvent. When no
 * AppController exists, the scene pumps the queues itself in Update and takes the game type and
 * mode from its own inspector fields.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using GameBase;
using Mahjong;
using System.Collections;
using DG.Tweening;

namespace MJSchool.World
{
	[RequireComponent(typeof(Components.ViewsManager))]
	public class MJSchoolRoomScene : EventQueueView
	{
		public GameType gameType;
		[SerializeField] private UnityEvent m_OnAwake;

		public Mode testMode;

		public TextMesh TipText;

		private MJSchoolRoomController _roomController;
		private Components.ViewsManager _vm;

		private void Awake()
		{
			Common.CutScene.Hide();

			if (m_OnAwake != null) {
				m_OnAwake.Invoke();
			}

			// Init must run before PrepareGame because Init creates _roomController.
			Init();
			_roomController.PrepareGame();
			MJSchoolAudioSourceManager.Instance.startGame();
			MJSchoolAudioSourceManager.Instance.playGameStart();
		}

		private Components.ViewsManager viewsManager
		{
			get {
				return _vm ?? (_vm = GetComponent<Components.ViewsManager>());
			}
		}

		private void Update()
		{
			// With an AppController present this returns; without one, the scene updates the main
			// queue and the dispatcher itself every frame.
			if (Common.AppController.HasInstance) {
				return;
			}

			Common.AppController.MainEventQueue.Update();
			EventDispatcher.Instance.Update();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		// 初始化函数，正式进入游戏流程
		private void Init()
		{
			setCtrlEventSource(Common.AppController.MainEventQueue);
			setViewEventReceiver(GameBase.EventDispatcher.Instance.RegisterQueue("MJSchool-Queue"));

			// 这段代码是为了不让测试游戏过程时改动常规设置
			if (!Common.AppController.HasInstance) {
				MJSchoolData.GameType = gameType;
				MJSchoolData.GameMode = testMode;
			}

			// The casts require both queues set just above to be GameBase.EventQueue instances.
			_roomController = new MJSchoolRoomController((GameBase.EventQueue)m_receiverQueue, (GameBase.EventQueue)m_ctrlEventQueue);

			if (TipText != null) {
				string originalName = MJSchoolConfig.Instance.GetGameName(MJSchoolData.GameType);
				// Removes one substring from the configured game name and appends a fixed suffix.
				TipText.text = originalName.Replace("黄金岛", "") + "胡牌规则";
			}
		}

		public override void setCtrlEventSource(GameBase.IReadableEventQueue eventQueue)
		{
			// Detaches from the old queue before the base replaces m_ctrlEventQueue; otherwise the
			// old queue would keep calling ReceiveEvent.
			DetachEventQueue(m_ctrlEventQueue);
			base.setCtrlEventSource(eventQueue);
			AttachEventQueue(eventQueue);
		}

		private void AttachEventQueue(GameBase.IReadableEventQueue queue)
		{
			if (viewsManager != null && queue != null) {
				// Detaching first means repeated attaches never register ReceiveEvent twice.
				queue.DetachHandler(ReceiveEvent);
				queue.AttachHandler(ReceiveEvent);
			}
		}

		private void DetachEventQueue(GameBase.IReadableEventQueue queue)
		{
			if (viewsManager != null && queue != null) {
				queue.DetachHandler(ReceiveEvent);
			}
		}

		private void ReceiveEvent(GameBase.EventQueue.Event ev)
		{
			if (viewsManager != null) {
				Components.ViewsManager.ReceiveViewModel(ev.Msg);
			}
		}

		// 绑定在按钮上的游戏退出函数
		public void OnExitToHome()
		{
			Components.ConfirmationBox.ShowMessage("确定要退出挑战吗？", (bool yes, object obj) => {
				if (yes) {
					// The controller quits only when the player confirms.
					_roomController.Quit();
				}
			}, null, Components.ButtonLayoutType.OKButtonOnRight);
		}

		[Cheers.ClickMe]
		private void TestPrepareLevel()
		{
			_roomController.PrepareLevel();
		}
	}
}
