/*
 * Wraps one avatar gesture animation in a coroutine that ends when the animation is killed. Run
 * looks up the seat's AvatarPlayer and builds a gesture-only AvatarAnimMix from an
 * AvatarAnimParameter. It attaches the finish and skip callbacks to the named animation event,
 * then yields on a signal that the mix's OnKill callback triggers.
 */
using System;
using System.Collections;
using UniRx;
using ViewComponents.Runtime.Script.Ext;

using RoomPlayerAvatar = Common.RoomPlayerAvatar;

namespace Components.Avatar
{
    /// <summary>
    /// 基於AvatarPlayer的動畫助手方法
    /// </summary>
    public class AvatarAnimHelper
    {
        /// <summary>
        /// 播放Avatar動畫等動畫結束
        /// 
        /// 支持中斷
        /// </summary>
        /// <param name="seat">座位</param>
        /// <param name="animParam">參數配置</param>
        /// <param name="onStart">開始動畫的回調</param>
        /// <param name="onFinish">動畫自然停止的回調</param>
        /// <param name="onSkip">動畫被中斷的回調</param>
        /// <returns>協程的枚舉對象</returns>
        public static IEnumerator Run(int seat, AvatarAnimParameter animParam, Action<AvatarPlayer> onStart, Action onFinish = null, Action onSkip = null)
        {
            var avatar = RoomPlayerAvatar.GetInstance(false).Avatars[seat];
            // A missing or invalid avatar counts as finished: onFinish runs, onStart does not, and
            // the coroutine ends without waiting.
            if (avatar == null || !avatar.isValid)
            {
                onFinish?.Invoke();
                yield break;
            }
            onStart?.Invoke(avatar);
            // The coroutine yields this signal, which only the OnKill callback below triggers, so
            // it resumes once the animation is killed.
            var signal = new WaitForSignal();
            avatar.anim.Play(AvatarAnimMix.Make(animParam.gesture, null, null, animParam.gestureKey, null, null)
             .AddEventCallback(animParam.onFinishEventName, onFinish, onSkip)
             .OnKill(_ =>
             {
                 signal.Trigger();
             }), true);
            yield return signal;
        }

        public class AvatarAnimParameter
        {
            public AvatarGesture gesture;
            public string gestureKey;
            public string onFinishEventName;

            public AvatarAnimParameter(AvatarGesture gesture, string gestureKey, string onFinishEventName)
            {
                this.gesture = gesture;
                this.gestureKey = gestureKey;
                this.onFinishEventName = onFinishEventName;
            }
            public override string ToString()
            {
                // Formats the parameter as gesture/key(event). For example, key "wave" and event
                // "end" give "<gesture>/wave(end)".
                return $"{gesture}/{gestureKey}({onFinishEventName})";
            }
        }
    }
}
