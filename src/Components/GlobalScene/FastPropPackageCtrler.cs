/*
 * Drives the prop package shortcut bar. It rebuilds the list of usable props from App.database and
 * pushes view models for the bar, the prop detail panel, the recycle panel and reward effects.
 * Init hooks scene-load and app-status events to RefreshViews, and hooks bought props to
 * HighLightProps; it creates propPanelCtrler, which ShowPropPanel needs. A click on an item opens
 * ShowPropPanel, whose callbacks send use, recycle, transfer and red-packet actions to the
 * injected sub-controllers, and their results re-list the package. isPausePropPanelCountDown is
 * shared by the panel, the reward preview and the recycle panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Components.DataCenter;
using Components.GameEntrance;
using Components.GamePropsStore.Scripts.View;
using Components.Prop;
using Components.Prop.Extension;
using Components.Prop.View;
using Components.RewardPreview;
using Components.Share;
using Components.UI.PlayerList;
using Components.UI.PlayerList.Friend;
using Components.UI.PlayerList.Rank;
using Components.User;
using Nornerio.Bamboo.Prop.Data;
using UniRx;
using UnityEngine;

namespace Components.GlobalScene
{
    public class FastPropPackageCtrler : SubCtrler
    {
        private const string TAG = "#prop#" + nameof(FastPropPackageCtrler);
        public PropUseCtrler propUseCtrler;
        public PropRecycleCtrler propRecycleCtrler;
        public PropTransferCtrler propTransferCtrler;
        public ShareRedPacketPropCtrler propRedPacketCtrler;
        public UserCtrler userCtrler;
        public TaskListCtrler TaskListCtrler;
        public GameEntranceCtrler gameEntranceCtrler;
        public PropStoreCtrler PropStoreCtrler;
        public FriendsViewCtrler friendsListViewCtrler;
        public RewardPreviewCtrler rewardPreviewCtrler;

        /// <summary>
        /// Set true while the reward preview shows previewable rewards, while the recycle panel is
        /// open, or after the preview jumps to another prop. Cleared by CloseRecyclePanel, the
        /// recycle panel's onClose and the preview's close callback. The panel reads it through the
        /// isPauseCountdown lambda, so it always sees the current value.
        /// </summary>
        private bool isPausePropPanelCountDown;
        /// <summary>
        /// The props behind the last pushed list, handed to the reward preview. It is a lazy
        /// projection of that array, so it is only enumerated when the preview reads it.
        /// </summary>
        private IEnumerable<Property> props;
        private PropPanelCtrler propPanelCtrler;
        public PropWinWinGuideCtrler PropWinWinGuideCtrler;
        /// <summary>
        /// Used only for the chat-side reward view after rewards play; friend-list selection goes
        /// through friendsListViewCtrler.
        /// </summary>
        public FriendsViewCtrler friendsViewCtrler;

        public FastPropPackageCtrler Init()
        {
            // The scene type is ignored because RefreshPropPackageShortcutBarView reads
            // SceneLoader.Instance.NowSceneName itself.
            SceneLoader.Instance.OnSceneLoadFinish
                .Subscribe(sceneType => { RefreshViews(); });

            // Both the bar's fold mode and the CanBeShowed filter depend on CurrentGameStatus, so
            // every status change re-renders.
            App.database.OnAppStatusChanged += status =>
            {
                RefreshViews();
            };

            // Renders once right away, before any event fires.
            RefreshViews();
            // Only bought props are highlighted. UniRx Distinct remembers every key it has seen,
            // so each propId triggers a highlight at most once for the lifetime of this
            // subscription.
            App.dataUpdater.NewPropEvent
                .Where(pe =>
                {
                    return pe.PropSource == PropSource.Buy;
                })
                .Distinct(pe => pe.Prop.propId)
                .Subscribe(pe =>
                {
                    HighLightProps(new[] { pe.Prop });
                });
            // Created after the first RefreshViews. That refresh passes no openedPropId, so
            // ShowPropPanel is not reached before this field exists.
            propPanelCtrler = new PropPanelCtrler();
            return this;
        }

        private void RefreshViews()
        {
            RefreshPropPackageShortcutBarView();
            RefreshFastPropPackage();
        }

        private void RefreshPropPackageShortcutBarView()
        {
            // 回放情况下不显示道具
            if (AppController.Instance.IsReplay)
            {
                PushToViewNoBlocking(new PropPackageShortcutBarView.Model(false, PropPackageShortcutBarView.ShowMode.Expand));
                return;
            }

            // Replay mode is checked first and overrides the game status. Idle folds the bar only
            // on Home and XiaoXiaoLe scenes and expands it elsewhere. PlayingGame always folds it,
            // and ShowBalance hides it. Any other status pushes nothing and leaves the previous
            // model in place.
            switch (App.database.CurrentGameStatus)
            {
                case GameStatus.Idle:
                    {
                        switch (SceneLoader.Instance.NowSceneName)
                        {
                            case SceneType.Home:
                            case SceneType.XiaoXiaoLe:
                                PushToViewNoBlocking(new PropPackageShortcutBarView.Model(true, PropPackageShortcutBarView.ShowMode.Fold));
                                break;
                            default:
                                PushToViewNoBlocking(new PropPackageShortcutBarView.Model(true, PropPackageShortcutBarView.ShowMode.Expand));
                                break;
                        }
                    }
                    break;
                case GameStatus.PlayingGame:
                    PushToViewNoBlocking(new PropPackageShortcutBarView.Model(true, PropPackageShortcutBarView.ShowMode.Fold));
                    break;
                case GameStatus.ShowBalance:
                    {
                        PushToViewNoBlocking(new PropPackageShortcutBarView.Model(false, PropPackageShortcutBarView.ShowMode.Expand));
                    }
                    break;
            }
        }

        /// <summary>
        /// During a game, props with a reward that needs user action are hidden. Example:
        /// PlayingGame plus such a reward gives false; Idle gives true for any prop.
        /// </summary>
        private bool CanBeShowed(Property prop)
        {
            return !(App.database.CurrentGameStatus == GameStatus.PlayingGame && prop.AnyReward(PropertyReward.NeedUserAction));
        }

        /// <summary>
        /// Shows the store loading indicator and clears it once Show emits. The error path passes
        /// true as the third argument. The analytics call runs right after subscribing, without
        /// waiting for the store.
        /// </summary>
        private void OnClickShortPropStore()
        {
            PushToViewNoBlocking(new LoadingViewModel(LoadingViewType.StoreEntryInPackage, true, false));
            PropStoreCtrler
                .Show()
                .Subscribe(_ =>
                {
                    PushToViewNoBlocking(new LoadingViewModel(LoadingViewType.StoreEntryInPackage, false, false));
                },
                exp =>
                {
                    PushToViewNoBlocking(new LoadingViewModel(LoadingViewType.StoreEntryInPackage, false, true));
                });
            Components.Prop.GAImportProp.PropStore.RequireShow(Enum.GetName(typeof(LoadingViewType), LoadingViewType.StoreEntryInPackage));
        }

        /// <summary>
        /// newPropId and failPropId are each wrapped into a one-element array, or null, for
        /// GroupToPropItems. After a transfer is accepted, the caller passes the same id as new and
        /// opened, so the accepted prop is marked and its panel opens at once.
        /// </summary>
        public void RefreshFastPropPackage(string newPropId = null, string failPropId = null, string openedPropId = null, bool usePreIdx = false)
        {
            IPropViewItem[] resultItems = App.database.UseableProps
                .Where(CanBeShowed)
                .GroupToPropItems(ExtPropViewItem.PropItemGroupKey, newPropId == null ? null : new[] { newPropId }, failPropId == null ? null : new[] { failPropId })
                .ToArray();

            PushPropRewardListModelToView(resultItems, usePreIdx);

            if (!string.IsNullOrEmpty(openedPropId))
            {
                // The panel opens only if the prop is still visible after CanBeShowed. During a
                // game, a prop that needs user action is therefore not opened.
                var prop = resultItems.OfType<PropItem>().FirstOrDefault(p => p.prop.propId == openedPropId)?.prop;
                if (prop != null)
                {
                    ShowPropPanel(prop);
                }
            }
        }

        /// <summary>
        /// Groups by propSeed seedId instead of PropItemGroupKey. The filter is then applied to
        /// each group's prop, and nothing is highlighted.
        /// </summary>
        public void FliterPropPackageContent(Func<Property, bool> propFilter)
        {
            IPropViewItem[] resultItems = App.database.UseableProps
                .Where(CanBeShowed)
                .GroupToPropItems(p => p.propSeed?.seedId)
                .Where(x => propFilter(x.prop))
                .ToArray();

            PushPropRewardListModelToView(resultItems);
        }

        public void HighLightProps(IEnumerable<Property> highLightProps)
        {
            // The ids to highlight are passed as new ids, so GroupToPropItems flags those groups
            // as brand new.
            List<PropItem> allProps = App.database.UseableProps
                .Where(CanBeShowed)
                .GroupToPropItems(ExtPropViewItem.PropItemGroupKey, highLightProps.Select(p => p.propId))
                .ToList();

            var brandNewItems = allProps.Where(x => x.isBrandNewProp);
            var restItems = allProps.Where(x => !x.isBrandNewProp);

            // The two partitions together cover every item exactly once, so an array sized to the
            // full count is filled exactly. Brand-new items come first and both groups keep their
            // order. Example: [A, B*, C, D*] becomes [B, D, A, C].
            IPropViewItem[] resultItems = new IPropViewItem[allProps.Count];
            var copyIndex = 0;
            brandNewItems.ForEach(item =>
            {
                resultItems[copyIndex] = item;
                copyIndex++;
            });
            restItems.ForEach(item =>
            {
                resultItems[copyIndex] = item;
                copyIndex++;
            });

            PushPropRewardListModelToView(resultItems);
        }

        private void PushPropRewardListModelToView(IPropViewItem[] resultItems, bool usePreIdx = false)
        {
            // Stored before the push so that a reward preview opened from this list gets the
            // current props.
            props = resultItems.Cast<PropItem>().Select(x => x.prop);

            PushToViewNoBlocking(new PropRewardListModel
            {
                EffectMode = PropEffectMode.Package,
                isShow = true,
                datas = resultItems,
                clickItemCall = propRewardData => OnClickPropInPackage((propRewardData as PropItem).prop),
                onPressDragProp = () =>
                {
                    // Pressing to drag locks the shortcut bar, shows the friend list as drop
                    // targets and hides the seed showcase.
                    Components.Prop.GAImportProp.DragPropPress();
                    SetPropShortcutBarLockStatus(true);

                    friendsListViewCtrler.ShowFriendList(listLayoutType: PlayerListLayoutType.Three);
                    PushToViewNoBlocking(new SeedShowcaseModel{Show = false});
                },
                onDragPropToUser = (prop, user) =>
                {
                    // An empty user means the prop was dropped on no one. Analytics records false,
                    // TransferPropToUser does nothing, and the bar is unlocked and the lists
                    // hidden either way.
                    Components.Prop.GAImportProp.DragPropEnd(!string.IsNullOrEmpty(user));
                    SetPropShortcutBarLockStatus(false);
                    TransferPropToUser(prop, user);
                    HideFriendListViewAndShareView();
                },
                usePreIdx = usePreIdx,
                ClickPropStore = OnClickShortPropStore
            });
        }

        private void SetPropShortcutBarLockStatus(bool isLock)
        {
            PushToViewNoBlocking(new PropShortcutBarLockView.Model
            {
                isLock = isLock
            });
        }

        /// <summary>
        /// Does nothing for a null or empty userName. Otherwise the caller's callback runs first,
        /// then the package is re-listed with usePreIdx set.
        /// </summary>
        private void TransferPropToUser(Property prop, string userName, Action<bool> onTransferDone = null)
        {
            if (!string.IsNullOrEmpty(userName))
            {
                propTransferCtrler.TransferPropToUser(prop, userName, (_) =>
                {
                    onTransferDone?.Invoke(_);
                    RefreshFastPropPackage(usePreIdx: true);
                });
            }
        }

        private void OnClickPropInPackage(Property prop)
        {
            Components.Prop.GAImportProp.PropPackageShortcutBarShowPropOutline();
            ShowPropPanel(prop);
        }

        /// <param name="mode">效果表达模式：包中使用的道具，那么幸运大屠杀魔法结果的显示为放大展示(因为没时间再演出了)</param>
        /// <param name="onTransfer">仅当道具可被转让时有效，返回true代表转让成功</param>
        public void ShowPropPanel(Property prop, PropEffectMode mode = PropEffectMode.Package, bool showUseBtn = true, Action<Property> onTransfer = null)
        {
            // Closing the recycle panel also clears the pause flag. The reward preview is closed
            // only if it belongs to another mode, so a same-mode preview stays open when it swaps
            // the panel to another prop.
            CloseRecyclePanel();
            if (rewardPreviewCtrler.Source != mode)
            {
                rewardPreviewCtrler.Close();
            }
            // The lambdas read time and status when they are called, so the panel sees live
            // values. canHandle requires the prop-server time to be before validTo and the current
            // user to own the prop. canUse uses CanBeUsedDirectly during a game and CanUsed
            // otherwise.
            var model = new PropPanel.Model
            {
                prop = prop,
                propEffectMode = mode,
                isShowUse = showUseBtn,
                getCurrentTime = () => App.database.NowMsInPropSvr,
                canHandle = () => App.database.NowMsInPropSvr < prop.validTo && App.database.IsOwnedByCurrentUser(prop),
                onUse = OnClickUseInPackageOutline,
                canUse = () => GameStatus.PlayingGame == App.database.CurrentGameStatus ? prop.CanBeUsedDirectly(App.database.NowMsInPropSvr) : prop.CanUsed(App.database.NowMsInPropSvr),
                onShowStateClose = (isCloseByUser) =>
                {
                    Components.Prop.GAImportProp.ClosePropPackageShortcutBarPropOutlineView(isCloseByUser);
                    CloseRecyclePanel();
                    if (rewardPreviewCtrler.Source == mode)
                    {
                        rewardPreviewCtrler.Close();
                    }
                },
                onClickReward = rewards =>
                {
                    // The preview's select callback reopens the panel with default options and
                    // then pauses the countdown. Order matters here: ShowPropPanel clears the flag
                    // through CloseRecyclePanel, and the next line sets it again. The close
                    // callback resumes the countdown.
                    rewardPreviewCtrler.Show(rewards, prop, props, mode, false, property =>
                    {
                        ShowPropPanel(property);
                        isPausePropPanelCountDown = true;
                    }, () =>
                    {
                        isPausePropPanelCountDown = false;
                    }
                        );
                    // The countdown pauses only when at least one reward can be previewed.
                    if (rewards.Any(x => x.IsPreviewable())) isPausePropPanelCountDown = true;
                },
                isPauseCountdown = () => isPausePropPanelCountDown
            };

            // For a prop being transferred, the owner gets a cancel action and anyone else gets an
            // accept action showing the owner's name. A prop that is not being transferred but can
            // be gets a transfer action.
            if (prop.transferring)
            {
                if (App.database.IsOwnedByCurrentUser(prop))
                {
                    // 发出者可以取消转让操作
                    model.onCancelTransfer = p =>
                    {
                        propTransferCtrler.CancelTransfer(p, _ =>
                        {
                            RefreshFastPropPackage(usePreIdx: true);
                            PropWinWinGuideCtrler?.RefreshViewAfterTransfer();
                        });
                    };
                }
                else
                {
                    string owner = model.prop.owner.userName;
                    // Falls back to the raw userName when the lookup gives no nickname.
                    model.ownerName = App.database.UserInfos[owner]?.UserInfo?.nickName ?? owner;
                    model.onAcceptTransfer = p =>
                    {
                        propTransferCtrler.AcceptTransfer(p)
                            .Subscribe(accepted =>
                            {
                                RefreshFastPropPackage(accepted.propId, null, accepted.propId);
                            }, exp =>
                            {
                                // A failed accept only shows the error text; the package is not
                                // refreshed.
                                ConfirmationBox.ShowMessage(exp.Message);
                            });
                    };
                }
            }
            else if (prop.canTransfer)
            {
                // Opens friend selection and starts propTransferCtrler.Transfer together. Picking
                // a friend transfers through TransferPropToUser, and picking or cancelling closes
                // the lists. The completion of Transfer also refreshes, hides the lists and calls
                // onTransfer, so onTransfer can run from either path.
                model.onTransfer = p =>
                {
                    friendsListViewCtrler.ShowFriendList(userPropInfo =>
                    {
                        UserPropInfo aUser = userPropInfo.FirstOrDefault();
                        if (aUser != null)
                        {
                            TransferPropToUser(prop, aUser.userName, _ =>
                            {
                                onTransfer?.Invoke(p);
                            });
                        }
                        HideFriendListViewAndShareView();
                    }, HideFriendListViewAndShareView, PlayerListLayoutType.Three);
                    propTransferCtrler.Transfer(p, _ =>
                    {
                        RefreshFastPropPackage(usePreIdx: true);
                        PropWinWinGuideCtrler?.RefreshViewAfterTransfer();
                        HideFriendListViewAndShareView();
                        onTransfer?.Invoke(p);
                    });
                };
                // Transfer is disabled once the prop is expired.
                model.canTransfer = () => prop.status != PropertyStatus.Expired;
            }

            // Recycle actions are added only for props the recycle controller accepts. canRecycle
            // checks again at call time through CanBeRecycle.
            if (propRecycleCtrler.couldPropBeRecycled(prop))
            {
                model.onRecycle = OnClickRecycleInPackageOutline;
                model.canRecycle = () => CanBeRecycle(prop);
                model.isPauseCountdown = () => isPausePropPanelCountDown;
            }

            // For red-packet props, use is replaced by the share view, and receiving is disabled
            // during a game.
            if (prop.AnyReward(r => r.type == PropertyRewardType.ShareRedPacket))
            {
                model.onReceiveRedPacket = propRedPacketCtrler.ShowRedPacketPropShareView;
                model.onUse = null;
                model.canReceiveRedPacket = () => !(GameStatus.PlayingGame == App.database.CurrentGameStatus);
            }

            // The model is pushed only after FillSeedReward calls back, so the panel appears once
            // seed rewards are filled in.
            propPanelCtrler.FillSeedReward(model.Prop, () =>
            {
                PushToViewNoBlocking(model);
            });
        }

        public void HideFriendListViewAndShareView()
        {
            // On PC and in the editor, no share-select close is pushed. The player-select view is
            // hidden on every platform.
            if (!(FeatureConfig.IsPC || FeatureConfig.IsInEditor))
            {
                PushToViewNoBlocking(new ShareSelectViewModel
                {
                    close = true,
                    mode = ShareSelectViewMode.Global
                });
            }

            PushToViewNoBlocking(new SelectPlayerModelingView.Model
            {
                Action = SelectPlayerModelingView.Model.ActionType.Hide,
                ListLayoutType = PlayerListLayoutType.Three
            });
        }

        private void CloseRecyclePanel()
        {
            PushToViewNoBlocking(new PropRecyclePanel.Model
            {
                show = false
            });
            // Closing the recycle panel also resumes the panel countdown.
            isPausePropPanelCountDown = false;
        }

        private bool CanBeRecycle(Property prop)
        {
            // A prop can be recycled if the prop-server time is before validTo and the controller
            // allows it. During a game, it also needs none of the filtered recycle rewards to
            // require user action. Example: Idle with a valid prop gives true; PlayingGame with a
            // NeedUserAction recycle reward gives false.
            return App.database.NowMsInPropSvr < prop.validTo && propRecycleCtrler.couldPropBeRecycled(prop) &&
                !(GameStatus.PlayingGame == App.database.CurrentGameStatus &&
                PropertyReward
                    .FilterRewards(prop.propRecycle.rewards, true, true)
                    .Any(PropertyReward.NeedUserAction));
        }

        /// <summary>
        /// Logs a successful use, then plays the use rewards.
        /// </summary>
        private void RefreshUseEffects(PropUseEffect useEffect)
        {
            Components.Prop.GAImportProp.UseResultInPropPackageShortcutBar(useEffect.PropUsed.name, true);
            ShowRewardEffects(useEffect, false);
        }

        /// <summary>
        /// Logs a successful recycle, then plays the recycle rewards.
        /// </summary>
        private void RefreshRecycleEffects(PropUseEffect useEffect)
        {
            Components.Prop.GAImportProp.RecycleResultInPropPackageShortcutBar(useEffect.PropUsed.name, true);
            ShowRewardEffects(useEffect, true);
        }

        // <param name="useRecycleReward">true-用于回收</param>
        private void ShowRewardEffects(PropUseEffect useEffect, bool useRecycleReward)
        {
            // The task list and the package are refreshed before the effect plays. Recycle rewards
            // or the chosen option's rewards are picked by useRecycleReward.
            TaskListCtrler.PullPropTaskList();
            RefreshFastPropPackage();
            var rewards = useRecycleReward ? useEffect.PropUsed.GetPropRecycleRealRewards() : useEffect.PropUsed.GetPropRealRewards(useEffect.optionName);
            // Takes a snapshot of the user's values before the rewards apply. onGetReward updates
            // the captured wuxing and gem by ref for each reward as the effect shows it.
            var (wuxing, gem) = userCtrler.SaveUserInfoBeforeUpdate(rewards);
            PushToViewNoBlocking(new PropRewardEffectView.Model
            {
                viewIdx = 0,
                propEffectMode = PropEffectMode.Package,
                prop = useEffect.PropUsed,
                useRecycleReward = useRecycleReward,
                onGetReward = reward =>
                {
                    userCtrler.MakeAddUserReward(reward, ref wuxing, ref gem);
                },
                optionName = useEffect.optionName
            }).ToObservable().ObserveOnMainThread()
                .Subscribe(_ =>
                {
                    // Runs on the main thread once the effect view completes. It reloads user info
                    // and shows the right-side reward views for the game and the chat.
                    userCtrler.RefreshUserInfo();
                    gameEntranceCtrler.ShowGameRightRewardView(useEffect);
                    friendsViewCtrler.ShowChatRightRewardView(useEffect);
                });
        }

        private void OnClickUseInPackageOutline(Property propToUse, RewardSelectOption option)
        {
            Components.Prop.GAImportProp.UseInPropPackageShortcutBar(propToUse.name);
            // On failure, the result is logged as false and the package is re-listed with this
            // prop as failPropId.
            propUseCtrler.UseProperty(propToUse, option, false, (int)PropFrom.PropPackage)
                .Subscribe(
                    RefreshUseEffects,
                    exp =>
                    {
                        Components.Prop.GAImportProp.UseResultInPropPackageShortcutBar(propToUse.name, false);
                        RefreshFastPropPackage(null, propToUse.propId);
                    });
        }

        private void OnClickRecycleInPackageOutline(Property propToRecycle)
        {
            Components.Prop.GAImportProp.RecycleInPropPackageShortcutBar(propToRecycle.name);
            // The countdown pauses while the recycle dialog is open. This uses the blocking
            // PushToView, not PushToViewNoBlocking.
            isPausePropPanelCountDown = true;
            PushToView(new PropRecyclePanel.Model
            {
                show = true,
                prop = propToRecycle,
                onClose = () =>
                {
                    isPausePropPanelCountDown = false;
                },
                onConfirm = () =>
                {
                    // On confirm, the prop panel is hidden first by pushing an isShow false model.
                    // Recycling then starts; success plays the effects, and failure logs and
                    // re-lists with the prop as failPropId.
                    PushToViewNoBlocking(new PropPanel.Model
                    {
                        propEffectMode = PropEffectMode.Package,
                        isShow =  false,
                        onShowStateClose = (isCloseByUser) =>
                        {
                            Components.Prop.GAImportProp.ClosePropPackageShortcutBarPropOutlineView(isCloseByUser);
                        },
                    });
                    propRecycleCtrler.RecycleProperty(propToRecycle, false, (int)PropFrom.PropPackage)
                        .Subscribe(RefreshRecycleEffects, exp =>
                        {
                            Components.Prop.GAImportProp.RecycleResultInPropPackageShortcutBar(propToRecycle.name, false);
                            RefreshFastPropPackage(null, propToRecycle.propId);
                        });
                }
            });         
        }
    }
}
