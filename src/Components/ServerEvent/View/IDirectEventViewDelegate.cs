/*
 * Defines the init/destroy pair that DirectEventView3D calls around its animation, plus two
 * implementations. DefaultEventViewDelegate fills the avatar, the 3D target slot and the action
 * caption, and plays a sound. Subclasses customise the target through Init3DTarget.
 * DirectEventActionDelegate instead binds the model's click callbacks to tap handlers and disables
 * them again on destroy.
 */
using System.Linq;
using Components.Audio;
using Components.Avatar;
using Components.User;
using Nornerio.Bamboo.ServerEvent;
using UnityEngine;
using ViewComponents.Runtime.Script.Ext;

namespace Components.ServerEvent.View {
    public interface IDirectEventViewDelegate {
        void InitView(DirectEventViewModel model);
        void DestroyView();
    }

    public class DefaultEventViewDelegate : MonoBehaviour, IDirectEventViewDelegate {
        [Header("人物配置")]
        [SerializeField, EditorExtension.ShowAs("形象")]
        protected AvatarPlayer avatarPlayer;
        
        [SerializeField, EditorExtension.ShowAs("名字")] 
        protected TextMesh playerNameTxt;

        [SerializeField]
        protected AnimConfig[] animAfterBornConfig;
        
        [Header("3D物体配置")]
        [SerializeField, EditorExtension.ShowAs("根节点")]
        protected Transform targetRoot;

        [SerializeField, EditorExtension.ShowAs("名字")]
        protected TextMesh targetNameTxt;

        [Header("自定义操作区")]
        [SerializeField, EditorExtension.ShowAs("文字")] 
        protected TextMesh actionTxt;
        
        [Header("音效")]
        [SerializeField]
        private AudioClip audioShow;

        /// <summary>
        /// Maps event types to an entry gesture and stance and a stance to hold afterwards.
        /// </summary>
        [System.Serializable]
        protected class AnimConfig {
            public ServerEventType[] SupportEventType;
            public AvatarGesture Gesture;
            public string GestureKey;
            public AvatarStance Stance;
            public string StanceKey;
            public AvatarStance AfterStance;
        }
        
        /// <summary>
        /// Order: player, then target, then action caption, then the sound.
        /// </summary>
        public void InitView(DirectEventViewModel model) {
            InitPlayer(model);
            Init3DTarget(model);
            InitAction(model);
            App.audioPlayer.PlayOneShot(audioShow, AudioSourceType.Audio);
        }

        protected virtual void Init3DTarget(DirectEventViewModel model) {
            //nothing
        }

        protected void Instantiate3DTarget(GameObject prefab) {
            // A null prefab leaves the target root empty.
            if (prefab == null) {
                return;
            }
            Instantiate(prefab, targetRoot);
        }

        protected void Init3DTargetName(string txt) {
            targetNameTxt.text = txt;
        }

        protected virtual void InitAction(DirectEventViewModel model) {
            // Uses the first button's title. A null or empty button list, or a null title, gives
            // an empty caption.
            actionTxt.text = model.Buttons?.FirstOrDefault ()?.Title ?? "";
        }

        protected virtual void InitPlayer(DirectEventViewModel model) {
            var userOfFrom = model.userOfFrom;
            // Without user info, the avatar and name are cleared and no animation plays.
            if (userOfFrom?.UserInfo == null) {
                avatarPlayer.Clear();
                playerNameTxt.text = string.Empty;
                return;
            }
            
            avatarPlayer.Refresh(userOfFrom.UserInfo.GetSex(), userOfFrom.UserInfo.GetAvatarItemSet(App.database), true);
            playerNameTxt.text = userOfFrom.GetNickOrName();

            // The first config whose types include this event wins, so inspector order decides
            // overlaps.
            var anim = animAfterBornConfig.FirstOrDefault(c => c.SupportEventType.Contains(model.EventType));
            if (anim != null) {
                avatarPlayer.anim.Play(
                    AvatarAnimMix.Make(anim.Gesture, anim.Stance, null, anim.GestureKey, anim.StanceKey, null), true
                ).Next(
                    AvatarAnimMix.Make(null, anim.AfterStance, null, null, null, null)
                );
            }
        }

        public virtual void DestroyView() {
            avatarPlayer.Clear();
            playerNameTxt.text = string.Empty;
            // Removes anything Instantiate3DTarget added, so the next InitView starts from an
            // empty root.
            targetRoot.DestroyChildren();
            targetNameTxt.text = string.Empty;
            actionTxt.text = string.Empty;
        }
    }

    public class DirectEventActionDelegate : MonoBehaviour, IDirectEventViewDelegate {
        [SerializeField, EditorExtension.ShowAs("自定义操作")]
        private Object actionInvoker;

        [SerializeField, EditorExtension.ShowAs("位置")]
        private Object locationInvoker;

        [SerializeField, EditorExtension.ShowAs("来源")]
        private Object fromInvoker;
        
        public void InitView(DirectEventViewModel model) {
            // From and Location taps are enabled only for non-empty texts, and the action tap only
            // when a first button exists.
            HandleClick(fromInvoker, model.OnClickFrom, !string.IsNullOrEmpty(model.From));
            HandleClick(locationInvoker, model.OnClickLocation, !string.IsNullOrEmpty(model.Location));
            var buttonModel = model.Buttons?.FirstOrDefault();
            HandleClick(actionInvoker, buttonModel?.OnClick, buttonModel != null);
        }

        /// <summary>
        /// Targets that do not resolve to ITapDelegate are skipped. The handler is set even when
        /// disabled, and it may be null when no button exists.
        /// </summary>
        private void HandleClick(Object target, System.Action action, bool enable) {
            var invoker = target.ParseComponent<ITapDelegate>();
            if (invoker == null) {
                return;
            }
            invoker.SetTapHandler(action);
            invoker.SetInteractable(enable);
        }

        /// <summary>
        /// Only interactivity is turned off; the handlers set by InitView stay attached until the
        /// next InitView replaces them.
        /// </summary>
        public void DestroyView() {
            (fromInvoker.ParseComponent<ITapDelegate>())
                ?.SetInteractable(false);
            (locationInvoker.ParseComponent<ITapDelegate>())
                ?.SetInteractable(false);
            (actionInvoker.ParseComponent<ITapDelegate>())
                ?.SetInteractable(false);
        }
    }
}
