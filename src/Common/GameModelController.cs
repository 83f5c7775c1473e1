/*
 * Base class for a game's model layer, plus the event structs it handles. The owner wires
 * delegates for pushing view models, sending comm data, forwarding to the room controller and
 * reading room data. Each helper falls back or returns false when its delegate is unset. Setting
 * ModelQueue registers the instance with that event queue, and SafePush sends messages either to
 * PushToView or through the queue. Subclasses override the lifecycle hooks for hall, room, game
 * start, game over and balance.
 */
using Components;
using GameBase;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// （Mobx里面称为Store）mvc框架中model层的具体实现基类。负责mvc框架的communication和controller由开发者进行扩展
    /// model普遍把接收到的command转换成subModel，subModel交给controller去抛给view的AddModel，
    /// </summary>
    abstract public class GameModelControllerBase
    {
        public Action<Components.ViewModel> PushToView;
        public Func<List<String>, bool> PushToComm;
        public Action<object> PushToCtrler;
        public Func<GameBase.RoomCommDataBase> GetRoomData;

        /// <summary>
        /// Backing field for ModelQueue; change it only through the property so that queue
        /// registration stays in step.
        /// </summary>
        private EventQueue m_modelQueue;
        /// <summary>
        /// 注册commMsg
        /// </summary>
        public virtual void RegisterCommMsg(Action<Type> register) { }

        public void update(long msElapsed)
        {
        }

        //使用QueueMessage模型，一个state对应一种view对应一种command
        //使用queue消除状态和口对view函数调用的依赖
        public EventQueue ModelQueue
        {
            get
            {
                return m_modelQueue;
            }
            // Unregisters from the old queue before registering with the new one; assigning the
            // current queue again does nothing, and null just detaches.
            set
            {
                if (m_modelQueue != value)
                {
                    if (m_modelQueue != null) m_modelQueue.Unregister(this);
                    m_modelQueue = value;
                    if (m_modelQueue != null) m_modelQueue.Register(this);
                }
            }
        }

        /// <summary>
        /// PushToView wins when it is set: the message is wrapped in a ViewModel with the blocking
        /// flag and never reaches the queue. With neither a delegate nor a queue, the message is
        /// dropped.
        /// </summary>
        protected void SafePush<T>(T msg, bool isBlocking = true)
        {
            if (this.PushToView != null)
            {
                this.PushToView(new ViewModel
                {
                    modelData = msg,
                    isBlockMode = isBlocking,
                });
                return;
            }

            if (m_modelQueue != null)
            {
                //阻塞消息进入队列按顺序处理，非阻塞消息直接Dispatch
                if (isBlocking)
                {
                    m_modelQueue.PushMsg(msg);
                }
                else
                {
                    m_modelQueue.Dispatch(msg);
                }
            }
        }

        public virtual void Dispose()
        {
        }

        protected GameBase.ICommDataSender CommDataSender { get; private set; }
        public void SetDataSender(GameBase.ICommDataSender sender)
        {
            this.CommDataSender = sender;
        }

        /// <summary>
        /// Returns null when no GetRoomData delegate is wired.
        /// </summary>
        protected GameBase.RoomCommDataBase RoomData
        {
            get
            {
                if (this.GetRoomData != null)
                {
                    return this.GetRoomData();
                }

                return null;
            }
        }

        protected bool PushToRoomController(object msg)
        {
            if (this.PushToCtrler != null)
            {
                this.PushToCtrler(msg);
                return true;
            }

            return false;
        }

        /// <summary>
        /// PushToComm takes priority over the sender set by SetDataSender; false means neither is
        /// available or the chosen one reported failure.
        /// </summary>
        protected bool SendCommData(List<string> data)
        {
            if (this.PushToComm != null)
            {
                return this.PushToComm(data);
            }

            if (CommDataSender != null)
            {
                return CommDataSender.sendData(data);
            }

            return false;
        }

        //进入大厅
        public virtual void EnterHall(GameModelEvents.EnterHall cmd, long receiveTimeTicks)
        {

        }

        /// <summary>
        /// Like the other hooks here, it is empty unless a subclass overrides it.
        /// </summary>
        public virtual void ExitHall(GameModelEvents.ExitHall cmd, long receiveTimeTicks)
        { }

        //进入房间
        public virtual void EnterRoom(GameModelEvents.EnterRoom cmd, long receiveTimeTicks)
        {
        }
        //开始游戏
        public virtual void StartGame(GameBase.TGameStartViewCmd cmd, long receiveTimeTicks)
        {
        }
        //游戏结束
        public virtual void GameOver(GameModelEvents.GameOver cmd, long receiveTimeTicks)
        {
        }
        //显示结算
        public virtual void EnterBalance(GameModelEvents.EnterBalance cmd, long receiveTimeTicks)
        {
        }
         
    }

    /// <summary>
    /// 给model用的事件
    /// </summary>
    public partial class GameModelEvents
    {
        /// <summary>
        /// 进入大厅
        /// </summary>
        [EventQueueMessage(Channel = "game.model.common")]
        public struct EnterHall
        {
            public GameBase.TGameServerBase ServerInfo;
        }

        /// <summary>
        /// 进入房间
        /// </summary>
        [EventQueueMessage(Channel = "game.model.common")]
        public struct EnterRoom
        {
            public string RoomName;
            public bool IsBackFromBalance;
        }

        /// <summary>
        /// 游戏结束
        /// </summary>
        [EventQueueMessage(Channel = "game.model.common")]
        public struct GameOver
        {
            public bool IsWinNone;
        }
    }
}
