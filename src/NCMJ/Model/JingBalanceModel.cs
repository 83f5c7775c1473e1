using System;
using GameBase;
using Mahjong.Messages;

namespace NCMJ.Model
{
  /// <summary>
  /// 精结算：one PlayerJingBalance per seat (indexed by TSeatType); a lower-wildcard settlement
  /// also shows each hand's wildcard tiles, one code array per hand.
  /// </summary>
  [EventQueueMessage("", MahjongChannels.csChannelView)]
  [Serializable]
  public class JingBalanceModel
  {
    public bool isHistory;
    public bool isXiaJingBalance;
    public PlayerJingBalance[] jingBalances;
    public int[][] playerXiaJingCodes;
  }
}
