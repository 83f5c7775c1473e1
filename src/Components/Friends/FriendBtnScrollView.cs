/*
 * Drives a prev or next page button at the edge of the player list that reacts to something being
 * dragged over it. Each accepted hover pages the list one way and fires the matching animator
 * trigger. A cooldown timer then blocks further hovers and, when it ends, returns the animator to
 * idle.
 */
using System;
using Components.Prop.View;
using Components.UI;
using Components.UI.PlayerList;
using Components.User;
using GameBase;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.PubSub;
using UI.Extensions.RecyclerView;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Timer = System.Timers.Timer;

namespace Components.Friends {
    /// <summary>
    /// 界面上近日朋友边缘按钮滚动界面
    /// </summary>
    [RequireComponent(typeof(Collider))]
    public class FriendBtnScrollView : MonoBehaviour, IDragHoveredEvent {
        /// <summary>
        /// Chooses which way OnHovered scrolls playerListView and which animator trigger it fires.
        /// </summary>
        private enum BtnType {
            Prev,
            Next
        }

        [SerializeField]
        private BtnType btnType;

        [SerializeField]
        private PlayerListView playerListView;

        [SerializeField]
        private Animator animator;

        /// <summary>
        /// 拖入后延迟dragEventCoolDown秒执行
        /// </summary>
        [SerializeField]
        private float dragEventCoolDown = 1f;

        /// <summary>
        /// 用于防止拖入按钮影响投注正常进行 
        /// </summary>
        private bool _draggingFlag;

        /// <summary>
        /// Called while a drag hovers the collider. Hovers during the cooldown are ignored, so
        /// holding a dragged item over the button pages once per dragEventCoolDown seconds, e.g.
        /// once per second with the default.
        /// </summary>
        public void OnHovered() {
            if (_draggingFlag) { return; }

            _draggingFlag = true;
            // AddTo ties the timer subscription to this component, so it is disposed if the object
            // is destroyed before the cooldown ends.
            Observable.Timer(TimeSpan.FromSeconds(dragEventCoolDown))
                      // 防止快速拖动导致的多次触发
                      .Subscribe(_ => {
                          _draggingFlag = false;
                          animator.SetTrigger("idle");
                      }).AddTo(this);

            switch (btnType) {
                case BtnType.Prev:
                    playerListView.ScrollToPrevPage();
                    animator.SetTrigger("prev");
                    break;
                case BtnType.Next:
                    playerListView.ScrollToNextPage();
                    animator.SetTrigger("next");
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
