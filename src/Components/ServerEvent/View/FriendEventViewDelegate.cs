/*
 * Extends the default delegate to show the sender's latest game location as a named 3D reward
 * item. It shows the win amount for friend recharge events.
 */
using Components.Prop;
using Nornerio.Bamboo.Hyperlink.Types;
using Nornerio.Bamboo.ServerEvent;
using UnityEngine;

namespace Components.ServerEvent.View {
    public class FriendEventViewDelegate : DefaultEventViewDelegate {        
        [SerializeField]
        private PropAndRewardObjectConfig propConfig;

        [SerializeField]
        private TextMesh winMoneyTxt;
        
        protected override void Init3DTarget(DirectEventViewModel model) {
            // Assumes userOfFrom is set; a location that is not a GameHyperlink shows no target.
            var gameLink = model.userOfFrom.LatestActivity.Location as GameHyperlink;
            
            if (gameLink != null) {
                Init3DTargetName(gameLink.serverName);
                Instantiate3DTarget(propConfig.GetApprPrefab(gameLink.gameType.ToString()).rewardItem.gameObject);
            }

            // The win amount is written only for recharge events. Other types leave the text as it
            // was.
            if (model.EventType == ServerEventType.FriendRecharge) {
                winMoneyTxt.text = model.WinMoney.ToString();
            }
        }
    }
}
