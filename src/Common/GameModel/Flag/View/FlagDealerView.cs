/*
 * Shows the dealer flag for a seat, or a dealer count badge instead when the model carries a
 * nonzero dealerTimes. The model's nullable setYes is mapped to 0, 1 or 2. That value picks the
 * player's name background sprite and is also the flag value index into the FlagViewHub arrays.
 * Init extends the base lookup with one ContinuouslyDealerFlag per player slot, found at
 * lianViewPath.
 */
using Components.UI;
using UnityEngine;
using UnityEngine.Events;

namespace Common.GameModel.Flag.View
{
    public class FlagDealerView : FlagViewHub<DealerFlag>
    {
        [SerializeField]
        private string lianViewPath = string.Empty;

        public PDK15.ContinuouslyDealerFlag[] continuousFlags;

        [SerializeField]
        Sprite[] spNameBackground;

        protected override void UpdateModel(DealerFlag model, ref float timeTaken)
        {
            // null gives 0, false gives 1 and true gives 2.
            var val = model.setYes.HasValue ? model.setYes.Value ? 2 : 1 : 0;

            var playerPanel = Common.GameModel.View.PlayerViewHub.Instance.GetPanel(model.index);
            if (playerPanel != null)
                playerPanel.ImgNameBackground.sprite = spNameBackground.SafeGet(val);

            // The badge branch runs only for seats that have a badge entry; other seats go
            // straight to Show with val.
            if (model.index < continuousFlags.Length && continuousFlags[model.index] != null)
            {
                // A nonzero count shows the badge, sets the flag to value 0 and returns. A zero
                // count hides the badge and falls through to show val.
                if (model.dealerTimes != 0)
                {
                    continuousFlags[model.index].gameObject.SetActive(true);
                    continuousFlags[model.index].SetDealerCount(model.dealerTimes);
                    Show(model.index, 0);
                    return;
                }
                else
                    continuousFlags[model.index].gameObject.SetActive(false);
            }
            Show(model.index, val);
        }

        public override void Init(Transform trans, int playerCount)
        {
            base.Init(trans, playerCount);
            // Replaces any array set in the inspector; child i of trans is player slot i.
            continuousFlags = new PDK15.ContinuouslyDealerFlag[playerCount];
            for (var i = 0; i < playerCount; i++)
            {
                continuousFlags[i] = trans.GetChild(i).Find(lianViewPath)
                    .GetComponent<PDK15.ContinuouslyDealerFlag>();
            }
        }
    }
}
