/*
 * Mutable speed mode command record. Type selects InitRoom, RoomInfo, QueueStatus or BeginJump,
 * and the other fields and callbacks carry that command's room, field and server data.
 */
namespace Common.SpeedMode
{
    public class Commands
    {
		public enum Type
		{
			InitRoom,
			RoomInfo,
			QueueStatus,
			BeginJump,
		}

		public Type type;
		public System.Action<Actions.Jump> onJump;
		public System.Action<Actions.Queue> onQueue;

		public RoomType roomType;

		public Components.Queue.Model[] fieldModels;

		public SpeedModeFieldInfo currentField;

		public bool isFieldSwitched;
		
		public string serverName;
		public ulong multiple;
		public string roomName;

		public Components.Queue.Model fieldModel;
    }
}
