namespace Components.Prop
{
    /// <summary>
    /// Where a prop is used or recycled from.
    /// </summary>
    public enum PropFrom
    {
        PropPackage = 1,
    }
}
