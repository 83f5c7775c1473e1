using GameBase;
using ScripCardType;

namespace Components.Card
{
    /// <summary>
    /// A seat's card action (out, chi, peng, wei, pao, ...) for its effect and voice. cardNo is the
    /// played card for CardAction.Out; regionID and sex pick the voice.
    /// </summary>
    [EventQueueMessage(Channel = "game")]
    public struct CardActionModel
    {
        public int viewIdx;
        public CardAction cardAction;
        public bool isHistory;
        public string regionID;
        public TSex sex;
        public TScripCardNo cardNo;
        public string gameSign;

        public CardActionModel(int viewIdx, CardAction cardAction, bool isHistory, string regionID, TSex sex, TScripCardNo cardNo, string gameSign)
        {
            this.viewIdx = viewIdx;
            this.cardAction = cardAction;
            this.isHistory = isHistory;
            this.regionID = regionID;
            this.sex = sex;
            this.cardNo = cardNo;
            this.gameSign = gameSign;
        }
    }
}
