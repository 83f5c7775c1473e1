using System;
using GameBase;

namespace Common.GameModel
{
    /// <summary>
    /// A tax taken from every player: the banner names what it was for (taxType) and the number,
    /// and the panels' money goes down by it.
    /// </summary>
    [Serializable, EventQueueMessage("", "game", Channel = "game")]
    public class TaxCostModel
    {
        public string taxType;
        public long number;
        public bool changeMoney = true;

        public TaxCostModel()
        {
        }

        public TaxCostModel(long number)
        {
            this.number = number;
        }
    }
}
