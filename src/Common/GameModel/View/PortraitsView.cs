/*
 * Plays portrait close-ups with a mood animation for seats, and hides them along with the speech
 * bubbles. UpdateModel ignores history models. A showing model runs each act through ShowPortrait,
 * which bounds-checks the seat and plays the portrait. When the portrait starts playing, the seat
 * avatar's mood animation runs, followed by the act's own hook. The IPlayerInfoSubView members
 * rebuild the portraits from a seat hierarchy and keep each display's target in step with avatar
 * updates and clears.
 */
using Components;
using Components.Avatar;
using Components.Portrait;
using Components.UI;
using GameBase;
using UnityEngine;

namespace Common.GameModel.View
{
    /// <summary>
    /// 二人人物特效&人物特写的视图
    /// </summary>
    public class PortraitsView : ModelingViewInTime<PortraitsModel>, Components.PlayerInfo.IPlayerInfoSubView
    {
        /// <summary>
        /// Fetched on every access, so it picks up a RoomPlayerAvatar created after this view and
        /// returns null when none exists.
        /// </summary>
        private RoomPlayerAvatar avatars
        {
            get { return RoomPlayerAvatar.GetInstance(); }
        }
        [SerializeField]
        private Portrait[] portraits;

        [SerializeField]
        private BubbleViewHub bubbles;

        /// <summary>
        /// Seconds a portrait plays when an act has no playTime of its own.
        /// </summary>
        public float defaultPlayTime = 2;

        [Header("人物信息归一化的初始化：")]
        [SerializeField]
        private string viewPath = string.Empty;

		[TestModel]
		public PortraitsModel testModel;
		#region 基本行为

        void Start()
        {
            if (bubbles != null)
            {
                bubbles.HideAll();
            }
        }

        protected override void UpdateModel(PortraitsModel model, ref float timeTaken)
        {
            // History models are skipped entirely, so replayed history never shows or hides
            // portraits.
            if (model.isHistory)
            {
                return;
            }

            if (model.isShow)
            {
                model.acts.ForEach(
                    act =>
                    {
                        ShowPortrait(act);
                    });
            }
            else
            {
                if (bubbles != null)
                {
                    bubbles.HideAll();
                }
                // Hiding acts on every portrait, not just the seats of earlier acts.
                portraits.ForEach(
                    p =>
                    {
                        p.Hide();
                    });
            }
        }

        #endregion

        #region 事件完毕的操作
        public void ShowPortrait(PortraitsModel.Act act)
        {
            // Safe index
            if (act.seat < 0 || (int)act.seat >= portraits.Length)
            {
                return;
            }
            // Without the avatars there is nothing to play the mood on, so the act is dropped with
            // a warning.
            if (avatars == null)
            {
                PrettyLog.Warn("Avatars is not assigned for {0}", name);
                return;
            }


            // The view may be inactive, and it is switched on so the portrait can play.
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            // A null playTime falls back to defaultPlayTime, e.g. 2 seconds; the callback runs the
            // mood animation first and then the act's onPlay.
            portraits[(int)act.seat].Show(avatars, act.seat,
                act.playTime != null ? act.playTime.Value : defaultPlayTime,
                () =>
                {
                    PlayMood(act.seat, act.animMix);
                    if (act.onPlay != null)
                    {
                        act.onPlay();
                    }
                });
        }

        /// <summary>
        /// 玩家表情
        /// </summary>
        void PlayMood(TSeatType seat, AvatarAnimMix animMix)
        {
            // Uses the same seat index as the portrait, so Avatars needs an entry for each seat
            // that ShowPortrait accepts.
            AvatarPlayer avatar = avatars.Avatars[(int)seat];
            if (avatar != null)
            {
                avatar.anim.Play(animMix, true);
            }
        }
        #endregion

        #region 接口实现
        public void OnAvatarUpdated(TSeatType seat, AvatarPlayer avatar)
        {
            if (seat < 0 || (int)seat >= portraits.Length)
            {
                return;
            }
            if (avatar == null || !avatar.isValid)
            {
                return;
            }

            var disp = portraits[(int)seat].display;
            // Only a display that already has a target is redirected to the new avatar; a cleared
            // (null) target stays null here.
            if (disp.runtimeTargetObj != null)
            {
                disp.runtimeTargetObj = avatar.avatar.transform;
            }
        }

        public void OnAvatarCleared(TSeatType seat, AvatarPlayer avatar)
        {
            if (seat<0 || (int)seat >= portraits.Length)
            {
                return;
            }
            if (avatar == null || !avatar.isValid)
            {
                return;
            }

            // Clears the display target so the portrait stops following the removed avatar.
            portraits[(int)seat].display.runtimeTargetObj = null;
        }

        public virtual void Init(Transform trans, int playerCount)
        {
            // Replaces the serialized portraits: child i of trans gives the portrait found at
            // viewPath under it, so trans needs at least playerCount children.
            portraits = new Portrait[playerCount];
            for (int i = 0; i < playerCount; i++)
            {
                portraits[i] = trans.GetChild(i).Find(viewPath).GetComponent<Portrait>();
            }
        }

        #endregion
       
    }
}
