using System;
using GameBase;
using Mahjong.Messages;

namespace NCMJ.Model
{
  /// <summary>
  /// 冲关：the multiplier a seat reached; zero or less shows nothing.
  /// </summary>
  [EventQueueMessage("", MahjongChannels.csChannelView)]
  [Serializable]
  public class ChongGuanModel
  {
    public TSeatType seat;
    public int chongGuanBeiShu;
  }
}
