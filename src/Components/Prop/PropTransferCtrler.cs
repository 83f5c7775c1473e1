/*
 * Gives a prop to another user and handles the receiving side. Transfer and TransferPropToUser
 * both go through TransferProp, which sends the transfer request, copies the returned status and
 * transferring flag onto the caller's Property, and then runs a follow-up. That follow-up either
 * shares a link on a chosen platform or sends a transfer event to a named user. CancelTransfer
 * reverses a pending transfer, and AcceptTransfer claims a transferred prop, turning each failure
 * into an exception whose message is meant for display. Analytics record every outcome, with an
 * extra call when the prop has show tags.
 */
using System;
using Nornerio.Bamboo.Prop.Data;
using UniRx;
using ExtSystem;
using cn.sharesdk.unity3d;
using Components.Prop.Comm;
using Components.Share;
using Components.ServerEvent;

namespace Components.Prop
{
	public class PropTransferCtrler : SubCtrler
	{
		const string TAG = "#PropTransferCtrler#";
		const string HaveBeenTransferedTip = "该道具已经转赠过，无法再次转赠， 请刷新数据！";

		string username{get {
			return Common.AppController.Instance.getUserLoginInfo().userName;
		}}

		public void Transfer(Property propToTrans, Action<Property> onTransferDone){
			// The local transferring flag, refreshed only by transfer and cancel responses, blocks
			// a second transfer of the same prop.
			if(propToTrans.transferring){
				MessageBox.ShowMessage (HaveBeenTransferedTip);
				return;
			}

            var shareModel = new ShareSelectViewModel ();
            shareModel.mode = ShareSelectViewMode.Global;
            // The transfer request is sent only after a platform is selected.
            shareModel.onSelect = (PlatformType p) => {
                TransferPropAndShare(p, propToTrans, onTransferDone);
            };
             
            PushToView(shareModel);
		}

		public void TransferPropToUser(Property propToTrans, string userName, Action<bool> onTransferDone){
			if(propToTrans.transferring){
				MessageBox.ShowMessage (HaveBeenTransferedTip);
				return;
			}

			// The event to the named user is sent only after the server accepts the transfer.
			// onTransferDone receives the event response's result and is not called when either
			// request fails.
			TransferProp (propToTrans, prop => {
				ClientSendEventComm.SendTransferPropEvent(userName, prop)
					.Subscribe(resp => {
                        if(onTransferDone != null){
                            onTransferDone(resp.result);
                        }
                    }, exp => {
						MessageBox.BadNetworkTips(exp);
					});
			});
		}

		void TransferPropAndShare(PlatformType platform, Property propToTrans, Action<Property> onTransferDone){
			TransferProp (propToTrans, prop => {
				ShareTransSuccProp (platform, prop);
				if(onTransferDone != null){
					onTransferDone (prop);
				}
			});
		}

		/// <summary>
		/// afterTransferHandle runs only on a successful response, and it receives the updated
		/// prop.
		/// </summary>
		void TransferProp(Property propToTrans, Action<Property> afterTransferHandle){
			Waiting.CreateInstance ("正在转赠...");
			App.dataUpdater.TransferProp (propToTrans.propId)
				.Subscribe (resp => {
					Waiting.ClearInstance ();

					// Server-reported errors and network errors both clear the waiting prompt and
					// record a failed transfer, but they show different tips.
					if (resp.HasError) {
						MessageBox.BadServerRespTips (resp.ErrorMsg);
						GAImportProp.TransPropFinish (propToTrans.name, false);
						if(propToTrans.Appearance.ShowTags != null){
							GAImportProp.TransPropFinishWithShowTags(propToTrans.name, false, propToTrans.Appearance.ShowTags);
						}
						return;
					}

					GAImportProp.TransPropFinish (propToTrans.name, true);
					if(propToTrans.Appearance.ShowTags != null){
						GAImportProp.TransPropFinishWithShowTags(propToTrans.name, true, propToTrans.Appearance.ShowTags);
					}
					var srvProp = resp.respData;
					// Mutates the caller's Property in place, so later checks such as the
					// transferring guard see the server's state.
					propToTrans.status = srvProp.status;
					propToTrans.transferring = srvProp.transferring;

					if(afterTransferHandle != null){
						afterTransferHandle (propToTrans);
					}

                },err => {
				   GAImportProp.TransPropFinish (propToTrans.name, false);
					if(propToTrans.Appearance.ShowTags != null){
						GAImportProp.TransPropFinishWithShowTags(propToTrans.name, false, propToTrans.Appearance.ShowTags);
					}
					Waiting.ClearInstance ();
                    MessageBox.BadNetworkTips (null);
                });
		}

		void ShareTransSuccProp(PlatformType platform, Property propToTrans){
			// The share URL is built from the prop id and the current user name.
			var shareUrl = ShareSDKWrapper.buildSharePropUrl (propToTrans.propId, username);

            // Editor and PC builds skip the native share and instead push the share view with the
            // URL in toEncodingCode.
            if(FeatureConfig.IsInEditor || FeatureConfig.IsPC){
                PushToView(new ShareSelectViewModel(){ 
                     mode = ShareSelectViewMode.Global, toEncodingCode = shareUrl
				});
                return ;
            }

			ShareContent shareContent = ShareSDKWrapper.buildShareProp(propToTrans.name, username);
			shareContent.SetUrl (shareUrl);
			shareContent.SetShareType (4);

			// ShareJob performs the share. Its callback ignores the result and closes the share
			// view either way.
			new ShareJob(platform, shareContent, OnShareTransSuccPropCallback);
		}

		void OnShareTransSuccPropCallback(bool shareResult){
            PushToView(new ShareSelectViewModel(){
                close = true, mode = ShareSelectViewMode.Global });
		}

		public void CancelTransfer(Property propToCancelTrans, Action<Property> onCancelDone){
			// Only a prop currently marked transferring can be cancelled.
			if(!propToCancelTrans.transferring){
				MessageBox.ShowMessage ("该道具已经取消转赠过，无法再次取消转赠， 请刷新数据！");
				return;
			}

			Waiting.CreateInstance ("取消转赠...");

			// Calls dataUpdater.TransferProp for the prop, then copies the server's status and
			// transferring flag back in the same way TransferProp does.
			App.dataUpdater.TransferProp (propToCancelTrans.propId)
				.Subscribe (resp => {
					Waiting.ClearInstance ();

					if (resp.HasError) {
						GAImportProp.CancelTransPropFinish (propToCancelTrans.name, false);
						if(propToCancelTrans.Appearance.ShowTags != null){
							GAImportProp.CancelTransPropFinishWithShowTags(propToCancelTrans.name, false, propToCancelTrans.Appearance.ShowTags);
						}
						MessageBox.BadServerRespTips (resp.ErrorMsg);
						return;
					}

					GAImportProp.CancelTransPropFinish (propToCancelTrans.name, true);
					if(propToCancelTrans.Appearance.ShowTags != null){
						GAImportProp.CancelTransPropFinishWithShowTags(propToCancelTrans.name, true, propToCancelTrans.Appearance.ShowTags);
					}

					var srvProp = resp.respData;
					propToCancelTrans.status = srvProp.status;
					propToCancelTrans.transferring = srvProp.transferring;

					if(onCancelDone != null){
						onCancelDone (propToCancelTrans);
					}
				},err => {
					GAImportProp.CancelTransPropFinish (propToCancelTrans.name, false);
					if(propToCancelTrans.Appearance.ShowTags != null){
						GAImportProp.CancelTransPropFinishWithShowTags(propToCancelTrans.name, false, propToCancelTrans.Appearance.ShowTags);
					}
					Waiting.ClearInstance ();
                   MessageBox.BadNetworkTips (null);
                });
		}

		public IObservable<Property> AcceptTransfer(Property prop){
			// Returning the inner subscription lets a subscriber dispose it and drop the accept
			// response.
			return Observable.Create<Property> (sub => {
				var id = prop.propId;
				
				return App.dataUpdater.AcceptProp (id)
					.Subscribe(resp => {
						if(resp.HasError){
							GAImportProp.AcceptPropFinish(id, false);
							sub.OnError(new Exception(resp.ErrorMsg));
						}
						else{
							var gotProp = resp.respData;
							if(gotProp != null){
								// 礼物已经过期
								if(gotProp.status == PropertyStatus.Expired){
									GAImportProp.AcceptPropFinish(id, false);
									// The giver's name comes from the locally held prop, while the
									// gift name comes from the server's copy.
									var expiredTip = string.Format("噢！非常遗憾！<color=yellow>“{0}”</color>转赠的<color=yellow>{1}</color>已经过期.", prop.owner.userName, gotProp.name);
									sub.OnError(new Exception(expiredTip));
								}
								// 推送到用户的道具列表
								else{
									GAImportProp.AcceptPropFinish(id, true);
									sub.OnNext(gotProp);
								}
							}
							// 参数有问题
							else{
								sub.OnError(new Exception("响应格式异常"));
							}
						}
					}, err1 => {
						// 重新查询最新的道具信息并推送到View，告诉用户已经被领走
						GAImportProp.AcceptPropFinish(id, false);
						// The failure is explained by re-reading the prop. If the current user
						// owns it, the tip says users cannot claim their own gift; otherwise it
						// names the user who now owns it.
						App.dataUpdater.SyncProp(id)
							.Subscribe(lastPropInfo => {
								if(lastPropInfo != null){
									string tip = string.Empty;
									if(App.database.IsOwnedByCurrentUser(prop)){
										tip = "很抱歉！不能领取自己的赠送道具";
									}
									else{
										tip = "<color=yellow>“"+ lastPropInfo.name +"”</color>已经被<color=yellow>“" + lastPropInfo.owner.userName + "”</color>领走了";
									}
									
									sub.OnError(new Exception(tip));
								}
							}, err2 => {

								sub.OnError(new Exception("网络异常"));
							});
					});
			});
		}
	}
}
