/*
 * Recycles a prop: builds PropPreProcessData from the prop's recycle rewards, runs it through the
 * shared pre-processing chain with a recycle-eligibility check, then sends the recycle request. If
 * the server rejects the nickname for sensitive words, the user is sent back to the nickname
 * prompt and the request is repeated.
 */
using System;
using Nornerio.Bamboo.Prop.Data;
using UniRx;
using System.Linq;
using ExtSystem;
using Chatroom.Data;
using Components.Chatroom;
using Components.Prop.View;

namespace Components.Prop
{
	public class PropRecycleCtrler : SubCtrler
	{
        /// <summary>
        /// Must be assigned before RecycleProperty is called, since it is dereferenced without a
        /// check.
        /// </summary>
        public PropPreProcessCtrler preProcessCtrler;
		const string TAG = "#Prop#PropRecycleCtrler";

        public IObservable<PropUseEffect> RecycleProperty(Property propToRecycle, bool showWaitingTip = false, int networkRetryTimes = 3){
            // Rewards come from the prop's recycle config, not from its use rewards.
            var preProcessData = new PropPreProcessData (){
                prop = propToRecycle, rewards = propToRecycle.propRecycle != null ? propToRecycle.propRecycle.rewards : null, 
                showWaitingTip = showWaitingTip, networkRetryTimes = networkRetryTimes
            };

            return preProcessCtrler.PreProcess (preProcessData, couldPropBeRecycled)
                .Then(RequireRecycle);

        }

        /// <summary>
        /// An Owned or ToOwn prop qualifies only when a recycle config exists and is enabled.
        /// </summary>
        public bool couldPropBeRecycled(Property prop){
            return (prop.status == PropertyStatus.Owned || prop.status == PropertyStatus.ToOwn) &&
                    prop.propRecycle != null && prop.propRecycle.enable;
        }

        IObservable<PropUseEffect> RequireRecycle(PropPreProcessData data) {
            data.CreateWaiting("回收中...");
            // Only ErrorRespException is retried by OnErrorRetry, up to networkRetryTimes. The
            // PropPreProcessException thrown for sensitive words is a different type and goes
            // straight to the final Catch.
            return App.dataUpdater.RecycleProp(data.prop, data.addressId, data.phoneRedeemInfo, data.nickName)
                .Catch((ErrorRespException errorRespExp) => {
                    // Cleared on every server error, so words from an earlier rejection cannot
                    // trigger another prompt.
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
                    // Hides the nickname input in case a sensitive-word retry showed it.
                    data.ClearWaiting();
                    GAImportProp.RecyclePropFinish(propUseEffect.PropUsed.name, true);
                    PushToViewNoBlocking(new NickNameInputView.Model(){
                        isShow = false
                    });
                    return propUseEffect;
                })
                .Catch((Exception exp) => {
                    data.ClearWaiting();
                    GAImportProp.RecyclePropFinish(data.prop.name, false);
                    // A sensitive-word rejection re-prompts for a nickname and calls this method
                    // again. The loop repeats until the server accepts a name or the user cancels.
                    if(!data.sensitiveWords.IsNullOrEmpty()){
                        return preProcessCtrler.PreProcessNickName(data)
                            .Then(RequireRecycle);
                    }
                    HandleException(exp);
                    throw exp;
                });
        }

        /// <summary>
        /// Only server error responses are shown here; other exceptions reach the caller silently,
        /// because the Catch rethrows them.
        /// </summary>
        public void HandleException(Exception exp){
            ErrorRespException errorSrvExp;
            if((errorSrvExp = exp as ErrorRespException) != null){
                MessageBox.ShowMessage(errorSrvExp.Message, null, null);
            }
        }
	}
}
