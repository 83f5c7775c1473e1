namespace NCMJ.Tiles
{
  /// <summary>
  /// The NCMJ context a tile carries: the round's upper wildcards (正精 and 副精).
  /// </summary>
  public class NCMJTileContext
  {
    public int zhengJing;
    public int fuJing;

    public bool checkShangJing(int code)
    {
      return code == zhengJing || code == fuJing;
    }
  }
}
