/*
 * Runs the checks and user inputs a prop needs before it is used or recycled, as one observable
 * chain over a shared PropPreProcessData. PreProcess first syncs the prop from the server and
 * tests it with the caller's predicate. It then asks for a shipping address, a phone number and a
 * nickname, each only when the rewards include goods, a phone deposit or a nickname, and uploads
 * the address between those prompts. Each stage fills fields on the same data object and emits it
 * onward. A missing input or a bad status is signalled through OnError as a
 * PropPreProcessException.
 */
using System;
using Nornerio.Bamboo.Prop.Data;
using UniRx;
using System.Linq;
using ExtSystem;
using Nornerio.Bamboo.Prop.Data.Conditional;
using Components.AddressBookManager;
using Components.Prop.View;
using Nornerio.Bamboo.Hyperlink;
using Components.ChatroomManagement;
using BubbleText;
using Chatroom.Data;

namespace Components.Prop
{
	public class PropPreProcessCtrler : SubCtrler
	{

		const string TAG = "#Prop#PropPreProcessCtrler";

        /// <summary>
        /// Read on each access from the current login info, so it reflects whoever is logged in
        /// when a view model is built.
        /// </summary>
        private string username{get {
				return Common.AppController.Instance.getUserLoginInfo().userName;
			}}

        /// <summary>
        /// Stage order matters: UploadAddress reads goodsInfo, which only PreProcessGoods sets, so
        /// it must come after it. The data emitted at the end carries addressId, phoneRedeemInfo
        /// and nickName for the use or recycle request.
        /// </summary>
        public IObservable<PropPreProcessData> PreProcess(PropPreProcessData data, Func<Property, bool> isPropOK){
            return QueryProp(data, isPropOK)
                .Then(PreProcessGoods)
                .Then(PreProcessPhoneRedeem)
                .Then(UploadAddress)
                .Then(PreProcessNickName);
        }

		/// <summary>
		/// Refreshes the prop from the server before any prompt, so the status check uses server
		/// state rather than the caller's copy.
		/// </summary>
		IObservable<PropPreProcessData> QueryProp(PropPreProcessData data, Func<Property, bool> isPropOK){
			data.CreateWaiting ("验证中...");
			return App.dataUpdater.SyncProp (data.prop.propId)
				.Select(prop => {
					// This throw sits upstream of Retry, so a missing prop is queried again like a
					// network failure, up to networkRetryTimes more times, before the error
					// reaches the caller.
					if (prop == null) {
						throw new PropPreProcessException(PropPreProcessErrorResult.propNoExist);
					}
					return prop;
				})
				.Retry (data.networkRetryTimes)
				.Select (prop => {
					data.ClearWaiting();
					// Only the status is copied onto the caller's prop, and the predicate then
					// judges that refreshed status; e.g. a prop now Expired fails a predicate that
					// accepts only Owned.
					data.prop.status = prop.status;
					if(!isPropOK(data.prop)){
						throw new PropPreProcessException(PropPreProcessErrorResult.statusNotOk);
					}
					return data;
				});
		}

        IObservable<PropPreProcessData> PreProcessGoods(PropPreProcessData data){
            return Observable.Create<PropPreProcessData> (obs => {
                // Without a goods reward the data passes straight through and no address view is
                // shown.
                if (!PropertyReward.FilterRewards(data.rewards, true, true).Any(r =>
                    r.type == PropertyRewardType.Goods)) {
                    obs.OnNext (data);
                    return Disposable.Empty;
                }

                // The chain advances only when the view invokes the callback.
                PushToViewNoBlocking(new ShippingAddressBookView.Model (){
                    userName = username,
                    getShippingAddressCallBack = (ShippingAddress addr) => {
                        // A null address is treated as the user backing out and ends the chain
                        // with noAddr.
                        if(addr == null){
                            obs.OnError(new PropPreProcessException(PropPreProcessErrorResult.noAddr));
                            return;
                        }
                        data.goodsInfo = addr;
                        obs.OnNext(data);
                    },
                });

                return Disposable.Empty;
            });

        }

        IObservable<PropPreProcessData> PreProcessPhoneRedeem(PropPreProcessData data) {
            return Observable.Create<PropPreProcessData> (obs => {
                if (!PropertyReward.FilterRewards(data.rewards, true, true).Any(r =>
                    r.type == PropertyRewardType.PhoneDeposit)) {
                    obs.OnNext (data);
                    return Disposable.Empty;
                }

                PushToViewNoBlocking (new PhoneChargeView.Model () {
                    userName = username,
                    acceptPhoneNumberCallback = phoneNumber => {
                        // phoneRedeemInfo is written before the emptiness check, so after noPhone
                        // the data still holds the null or empty value.
                        data.phoneRedeemInfo = phoneNumber;
                        if(string.IsNullOrEmpty(phoneNumber)){
                            obs.OnError(new PropPreProcessException(PropPreProcessErrorResult.noPhone));
                            return;
                        }
                        obs.OnNext(data);
                    }
                });
                return Disposable.Empty;
            });
        }


        IObservable<PropPreProcessData> UploadAddress(PropPreProcessData data){
            return Observable.Create<PropPreProcessData> (obs => {
                // goodsInfo stays null unless PreProcessGoods collected an address, so props
                // without goods skip the upload.
                if (data.goodsInfo == null) {
                    // push nothing to the view
                    obs.OnNext (data);
                } else {
                    data.CreateWaiting ("地址上传中...");
                    // Uses the id of the user's first stored address, if any; null means no
                    // address is on record yet.
                    var addressId = App.database.UserInfo?.addresses?.FirstOrDefault()?.id;
                    App.dataUpdater.UpdateAddress (username, data.goodsInfo.name, data.goodsInfo.phoneNumber, data.goodsInfo.place, addressId)
                        .Select (info => {
                            // With a known id the response entry with that id is picked; with a
                            // null id the first returned address is used. E.g. addressId 7 picks
                            // the entry whose id is 7 and ignores the rest.
                            return info.addresses.FirstOrDefault(addr => ((addressId == null) || addr.id == addressId));
                        })
                        .Retry (data.networkRetryTimes)
                        .Subscribe (respAddr => {
                            data.ClearWaiting();
                            // addressId, not goodsInfo, is what the use and recycle requests send.
                            data.addressId = respAddr.id;
                            obs.OnNext (data);
                        }, obs.OnError);
                }
                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Public because the use and recycle controllers call it again after the server rejects a
        /// nickname; by then data.sensitiveWords is filled so the input can show the rejected
        /// words.
        /// </summary>
        public IObservable<PropPreProcessData> PreProcessNickName(PropPreProcessData data){
            return Observable.Create<PropPreProcessData> (obs => {
                if (!PropertyReward.FilterRewards(data.rewards, true, true).Any(r =>
                    r.type == PropertyRewardType.NickName)) {
                    obs.OnNext (data);
                    return Disposable.Empty;
                }

                // The flag passed to analytics marks whether this prompt follows a sensitive-word
                // rejection.
                GAImportProp.ShowNickNameInput(!data.sensitiveWords.IsNullOrEmpty());

                PushToViewNoBlocking(new NickNameInputView.Model(){
                    isShow = true, sensitiveWords = data.sensitiveWords, acceptNickNameCallback = nickName => {
                        data.nickName = nickName;
                        // An empty entry counts as cancelling the input and fails with noNickName.
                        if(string.IsNullOrEmpty(nickName)){

                            GAImportProp.CancelNickNameInput();
                            obs.OnError(new PropPreProcessException(PropPreProcessErrorResult.noNickName));
                            return;
                        }
						GAImportProp.ConfirmNickNameInput();
                        obs.OnNext(data);
                    }
                });
                return Disposable.Empty;
            });
        }
    }
}
