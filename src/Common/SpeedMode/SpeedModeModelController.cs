using System;
using System.Collections.Generic;
using System.Linq;
using GameBase;

namespace Common.SpeedMode
{
    /// <summary>
    /// The speed-mode (极速场) model of a room: asks the server whether speed mode is supported on
    /// entering the hall, shows the fields it offers, queues for a higher field (Actions.Queue) and,
    /// once the server has entered the player into a field, sets the app's room type and field.
    /// Only speed-mode rooms use it (see IsSupport).
    /// </summary>
    public class SpeedModeModelController : GameModelControllerBase
    {
        public static bool IsSupport(string gameSign, RoomType roomType)
        {
            return roomType == RoomType.SPEED_MODE;
        }

        private readonly RoomType m_roomType;
        private List<SpeedModeFieldInfo> m_fields = new List<SpeedModeFieldInfo>();
        private SpeedModeFieldInfo m_enteredField;

        public SpeedModeModelController(RoomType roomType)
        {
            m_roomType = roomType;
        }

        public override void RegisterCommMsg(Action<Type> register)
        {
            register(typeof(Responses.SpeedModeSupport));
            register(typeof(Responses.SpeedModeFields));
            register(typeof(Responses.SpeedModeEnter));
        }

        public override void EnterHall(GameModelEvents.EnterHall cmd, long receiveTimeTicks)
        {
            SendCommData(new Requests.CheckSpeedModeSupport().Pack());
        }

        public void didReceiveSpeedModeSupport(Responses.SpeedModeSupport msg, long ticks)
        {
            if (!msg.isSupported)
            {
                return;
            }
            SafePush(new Commands
            {
                type = Commands.Type.InitRoom,
                roomType = m_roomType,
                onJump = OnJump,
                onQueue = OnQueue,
            });
        }

        public void didReceiveSpeedModeFields(Responses.SpeedModeFields msg, long ticks)
        {
            m_fields = msg.fields ?? new List<SpeedModeFieldInfo>();
            var app = AppController.Instance;
            var current = m_fields.FirstOrDefault(f => f.level == app.RoomLevel);
            var server = app.JoinServerInfo;
            SafePush(new Commands
            {
                type = Commands.Type.RoomInfo,
                roomType = m_roomType,
                fieldModels = m_fields.Select(ToQueueModel).ToArray(),
                currentField = current,
                serverName = server == null ? null : server.m_ServerName,
                multiple = app.RoomMultiple,
                roomName = current == null ? null : current.DisplayName,
            });
        }

        /// <summary>
        /// The server has entered the player into the field it queued for: the room's type and
        /// field switch to it and the view is told to begin the jump.
        /// </summary>
        public void didReceiveSpeedModeEnter(Responses.SpeedModeEnter msg, long ticks)
        {
            m_enteredField = m_fields.FirstOrDefault(f => f.level == msg.level)
                ?? new SpeedModeFieldInfo { level = msg.level };
            var isFieldSwitched = msg.level != AppController.Instance.RoomLevel;
            GAImportSpeedMode.JumpRoom(AppController.GameSign, msg.level);
            AppController.Instance.SetRoomTypeAndField(RoomType.SPEED_MODE, m_enteredField, false);
            SafePush(new Commands
            {
                type = Commands.Type.BeginJump,
                roomType = m_roomType,
                currentField = m_enteredField,
                isFieldSwitched = isFieldSwitched,
                roomName = m_enteredField.DisplayName,
                multiple = m_enteredField.multiple,
            });
        }

        /// <summary>
        /// Joining or leaving the queue of a field: the id is the field's level.
        /// </summary>
        private void OnQueue(Actions.Queue action)
        {
            uint level;
            if (!uint.TryParse(action.id, out level))
            {
                DebugWrapper.LogError("Speed mode queue id error: " + action.id);
                return;
            }
            SendCommData(new Requests.SpeedModeQueue { isQueue = action.isJoin, level = level }.Pack());
            if (action.isJoin)
            {
                GAImportSpeedMode.RequestJump(AppController.GameSign, level);
            }
            else
            {
                GAImportSpeedMode.CancelJump(AppController.GameSign, level);
            }

            var field = m_fields.FirstOrDefault(f => f.level == level);
            var model = field != null ? ToQueueModel(field) : new Components.Queue.Model { id = action.id };
            model.status = action.isJoin ? Components.Queue.Status.Queuing : Components.Queue.Status.NotInQueue;
            SafePush(new Commands
            {
                type = Commands.Type.QueueStatus,
                roomType = action.roomType,
                fieldModel = model,
            });
        }

        /// <summary>
        /// The jump shown by the view has ended: the cut scene of the entered field is shown.
        /// </summary>
        private void OnJump(Actions.Jump action)
        {
            if (m_enteredField == null)
            {
                return;
            }
            AppController.Instance.SetRoomTypeAndField(RoomType.SPEED_MODE, m_enteredField, true);
        }

        private static Components.Queue.Model ToQueueModel(SpeedModeFieldInfo field)
        {
            return new Components.Queue.Model
            {
                id = field.level.ToString(),
                status = Components.Queue.Status.NotInQueue,
                dest = field.DisplayName,
            };
        }
    }
}
