/*
 * Reacts to new props arriving for the logged-in user on two App.dataUpdater streams. Props that
 * can be auto-used at the prop-server time are used at once through OnUseProp. Generated or
 * rewarded props that are visible and not auto-usable are queued on msgQueue as notifications,
 * from which the user can open a use panel or, for Window props, use the prop directly. Every use
 * goes through propUseCtrler: success leads to RefreshEffects, which refreshes package, tasks and
 * user info and queues a reward view, while failure either shows a message or refreshes the
 * package. Init creates propPanelCtrler, which ShowUsePanelDirectly needs.
 */
using System;
using Common;
using Components.DataCenter;
using Components.GameEntrance;
using Components.Prop;
using Components.Prop.Extension;
using Components.Prop.View;
using Components.ServerEvent;
using Components.SensitiveWords;
using Components.User;
using Nornerio.Bamboo.Prop.Data;
using UniRx;
using UnityEngine.Events;

namespace Components.GlobalScene
{
    public class NewPropMsgCtrler : SubCtrler
    {
        const string TAG = "#prop#" + nameof(NewPropMsgCtrler);
        
        public PropUseCtrler propUseCtrler;
        public UserCtrler userCtrler;
        public FastPropPackageCtrler packageCtrler;
        public SeqQueue msgQueue;
        public TaskListCtrler TaskListCtrler;
        public GameEntranceCtrler gameEntranceCtrler;
        private PropPanelCtrler propPanelCtrler;
        public FriendsViewCtrler friendsViewCtrler;

        public NewPropMsgCtrler Init()
        {
            //处理 使用时间已到 的道具
            App.dataUpdater.NewPropEvent
                .Where(pe => App.database.LoginUser.IsSameUser(pe.Username))
                .Select(eve => eve.Prop)
                .Where(p => App.database.IsOwnedByCurrentUser(p))
                .Where(x => x.CanBeAutoUse(App.database.NowMsInPropSvr))
                .Distinct(x => x.propId)
                .Subscribe(p =>
                {
                    // Distinct on propId keeps a seen set for the life of the subscription, so a
                    // prop that is reported again is auto-used only once.
                    OnUseProp(p, null);
                });

            // Only generated or rewarded props whose effect mode is not Hide and which cannot be
            // auto-used now get a notification.
            App.dataUpdater.NewPropEventFromServer
                .Where(pe => App.database.LoginUser.IsSameUser(pe.Username))
                .Where(IsInterestedNewPropEvent)
                .Where(eve => eve.Prop.EffectMode() != PropEffectMode.Hide && !eve.Prop.CanBeAutoUse(App.database.NowMsInPropSvr))
                .Subscribe(OnNewPropEvent);

            propPanelCtrler = new PropPanelCtrler();
            return this;
        }

        /// <summary>
        /// Any other PropSource is ignored.
        /// </summary>
        bool IsInterestedNewPropEvent(NewPropEvent newPropEvent)
        {
            return newPropEvent.PropSource == PropSource.Generate ||
                   newPropEvent.PropSource == PropSource.Reward;
        }

        void OnNewPropEvent(NewPropEvent newPropEvent)
        {
            var prop = newPropEvent.Prop;
            // Direct usability is judged once, at event time, against the prop-server clock; the
            // same value goes into the model and the analytics call.
            var canUseDirectly = prop.CanBeUsedDirectly(App.database.NowMsInPropSvr);
            var model = new NewPropEventModel()
            {
                propEffectMode = prop.EffectMode(),
                Property = prop,
                canUse = canUseDirectly,
                onClickProp = ShowUsePanelDirectly,
                onComplete = isPropUsed =>
                {
                    // When the notification ends without the prop being used, only this prop's
                    // entry in the fast package is refreshed.
                    if (!isPropUsed)
                    {
                        packageCtrler.RefreshFastPropPackage(prop.propId);
                    }
                },
            };
            // Only Window-mode props get a direct-use callback and an empty onClose; for other
            // modes both are left unset on the model.
            if (prop.EffectMode() == PropEffectMode.Window)
            {
                model.onUseDirectly = p =>
                {
                    GAImportProp.UseInPropOutlineView(p.EffectMode(), true);
                    OnUseProp(p, null);
                };
                model.onClose = () => { };
            }

            msgQueue.SeqPush(model);
            GAImportProp.NotifyNewProp(
                canUseDirectly, 
                prop.EffectMode()
            );
        }

        void ShowUsePanelDirectly(Property prop)
        {
            var model = new Components.Prop.View.PropPanel.Model()
            {
                prop = prop,
                propEffectMode = prop.EffectMode(),
                getCurrentTime = () => App.database.NowMsInPropSvr,
                onUse = (p, option) =>
                {
                    // The analytics flag is false here and true for use from the notification,
                    // which tells the two entry points apart.
                    OnUseProp(p, option);
                    GAImportProp.UseInPropOutlineView(p.EffectMode(), false);
                },
                onShowStateClose = isCloseByUser =>
                {
                    GAImportProp.CloseUsePropOutlineView(isCloseByUser);
                    // The package entry is refreshed whenever the panel closes, whether or not the
                    // prop was used.
                    packageCtrler.RefreshFastPropPackage(prop.propId);
                }
            };
            // set reward content seed when use directly
            propPanelCtrler.FillSeedReward(
                prop: model.Prop,
                onCompleted: () => msgQueue.ForcePush(model));
            // This is logged at once, before the seed reward fill finishes and the panel is
            // actually pushed.
            GAImportProp.ShowPropOutlineView();
        }

        /// <summary>
        /// Runs after a successful use. oriWuXing and oriGem are captured by the reward callback
        /// and passed by ref, so each claimed reward updates the same running totals rather than
        /// the first snapshot.
        /// </summary>
        void RefreshEffects(PropUseEffect useEffect)
        {
            // 先获取一下userinfo 防止领取奖励后无法获取上次发奖的信息
            var rewardList = useEffect.PropUsed
                .GetPropRealRewards(useEffect.optionName);
            var (oriWuXing, oriGem) = 
                userCtrler.SaveUserInfoBeforeUpdate(rewardList);
            // Pulls the prop task list again, since using a prop may change it.
            TaskListCtrler.PullPropTaskList();
            var propUsed = useEffect.PropUsed;
            // 1.【道具使用经验卡】刷新经验条
            packageCtrler.RefreshFastPropPackage();

            // The second delegate runs after the reward view: it refreshes user info, resumes the
            // queue, then shows the same useEffect in the game-entrance and chat reward views.
            msgQueue.SeqPush(model: new PropRewardEffectView.Model()
            {
                viewIdx = 0,
                propEffectMode = propUsed.EffectMode(),
                prop = propUsed,
                onGetReward = reward =>
                {
                    //领取物品->改变本地数据的过程
                    userCtrler.MakeAddUserReward(
                        reward, ref oriWuXing, ref oriGem);
                },
            }
            , () =>
            {
                // 2.【显示特效】
                // 3.【显示道具使用后可领取的奖励】
                // 4.【刷新用户数据，包括经验条】
                userCtrler.RefreshUserInfo();
                // 5.【刷新用户道具，更新道具包道具数量】 由该道具弹窗内的逻辑控制
                
                // 6.【关闭弹窗】
                msgQueue.ContinuePush();

                gameEntranceCtrler.ShowGameRightRewardView(useEffect);
                friendsViewCtrler.ShowChatRightRewardView(useEffect);
            });
        }


        /// <summary>
        /// option is null for auto-use and for direct use from a notification; only the use panel
        /// passes a selection. On error in any scene other than RoomScene the user is told to retry
        /// from the package and nothing is refreshed; in RoomScene only the package entry for this
        /// prop is refreshed.
        /// </summary>
        void OnUseProp(Property propToUse, RewardSelectOption option)
        {
            propUseCtrler
                .UseProperty(propToUse, option)
                .Subscribe(
                    RefreshEffects,
                    exp =>
                    {
                        if (SceneLoader.Instance.NowSceneName != SceneType.RoomScene)
                        {
                            MessageBox.ShowMessage(string.Format("{0}使用失败，请去道具包中尝试再次使用", propToUse.name));
                            return;
                        }
                        packageCtrler.RefreshFastPropPackage(null, propToUse.propId);
                    });
        }
    }
}
