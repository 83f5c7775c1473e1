using System;

namespace NCMJ.Model
{
  /// <summary>
  /// One seat's line of a wildcard settlement.
  /// </summary>
  [Serializable]
  public class PlayerJingBalance
  {
    public bool isBaWang;
    public int jingCount;
    public int chongGuanCount;
    public int changingValue;
  }
}
