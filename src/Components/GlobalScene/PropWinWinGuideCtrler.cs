/*
 * Shows a set of created props as a draggable reward list and lets the user give them to friends.
 * PushPropRewardListModelToView hides the reward list and guide views when there are no props or
 * when every prop is already transferring, and in that second case also pushes a hyperlink text
 * message. Otherwise it stores the array, hides the seed showcase and publishes a list model. That
 * model's callbacks open the friend list, transfer a dragged prop or open a prop panel. After a
 * transfer or a panel callback, RefreshViewAfterTransfer runs the same push again with the stored
 * array, so the view is rebuilt from it.
 */
using System.Linq;
using Components.Parsers.Json;
using Components.Prop;
using Components.Prop.View;
using Nornerio.Bamboo.Prop.Data;
using LitJson;
using UniRx;

namespace Components.GlobalScene
{
    public class PropWinWinGuideCtrler : SubCtrler
    {
        public FriendsViewCtrler friendsListViewCtrler;
        public PropTransferCtrler propTransferCtrler;
        public FastPropPackageCtrler fastPropPackageCtrler;
        private Property[] _propCreated;

        public void PushPropRewardListModelToView(Property[] propCreated)
        {
            if (propCreated == null || propCreated.Length == 0)
            {
                PushToViewNoBlocking(new PropRewardListModel() {isShow = false});
                PushToViewNoBlocking(new PropWinWinGuideView.Model() {isShow = false});
                return;
            }

            // The search finds nothing only when no prop has transferring false, so with two props
            // that are both transferring the code takes this branch.
            if (propCreated.FirstOrDefault(p => !p.transferring) == null)
            {
                PushToViewNoBlocking(new PropRewardListModel() {isShow = false});
                PushToViewNoBlocking(new PropWinWinGuideView.Model() {isShow = false});
                PushToViewNoBlocking(new TextHyperlinkView.Model("已经发出赠送，等待好友接受吧！"));
                return;
            }


            PushToViewNoBlocking(new SeedShowcaseModel() {Show = false});

            // Stored so RefreshViewAfterTransfer can rebuild the list. It is set only on this
            // path, so the early-return branches above leave the previous array in place.
            _propCreated = propCreated;

            var realGiftProps = propCreated;
            // Props are grouped by ExtPropViewItem.PropItemGroupKey into view items, so the list
            // can hold fewer entries than the input array.
            var props = realGiftProps.GroupToPropItems(ExtPropViewItem.PropItemGroupKey).ToList();
            var rewardDatas = new IPropViewItem[props.Count];
            // Copies the grouped items one by one into the IPropViewItem array that the model is
            // given.
            for (int i = 0; i < props.Count; i++)
            {
                rewardDatas[i] = props[i];
            }

            var moldeData = new PropRewardListModel()
            {
                isShow = true,
                datas = rewardDatas,
                EffectMode = PropEffectMode.WinWinGuide,
                onPressDragProp = () =>
                {
                    GAImportProp.DragPropPress();
                    // Opens the friend list as the drop target and passes the fast package
                    // controller's hide method as its second argument.
                    friendsListViewCtrler.ShowFriendList(null, fastPropPackageCtrler.HideFriendListViewAndShareView);
                    PushToViewNoBlocking(new SeedShowcaseModel() {Show = false});
                },
                onDragPropToUser = (prop, user) =>
                {
                    // Analytics record whether the drop landed on a user, judged by a non-empty
                    // name.
                    GAImportProp.DragPropEnd(!string.IsNullOrEmpty(user));
                    TransferPropToUser(prop, user);
                    // The friend list and share view are hidden right after the transfer is
                    // requested, without waiting for it to finish.
                    fastPropPackageCtrler.HideFriendListViewAndShareView();
                },
                clickItemCall = (propRewardData) =>
                {
                    // Unwraps the clicked view item to its Property before opening the panel.
                    OnClickPropInPackage((propRewardData as PropItem).prop);
                }
            };
            PushToViewNoBlocking(moldeData);
        }

        private void TransferPropToUser(Property prop, string userName)
        {
            // A null or empty name, such as a drag released off any friend, makes no transfer
            // call.
            if (!string.IsNullOrEmpty(userName))
            {
                // When the transfer completes, the list is rebuilt from the stored array and the
                // fast package refreshes while keeping its previous index.
                propTransferCtrler.TransferPropToUser(prop, userName, _ =>
                {
                    RefreshViewAfterTransfer();
                    fastPropPackageCtrler.RefreshFastPropPackage(usePreIdx : true);
                });
            }
        }

        private void OnClickPropInPackage(Property prop)
        {
            GAImportProp.PropPackageShortcutBarShowPropOutline();

            // Opens the prop panel in WinWinGuide mode. Its callback rebuilds the list the same
            // way a finished transfer does.
            fastPropPackageCtrler.ShowPropPanel(prop, PropEffectMode.WinWinGuide, false, _ => { RefreshViewAfterTransfer(); });
        }

        public void RefreshViewAfterTransfer()
        {
            PushPropRewardListModelToView(_propCreated);
        }


        private bool CanBeShowed(Property prop)
        {
            return App.database.CurrentGameStatus != DataCenter.GameStatus.PlayingGame ||
                   !prop.AnyReward(PropertyReward.NeedUserAction);
        }
    }
}
