/*
 * Hub view that shows a landlord-style dealer marker per seat from a small seat/boolean model.
 */
using System;
using Common.GameModel.Flag.View;
using Game.Pure;
using UnityEngine;

namespace Common.GameModel.Flag.View
{
    public class FlagDDZDealerView : FlagViewHub<FlagDDZDealerView.DDZDealerFlag>
    {
        [Serializable]
        public struct DDZDealerFlag
        {
            public int index;
            public bool isDealer;
        }

		

		protected override void UpdateModel(DDZDealerFlag model, ref float timeTaken)
        {
           
            // Turns the boolean into state 1 for the dealer and 0 otherwise before handing it to
            // the hub's Show.
            Show(model.index, model.isDealer ? 1 : 0);

        }
    }
}
