namespace datascript.impl.core
{
    /// <summary>
    /// Protocol datascript.impl.core/IWithMeta: a copy with other metadata.
    /// </summary>
    public interface IWithMeta
    {
        object _with_meta(object meta);
    }
}
