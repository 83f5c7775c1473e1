/*
 * Uses a prop. It wraps the prop, its rewards and an optional reward choice in PropPreProcessData
 * and runs the shared pre-processing chain with an Owned-only check. It then sends the use
 * request, opens the prop's after-use link and shows the win-win guide for any created props,
 * passing the PropUseEffect through each step unchanged. A nickname rejected for sensitive words
 * loops back to the nickname prompt and repeats the request.
 */
using System;
using Components.Prop;
using Nornerio.Bamboo.Prop.Data;
using UniRx;
using Nornerio.Bamboo.ServerEvent.Data;
using Components.Chatroom;
using Chatroom;
using Chatroom.Data;
using Nornerio.Bamboo.MessageBox;
using ExtSystem;
using Components.Prop.View;
using Components.AddressBookManager;
using Nornerio.Bamboo.Hyperlink;
using System.Linq;
using Components.Activity.Config;
using Components.Activity;
using Common.WebServices;
using global::Entertainment.Webviews;

using Components.GlobalScene;

namespace Components.Prop
{
	public class PropUseCtrler : SubCtrler
	{
        /// <summary>
        /// Both controller fields must be assigned before UseProperty runs, since they are
        /// dereferenced without checks.
        /// </summary>
        public PropPreProcessCtrler preProcessCtrler;
		const string TAG = "#Prop#UseCtrler";

        public PropWinWinGuideCtrler propWinWinGuideCtrler;

        public IObservable<PropUseEffect> UseProperty(Property propToUse, RewardSelectOption option = null, bool showWaitingTip = false, int networkRetryTimes = 3){
            // Only the selected option's name is sent; a null option sends a null name.
            var preProcessData = new PropPreProcessData (){
                prop = propToUse, rewards = propToUse.rewards, 
                showWaitingTip = showWaitingTip, networkRetryTimes = networkRetryTimes,
				optionName = option == null? null: option.name
            };

            return preProcessCtrler.PreProcess (preProcessData, couldPropBeUsed)
                .Then(RequireUse)
                .Then(OpenAfterUseLink)
                .Then(ShowWinWinGuide);
        }

        /// <summary>
        /// Stricter than recycling: only Owned passes, and ToOwn does not.
        /// </summary>
        bool couldPropBeUsed(Property prop){
            return prop.status == PropertyStatus.Owned;
        }

        IObservable<PropUseEffect> RequireUse(PropPreProcessData data) {
            data.CreateWaiting("使用中...");
            // Server errors other than the sensitive-nickname case are retried by OnErrorRetry, up
            // to networkRetryTimes. The PropPreProcessException is not of that type and goes
            // straight to the final Catch.
            return App.dataUpdater.UseProp(data.prop, data.addressId, data.phoneRedeemInfo, data.nickName, data.optionName)
                .Catch((ErrorRespException errorRespExp) => {
                    // Reset on every server error, so a stale list cannot cause another nickname
                    // prompt.
                    data.sensitiveWords = null;
                    if(!errorRespExp.HasServerError && errorRespExp.resp.errorReason == ErrorReason.NicknameSensitive){
                        data.sensitiveWords = errorRespExp.resp.sensitiveWords;
                        throw new PropPreProcessException(PropPreProcessErrorResult.NicknameContainSensitiveWords);
                    }
                    throw errorRespExp;
                })
                .OnErrorRetry((ErrorRespException errorRespExp) => {
                }, data.networkRetryTimes)
                .Select(propUseEffect => {
                    data.ClearWaiting();
                    GAImportProp.UsePropFinish(propUseEffect.PropUsed.name, true);
                    PushToViewNoBlocking(new NickNameInputView.Model(){
                        isShow = false
                    });
                    return propUseEffect;
                })
                .Catch((Exception exp) => {
                    data.ClearWaiting();
                    GAImportProp.UsePropFinish(data.prop.name, false);
                    // Re-prompting and then calling RequireUse again repeats until the name is
                    // accepted or the input is cancelled.
                    if(!data.sensitiveWords.IsNullOrEmpty()){
                        return preProcessCtrler.PreProcessNickName(data)
                            .Then(RequireUse);
                    }
                    HandleException(exp);
                    throw exp;
                });
        }

        IObservable<PropUseEffect> OpenAfterUseLink(PropUseEffect effect){
            var prop = effect.PropUsed;

            // The link is opened without waiting, so the chain continues at once.
            App.openerHub.OpenAsync (prop.afterUse);
            return Observable.Return (effect);
        }

        IObservable<PropUseEffect>ShowWinWinGuide(PropUseEffect effect){
            if(effect.PropCreated != null){
                var isShow = false;
                // isShow becomes true if any created prop carries the WinWinGuideEnable tag. A
                // model is published either way, so without the tag the guide receives isShow
                // false.
                effect.PropCreated.ForEach(p => {
                    if(p.Appearance.ShowTags != null){
                        p.Appearance.ShowTags.ForEach(s => {
                            if(s == PropertyShowTags.WinWinGuideEnable){
                                isShow = true;
                            }
                        });
                    }
                });

                App.viewModelPubsub.Publish(new PropWinWinGuideView.Model(){
                    isShow = isShow, propUseEffect = effect, onClickAbortBtn = () => {

                        // Both buttons only hide the guide.
                        App.viewModelPubsub.Publish(new PropWinWinGuideView.Model(){
                            isShow = false
                        });
                    },
                    onClickCloseBtn = () => {

                        App.viewModelPubsub.Publish(new PropWinWinGuideView.Model(){
                            isShow = false
                        });
                    }
                });

                // The reward list is pushed whenever props were created, even when the guide stays
                // hidden.
                propWinWinGuideCtrler.PushPropRewardListModelToView(effect.PropCreated);
            }

            return Observable.Return (effect);
        }

        public void HandleException(Exception exp){
            ErrorRespException errorSrvExp;
            if((errorSrvExp = exp as ErrorRespException) != null){
                MessageBox.ShowMessage(errorSrvExp.Message, null, null);
            }
        }
	}
}
