/*
 * Drives the red packet share flow. The server is first asked for the prop's full info. If the
 * packet was already received, the receiver is shown. Otherwise the packet URL is fetched and the
 * share view is pushed, plus a platform picker when not on PC. Closing or cancelling hides both
 * views and checks the receiver again. Confirming the receiver view closes the views and calls
 * onRedPacketReceived.
 */
using UnityEngine;
using System;
using System.Linq;
using Nornerio.Bamboo.Prop.Data;
using UniRx;

namespace Components.Prop {
public class ShareRedPacketPropCtrler : SubCtrler
{
	/// <summary>
	/// Called when the user confirms the receiver view.
	/// </summary>
	public Action onRedPacketReceived;
	const string TAG = "#ShareRedPacketPropCtrler#";
	string Username { get { return Common.AppController.Instance.getUserLoginInfo().userName; } }

    public void ShowRedPacketPropShareView(Property redPacketProp) {
		GAImportProp.ShareRedPacketProp(redPacketProp.name);
        QueryRedPacketReceiver(redPacketProp, () => {
			App.dataUpdater.GetOrSyncPropRedPacketUrl(redPacketProp.propId).Subscribe(
                (string redPacketUrl) => ShowShareRedPacketView(redPacketProp, redPacketUrl),
				MessageBox.ShowException
			);
        });
    }

    void ShowShareRedPacketView(Property redPacketProp, string redPacketUrl)
    {
		// A null URL shows nothing; errors while fetching it went to MessageBox.ShowException
		// instead.
		if (redPacketUrl == null) {
			return;
		}
	
        PushToView(new Prop.View.RedPacketPropShareView.Model() {
            isShow = true,
            redPacketProp = redPacketProp,
            redPacketUrl = redPacketUrl,
            isPC = FeatureConfig.IsPC,
            onClosePCScan = () => {
				CloseRedPacketReceivedView();
				QueryRedPacketReceiver(redPacketProp); // 检测是否已领取
				GAImportProp.CancelRedPacketScan(redPacketProp.name);
            }
        });

		if (!FeatureConfig.IsPC) {
			PushToView(new Share.ShareSelectViewModel() {
				mode = Share.ShareSelectViewMode.Global,
				isShowMask = false,
				isCloseWhenCanceled = false,
				onSelect = (p) => ShareRedPacketProp(p, redPacketProp, redPacketUrl),
				onCancel = () => {
					CloseRedPacketReceivedView();
					QueryRedPacketReceiver(redPacketProp); // 检测是否已领取
					GAImportProp.CancelRedPacketShare(redPacketProp.name);
				}
			});
		}
    }

    /// <summary>
    /// A waiting indicator stays up until the reply. onNoReceiver runs only when the fetched prop
    /// has no redPacketReceiver. Errors go to MessageBox.ClearWaitingAndShowException.
    /// </summary>
    void QueryRedPacketReceiver(Property redPacketProp, Action onNoReceiver = null) {
        Waiting.CreateInstance("领取信息查询中");
        App.dataUpdater.SyncPropFullInfo(redPacketProp).Subscribe(
            (Property respProp) => {
                Waiting.ClearInstance();
                if (respProp.redPacketReceiver != null) {
                    ShowRedPacketPropReceiverInfo(respProp);
                } else {
                    onNoReceiver?.Invoke();
                }
            },
            MessageBox.ClearWaitingAndShowException
        );
    }

    void ShareRedPacketProp(cn.sharesdk.unity3d.PlatformType platform, Property redPacketProp, string redPacketUrl = "")
    {
		GAImportProp.ShareRedPacketPropPlatform(platform.ToString());
		// In the editor the URL is opened directly and the callback is told the share succeeded,
		// with no share job.
		if (FeatureConfig.IsInEditor) {
			Application.OpenURL(redPacketUrl);
			OnShareRedPacketPropCallback(true, redPacketProp);
			return;
		}

		// First throws when the prop has no redPacket reward.
		PropertyReward redBag = redPacketProp.rewards.First(x => x.type == PropertyRewardType.redPacket);
		cn.sharesdk.unity3d.ShareContent shareContent = ShareSDKWrapper.buildRedPacketPropShareContent(redBag.redPacketActName, Username, redBag.redPacketAmount, redPacketUrl);
		new Share.ShareJob(platform, shareContent, (shareResult) => {
			OnShareRedPacketPropCallback(shareResult, redPacketProp);
		});
    }

    /// <summary>
    /// Hides both the share view and the platform picker by pushing close models.
    /// </summary>
    void CloseRedPacketReceivedView() {
		PushToView(new Prop.View.RedPacketPropShareView.Model() { isShow = false });
        PushToView(new Share.ShareSelectViewModel() { close = true, mode = Share.ShareSelectViewMode.Global });
    }

    void OnShareRedPacketPropCallback(bool shareResult, Property redPacketProp)
    {
    }


    void ShowRedPacketPropReceiverInfo(Property redPacketProp) {
		GAImportProp.ShowRedPacketPropReceiver(redPacketProp.name);
        PushToView(new Prop.View.RedPacketPropShareView.Model() {
            isShow = true,
            redPacketProp = redPacketProp,
            isReceived = true,
            receiptUserName = redPacketProp.redPacketReceiver.wechatNickName,
            onConfirm = () => {
				CloseRedPacketReceivedView();
				onRedPacketReceived.Invoke();
            }
        });
        // Closes the picker too, which may still be open when a recheck after cancel finds a
        // receiver.
        PushToView(new Share.ShareSelectViewModel() { close = true, mode = Share.ShareSelectViewMode.Global });
    }

}

}
