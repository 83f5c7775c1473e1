namespace Nornerio.Bamboo.Hyperlink
{
    /// <summary>
    /// 超链。具体类型由 hyperlink/type 决定，打开器按运行时类型查找。
    /// </summary>
    public interface IHyperlink
    {
    }
}
