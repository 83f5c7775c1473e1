/*
 * Decides whether the wait-for-other-player view may be shown, based on the current user's camera
 * stored item, and builds its view models. Until SetEnable(true) finds a Closeup camera,
 * CanWaitOtherUser is false and both Wait and Reset return null.
 */
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored.Camera;

namespace Components.UserStoreInfo
{
	public class CameraGameWaitOtherPlay
	{
		private UserPropInfo Self
		{
			get
			{
				return App.database.UserInfo;
			}
		}

		public bool CanWaitOtherUser { get; private set; }

		public void SetEnable(bool isEnable)
		{
			if (isEnable)
			{
				CameraType validCameraType = ExtendStoredItemHub.GetValidCameraType(this.Self, App.database, CameraId.GameWaitOtherPlay);
				// Only the Closeup camera type enables waiting; any other result disables it.
				this.CanWaitOtherUser = (validCameraType == CameraType.Closeup);
			}
			else
			{
				this.CanWaitOtherUser = false;
			}
		}

		public Common.GameModel.View.WaitOtherUserViewModel Wait(int viewIdx)
		{
			if (this.CanWaitOtherUser)
			{
				return new Common.GameModel.View.WaitOtherUserViewModel(viewIdx, this.Self);
			}
			return null;
		}

		public Common.GameModel.View.WaitOtherUserViewModel Reset()
		{
			if (this.CanWaitOtherUser)
			{
				return Common.GameModel.View.WaitOtherUserViewModel.Reset();
			}
			return null;
		}
	}
}
