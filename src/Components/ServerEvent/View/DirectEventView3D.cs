/*
 * Plays a 3D, animator-driven presentation for models whose event type is listed in
 * supportEventTypes. Two delegates are resolved from serialized objects and initialised with the
 * model. PlayAnim then runs the show state, holds, and runs the hide state, after which both
 * delegates are torn down. State names are hashed once after deserialization. AnimatorExtension
 * polls the animator's base layer to wait for those hashes.
 */
using System.Threading.Tasks;
using Nornerio.Bamboo.ServerEvent;
using UnityEngine;
using ViewComponents.Async;
using ViewComponents.Runtime.Script.Ext;

namespace Components.ServerEvent.View {
    public class DirectEventView3D : ModelingView<DirectEventViewModel>, ISerializationCallbackReceiver {
        [SerializeField]
        private ServerEventType[] supportEventTypes;
        
        [Header("动画配置")]
        [SerializeField, Components.EditorExtension.ShowAs("使用动画机")]
        private Animator animator;
        [SerializeField, Components.EditorExtension.ShowAs("状态：显示")]
        private string stateNameShow;
        
        [SerializeField, Components.EditorExtension.ShowAs("状态：隐藏")]
        private string stateNameHide;
        
        [Header("组件配置")]
        [SerializeField, EditorExtension.ShowAs("视图初始化")]
        private Object viewIniter;
        
        [SerializeField, EditorExtension.ShowAs("交互功能初始化")]
        private Object actionIniter;

        private int stateShow;
        private int stateHide;

        public override async Task UpdateView(DirectEventViewModel model) {
            // Types not listed in supportEventTypes are left to other views.
            if (!System.Array.Exists(supportEventTypes, it => model.EventType == it)) {
                return;
            }
            
            // Either delegate may fail to resolve, so each call below is null-conditional.
            var actionView = actionIniter.ParseComponent<IDirectEventViewDelegate>();
            var view = viewIniter.ParseComponent<IDirectEventViewDelegate>();
            actionView?.InitView(model);
            view?.InitView(model);
            
            await PlayAnim(model);
            
            actionView?.DestroyView();
            view?.DestroyView();                       
        }

        private async Task PlayAnim(DirectEventViewModel model) {
            animator.Play(stateShow);
            // Wait up to 1 s for the show state to start. Its length times speed then bounds the
            // wait for it to end, with 1 s of slack. For example, length 2 and speed 1 give a 3000
            // ms timeout.
            var targetStateInfo = await animator.WaitIntoState(stateShow, 1000);
            await animator.WaitOutState(stateShow, (int)(targetStateInfo.length * targetStateInfo.speed * 1000 + 1000));
            // Hold for the longer of DurationMs and the clip time, e.g. 3000 ms against 2 s holds
            // 3 s.
            await new WaitForSeconds(Mathf.Max(model.DurationMs * .001f, targetStateInfo.length * targetStateInfo.speed));

            animator.Play(stateHide);
            // If a wait times out, the default state info has zero length and speed, so the
            // following wait is zero seconds.
            targetStateInfo = await animator.WaitIntoState(stateHide, 1000);
            await new WaitForSeconds(targetStateInfo.length * targetStateInfo.speed);
        }

        //for inspector
        public void OnBeforeSerialize() {
            
        }

        //for runtime
        public void OnAfterDeserialize() {
            // Cached as hashes so they can be compared with shortNameHash during polling.
            stateShow = Animator.StringToHash(stateNameShow);
            stateHide = Animator.StringToHash(stateNameHide);
        }
    }

    static class AnimatorExtension {
        public static Task<AnimatorStateInfo> WaitIntoState(this Animator animator, int state, int timeoutMs) {
            return WaitStateByFunc(animator, state, timeoutMs, (s1, s2) => s1 != s2);
        }
        
        public static Task<AnimatorStateInfo> WaitOutState(this Animator animator, int state, int timeoutMs) {
            return WaitStateByFunc(animator, state, timeoutMs, (s1, s2) => s1 == s2);
        }

        /// <summary>
        /// Polls layer 0 every 50 ms while func holds, and returns the current state info once it
        /// stops holding. It returns a default state info once more than timeoutMs has elapsed,
        /// e.g. after 21 polls for 1000 ms.
        /// </summary>
        private static async Task<AnimatorStateInfo> WaitStateByFunc(
                Animator animator, int state, int timeoutMs, System.Func<int, int, bool> func
        ) {
            var usingTime = 0;
            var step = 50;
            while (func(animator.GetCurrentAnimatorStateInfo(0).shortNameHash, state)) {
                await Task.Delay(step);
                usingTime += step;
                if (usingTime > timeoutMs) {
                    return default;
                }
            }

            return animator.GetCurrentAnimatorStateInfo(0);
        }
    }
}
