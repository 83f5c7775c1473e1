/*
 * Shows the friends entry as a two-state toggle. The entry button opens the friend list through
 * the model's delegates and swaps itself for the hide button, and the hide button reverses that.
 * Nothing is shown when the model is not interactable, and opening is refused with a notice when
 * no friend is online.
 */
using System;
using System.Threading.Tasks;
using Components.Prop.View;
using Components.UI;
using GameBase;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ViewComponents.Runtime.Script.Ext;

namespace Components.Friends {
    /// <summary>
    /// 好友系统进入按钮
    /// </summary>
    public class FriendsEntryView : ModelingView<FriendsEntryView.Model> {
        public class Model {
            /// <summary>
            /// 获取查询在线好友数量的函数
            /// </summary>
            public Func<Task<int>> onlineFriendCountDelegate;

            public Action openDelegate;

            public Action hideDelegate;

            public bool Interactable;
        }

        [SerializeField]
        private Button btnEntry;

        [SerializeField]
        private Button btnHide;

        [SerializeField]
        private UserStatusChangedView _statusChangedView;

        /// <summary>
        /// Rebinds both click handlers to the given model on each call. It does no async work and
        /// finishes synchronously.
        /// </summary>
        public override Task UpdateView(Model model) {
            if (!model.Interactable) {
                btnEntry.gameObject.SetActive(false);
                btnHide.gameObject.SetActive(false);
                return Task.CompletedTask;
            }

            btnEntry.gameObject.SetActive(true);
            btnHide.gameObject.SetActive(false);

            btnEntry.onClick.SetListener(async () => {
                // The online count is fetched on every click. When it is 0 the buttons stay as
                // they are and only the notice is shown through _statusChangedView.
                if (await model.onlineFriendCountDelegate.Invoke() == 0) {
                    _statusChangedView.ShowMessage("暂无好友在游戏中喔~\n赠送道具给微信朋友加好友吧!");
                    return;
                }
                model.openDelegate.Invoke();
                btnEntry.gameObject.SetActive(false);
                btnHide.gameObject.SetActive(true);
            });
            btnHide.onClick.SetListener(() => {
                model.hideDelegate.Invoke();
                btnEntry.gameObject.SetActive(true);
                btnHide.gameObject.SetActive(false);
            });
            return Task.CompletedTask;
        }
    }
}
