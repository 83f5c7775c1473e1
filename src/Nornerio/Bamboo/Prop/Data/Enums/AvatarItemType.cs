namespace Nornerio.Bamboo.Prop.Data.Enums
{
    /// <summary>
    /// Kind of avatar item. Its one caller only names the type (a using alias) and reads none of
    /// its values, so none are written here.
    /// </summary>
    public enum AvatarItemType
    {
    }
}
