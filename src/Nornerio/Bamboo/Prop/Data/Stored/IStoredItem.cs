/*
 * A stored item has a name, an id and a settable StoredItemType, plus the ILimitation members.
 */
namespace Nornerio.Bamboo.Prop.Data.Stored
{
    public interface IStoredItem : ILimitation // GUI模块关于《寄存》部分的功能文档.md 3.1
    {
        string Name { get; }
        string Id { get; }
        StoredItemType Type { set; get; }
    }
}
