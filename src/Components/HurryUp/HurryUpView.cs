/*
 * Plays the hurry-up reaction for each HurryUpModel: it filters the request, swings the camera to
 * the urging seat for lookTime seconds, and plays the Hurry gesture on that seat's avatar.
 * Trash-talk requests pass only for the seat pairs CouldKnockDesk allows; other requests from the
 * local seat pass only with selfAutoPlay. The model's sound callback fires soundDelaySec after the
 * gesture starts and is cancelled if the gesture is killed first.
 */
using Common;
using Components.Avatar;
using Components.Cam;
using GameBase;
using GameBase.EngineImport;
using UnityEngine;


namespace Components.HurryUp
{
	public class HurryUpView : ModelingViewInTime<HurryUpModel>
	{
		public float lookTime = 1f;// 摄像头拍向玩家多长时间
		
		/// <summary>
		/// 如果游戏中权限和动作中权限引用的位置不一样，那么需要设置此来进行调换，而动作本身是根据位置定义的
		/// </summary>
		[SerializeField]
		private bool _OutCardSeatOrderAscend = true;
		
		[Header("倒计时自动催促设置，请在倒计时组件的OnTimeFlows()上绑定OnCountDownTimeFlows()")]
		
		[Tooltip("倒计时总长至少有多少秒才会触发催促动作")]
		public float totalSecThreshold = 5;// 有时在牌局中如果要等的时间太长或太短都没有必要去催促，总时间设置到一定的阀值，才进行自动催促计时开启。
		
		[Tooltip("倒计时小于百分之多少时，会触发催促动作")]
		public float hurryUpCountdownPercent = 0.5f;	// 倒计时比例达到这个值时开始催促
		
		[Tooltip("倒计时小于多少秒时，会触发催促动作")]
		public float hurryUpCountdownSec = 4f;			// 或剩余时间比这个值少时开始催促
		
		[Tooltip("开始动画多久播敲桌子音效")]
		[SerializeField] private float soundDelaySec = 0.3f;

		[Tooltip("自己被催促时播放动作")]
		[SerializeField] private bool enabledCameraAnimOnUrgedSelf = true;
		
		[Tooltip("自己是否自动播放此动作")]
		[SerializeField] private bool selfAutoPlay = default;
		
		TSeatType _accessedSeat = TSeatType.stInvalid;
		
		[Header("IK")]
		[SerializeField] private bool isUsingIK = false;
		
		[Tooltip("敲桌子时手臂的触摸位置结点")]
		public Transform[] hitDeskTargets   = default;

		private Coroutine _lookingCor;

		/// <summary>
		/// Allows two pairings: Me urging the seat cast from lastPlayerViewIndex, or North urging
		/// Me. When _OutCardSeatOrderAscend is false the two swap roles, giving Me urging North, or
		/// that seat urging Me.
		/// </summary>
		private bool CouldKnockDesk(HurryUpModel model)
		{
			TSeatType me = TSeatType.Me;
			TSeatType self = (TSeatType)(model.lastPlayerViewIndex);
			TSeatType other = TSeatType.North;
			
			if (!_OutCardSeatOrderAscend)
			{
				self = TSeatType.North;
				other = (TSeatType)(model.lastPlayerViewIndex);
			}
			
			if (model.seat == TSeatType.Me && model.beUrgedSeat == self)
			{
				return true;
			}

			if (model.seat == other && model.beUrgedSeat == me)
			{
				return true;
			}

			return false;
		}
		
		protected override void UpdateModel(HurryUpModel model, ref float timeTaken)
		{

			if (model.isFromTrashTalk)
			{
				if (!CouldKnockDesk(model))
				{
					return;
				}
			}
			else
			{
				if (model.seat == TSeatType.Me && selfAutoPlay == false)
				{
					return;
				}
			}

			// The camera move is skipped only when the local seat is the one urged and
			// enabledCameraAnimOnUrgedSelf is off; ResetLook is queued lookTime seconds later.
			if (model.beUrgedSeat != TSeatType.Me
				|| enabledCameraAnimOnUrgedSelf)
			{
				CameraManager.FindInstance.FreeLook(CameraPresetHelper.RoomAvatarSlope((int) model.seat));
				StartCoroutine(PureCoroutine.Delay(CameraManager.FindInstance.ResetLook, lookTime));
			}

			// play animation
			{
				var seat = RoomPlayerAvatar.GetInstance().Avatars[(int) model.seat];

				if (seat != null && seat.isValid)
				{
					// Kept so OnKill can stop a sound still waiting for its delay; it is cleared
					// once the sound plays so a finished coroutine is not stopped.
					Coroutine playSfxCo = null;
					var play = seat.anim.PlayGesture(AvatarGesture.Hurry, null, true);
                    if (model.playSoundDelegate != null)
					{
						play.OnStart(() => {
							playSfxCo = StartCoroutine(CoroutineAnimCreator.DelayAction(soundDelaySec, () => {
								playSfxCo = null;
								model.playSoundDelegate.Invoke();
							}));
						}).OnKill(() => {
							if (playSfxCo != null)
							{
								StopCoroutine(playSfxCo);
								playSfxCo = null;
							}
						});
					}
                    
					if (isUsingIK)
					{
						// hitDeskTargets is indexed by seat value, so it needs an entry for each
						// seat that can play; IK stops after lookTime.
						seat.anim.StartIK(AvatarIKGoal.RightHand, hitDeskTargets[(int)model.seat], IKAction.Position);
						StartCoroutine(CoroutineAnimCreator.DelayAction(lookTime, seat.anim.StopIK));
					}
				}
			}
		}

		
		public void OnCountDownTimeFlows(TSeatType seat, float remainPercent, float totalTime)
		{
		}
	}
}
