/*
 * Pushes player and currency view models and wires the coin exchange and store entry buttons.
 * RefreshUserInfo rebuilds the player model from the database and also updates the room view while
 * playing and the avatar on the home scene. SaveUserInfoBeforeUpdate gives the balances before a
 * set of rewards, and MakeAddUserReward adds rewards one at a time onto them and refreshes with
 * the result as forced values.
 */
using System.Collections.Generic;
using System;
using Common.GameModel;
using Components.Prop;
using Components.Store;
using Components.GamePropsStore.Scripts.NewStore.TemplateStore;
using Components.GamePropsStore.Scripts.View;
using GameBase;
using Generic.Store;
using Nornerio.Bamboo.Prop.Data;
using UniRx;

namespace Components.User
{
    public class UserCtrler : SubCtrler
    {
        /// <summary>
        /// Fetched on each access; the as cast gives null if the scene controller is not a
        /// GlobalSceneController.
        /// </summary>
        private GlobalScene.GlobalSceneController globalScene =>
            App.controllerHub.GetSceneController(SceneType.GlobalDefault) as GlobalScene.GlobalSceneController;

        public void RefreshUserInfo(long? forceWuxing = null, long? forceGem = null)
        {
            PushToView(new PlayerModel(App.database.UserData)
            {
                status = PlayerModel.Status.Joined,
                forceGem = forceGem,
                forceWuxing = forceWuxing,
                gameType = Common.AppController.GameType
            });
            if (App.database.CurrentGameStatus == DataCenter.GameStatus.PlayingGame)
            {
                RoomStoredItems.HostRoomViewController.SetMyRoomView(obj => 
                {
                    PushToView(obj);
                });
            }

            if (SceneLoader.Instance.NowSceneName == SceneType.Home)
            {
                PushToView(new Home2.HomePlayerAvatarView.Model()
                {
                    UserInfo = App.database.UserInfo
                });
            }
        }

        public void InitExchangeCoinsView()
        {
            PushToView(new CoinToMoneyModel
            {
                onClick = () =>
                {
                    // Read before the request so the new balance minus this is the amount gained:
                    // 500 before and 620 after gives 120.
                    var oldMoney = App.database.Wuxing;
                    Waiting.CreateInstance("转换中");
                    App.dataUpdater.ExchangeCoins(-1, resp =>
                    {
                        // On failure the waiting indicator is cleared before the message is shown.
                        if (!resp.IsSuccess)
                        {
                            Waiting.ClearInstance();
                            MessageBox.BadServerRespTips(resp.errorMsg);
                            return;
                        }

                        Waiting.ClearInstance();
                        var moneyChange = resp.balance.money - oldMoney;
                        // The animation is skipped when nothing changed, but the refresh and
                        // analytics below still run.
                        if (moneyChange != 0)
                        {
                            var model = new MoneyChangeAnimModel();
                            model.changes = new MoneyChangeModel.Change[1];
                            model.changes[0].delta = moneyChange;
                            PushToView(model);
                        }

                        RefreshUserInfo();
                        GAImportNewStore.DeliverWuXing(moneyChange, "AllCoinToMoney");
                    });
                    // These analytics calls run right after the request is sent, before its
                    // answer.
                    GAImportNewStore.SelectProduct("AllCoinToMoney");
                    GAImportNewStore.SelectConvertProduct(-1);
                }
            });
        }

        /// <summary>
        /// wuxing and gem are running totals owned by the caller: with wuxing 100 and a wuxing
        /// reward of 50 it becomes 150 and the view refreshes with 150; other reward types return
        /// without a refresh.
        /// </summary>
        public void MakeAddUserReward(PropertyReward reward, ref long wuxing, ref long gem)
        {
            switch (reward.type)
            {
                case PropertyRewardType.wuxing:
                    wuxing += reward.wuxingAmount;
                    break;
                case PropertyRewardType.gem:
                    gem += reward.gemAmount;
                    break;
                default:
                    return;
            }

            RefreshUserInfo(wuxing, gem);
        }

        /// <summary>
        /// Subtracts every reward's wuxing and gem amounts from the current balance regardless of
        /// reward type: wuxing 1000 with rewards of 200 and 300 gives 500.
        /// </summary>
        public (long, long) SaveUserInfoBeforeUpdate(List<PropertyReward> rewards)
        {
            long wuxing = App.database.Wuxing;
            long gem = App.database.Gem;
            foreach (var reward in rewards)
            {
                wuxing -= reward.wuxingAmount;
            }

            foreach (var reward in rewards)
            {
                gem -= reward.gemAmount;
            }

            return (wuxing, gem);
        }

        /// <summary>
        /// The action gets "nickname-username" only when a nickname is present; the returned
        /// subscription is the caller's to dispose.
        /// </summary>
        public static IDisposable UpdateAsAliasAndUsername(string username, Action<string> action)
        {
            return App.dataUpdater.GetOrSyncUserInfo(username).Subscribe(info =>
            {
                if (!string.IsNullOrEmpty(info.nickName))
                {
                    action($"{info.nickName}-{username}");
                }
            });
        }

        public void InitRechargeView()
        {
            PushToView(new RechargeWuxingModel()
            {
                onClick = delegate
                {
                    ClickOpenStoreAndLoadingView(LoadingViewType.StoreEntryToAddWuxing,
                        PropertyRewardType.wuxing);
                },
            });

            PushToView(new RechargeGemModel
            {
                onClick = () =>
                {
                    ClickOpenStoreAndLoadingView(LoadingViewType.StoreEntryToAddGem, PropertyRewardType.gem);
                }
            });
        }

        /// <summary>
        /// The loading view opens before the store is shown and closes when Show emits or fails,
        /// with the extra flag set on failure.
        /// </summary>
        public void ClickOpenStoreAndLoadingView(LoadingViewType loadingViewType,
            PropertyRewardType propertyRewardType)
        {
            GAImportProp.PropStore.RequireShow(Enum.GetName(typeof(LoadingViewType), loadingViewType));
            PushToViewNoBlocking(new LoadingViewModel(loadingViewType, true));
            globalScene.PropStoreCtrler.Show(propertyRewardType).Subscribe(
                _ => { PushToViewNoBlocking(new LoadingViewModel(loadingViewType, false)); },
                exp => { PushToViewNoBlocking(new LoadingViewModel(loadingViewType, false, true)); });
        }
    }
}
