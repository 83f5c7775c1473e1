/*
 * Shows one friend status line at a time and lets callers await until its animation has finished.
 * UpdateView ignores models meant for another list layout, shows a plain message when there is no
 * user, and otherwise builds the text from the user's latest activity. ShowMessageAsync sets the
 * text, fires the show trigger and waits for the animator to reach the hide state.
 * FriendsEntryView calls ShowMessage directly, without waiting.
 */
using System.Collections;
using System.Threading.Tasks;
using Cheers;
using Components.UI.PlayerList;
using Components.User;
using Nornerio.Bamboo.Hyperlink.Types;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.PubSub;
using GameBase;
using UnityEngine;
using UnityEngine.UI;
using ViewComponents.Async;

namespace Components.Friends {
    /// <summary>
    /// 玩家状态变化滚动显示界面
    /// </summary>
    public class UserStatusChangedView : ModelingView<UserStatusChangedView.Model> {
        public class Model {
            public UserData UserData;

            public string Message;

            public PlayerListLayoutType ListLayoutType;
        }

        [SerializeField]
        private Animator _animator;

        [SerializeField]
        private Text _textMessage;

        /// <summary>
        /// _animator播放时触发参数的名称
        /// </summary>
        [SerializeField]
        private string _animShowStatus;

        /// <summary>
        /// _animator结束检查时的动画名称
        /// </summary>
        [SerializeField]
        private string _animHideStateName;

        [SerializeField]
        private PlayerListLayoutType listLayoutType;

        public override async Task UpdateView(Model model) {
            // Several of these views may share one model stream. Each handles only models whose
            // layout type matches its own serialized listLayoutType.
            if (model.ListLayoutType != listLayoutType) { return; }

            if (model.UserData == null) {
                if (!string.IsNullOrEmpty(model.Message)) {
                    await ShowMessageAsync(model.Message);
                }

                return;
            }

            var activity = model.UserData.LatestActivity;
            var message = activity.Message;

            // The nickname is preferred; a missing UserInfo or an empty nickname falls back to
            // Username.
            var displayName = model.UserData.UserInfo?.nickName;

            if (string.IsNullOrEmpty(displayName)) {
                displayName = model.UserData.Username;
            }

            // Only activities located in a game get rebuilt text, made of the configured short
            // game name plus the server name. E.g. short name X and server Y give XY. Other
            // activity types and non-game locations keep activity.Message.
            if (activity.Location is GameHyperlink gameHyperlink) {
                var gameName = Configs.GetGameConfig(
                                               Common.GameSigns.GetGameSign(gameHyperlink.gameType)).
                                           ShortGameName +
                               gameHyperlink.serverName;
                if (activity.Type == UserActivityType.Winning) {
                    message = $"{displayName}\n在{gameName}获得大胜！";
                }
                else if (activity.Type == UserActivityType.Entering) {
                    message = $"{displayName}\n进入了{gameName}";
                }
                else if (activity.Type == UserActivityType.Leaving) {
                    message = $"{displayName}\n离开了{gameName}";
                }
            }

            await ShowMessageAsync(message);
        }

        /// <summary>
        /// Without an animator there is nothing to wait for, and the task completes right after the
        /// text is set.
        /// </summary>
        private async Task ShowMessageAsync(string message) {
            ShowMessage(message);
            if (_animator != null) {
                await StartCoroutine(WaitAnim());
            }
        }

        private IEnumerator WaitAnim() {
            // The first second lets the show trigger move the animator away from the hide state.
            // Without it, an animator still sitting in that state would end the wait at once.
            // After that it polls layer 0 every frame.
            yield return new WaitForSeconds(1f);
            while (_animator.GetCurrentAnimatorStateInfo(0).shortNameHash != Animator.StringToHash(_animHideStateName)) {
                yield return null;
            }
        }

        /// <summary>
        /// An empty or null message keeps the previous text but still replays the show trigger.
        /// </summary>
        public void ShowMessage(string message) {
            if (!string.IsNullOrEmpty(message)) {
                _textMessage.text = message;
            }

            if (_animator != null) {
                _animator.SetTrigger(_animShowStatus);
            }
        }

        [ClickMe]
        private void TestPushAStatus() {
            var ri = UnityEngine.Random.Range(0, 100);
            var displayName = $"李铁柱{ri}号";

            var userData = new UserData(displayName);
            var m = new Model {
                UserData = userData,
            };
            var updater = UserData.GetUpdater(
                new UserActivity {
                    Type = ri % 2 == 0
                               ? UserActivityType.Entering
                               : UserActivityType.Leaving,
                    Location = new GameHyperlink {
                        gameType = ServerGameType.HundredZeroSixEightChess,
                        serverName = "超级高手"
                    },
                    UserName = displayName,
                });
            updater(userData);
            PubQueueManager.AttachPubQueue(App.viewModelPubsub, "UserActivity").AddToTail(m);
        }
    }
}
