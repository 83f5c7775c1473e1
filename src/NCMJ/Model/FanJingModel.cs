using System;
using GameBase;
using Mahjong.Messages;

namespace NCMJ.Model
{
  /// <summary>
  /// 翻精：shows the wall stack selectIndex from the end (upper tile zhengJing, lower tile
  /// XiaZhengJing) and then the lower-wildcard settlement; Seize only recolours the own hand's
  /// wildcards, Hide closes the view.
  /// </summary>
  [EventQueueMessage("", MahjongChannels.csChannelView)]
  [Serializable]
  public class FanJingModel
  {
    public enum Operation
    {
      Show,
      Seize,
      Hide,
    }

    public Operation op;
    public bool isHistory;
    public int selectIndex;
    public int zhengJing;
    public int fuJing;
    public int XiaZhengJing;
    public JingBalanceModel XiaJingBalanceModel;
    public Action callBack;
  }
}
