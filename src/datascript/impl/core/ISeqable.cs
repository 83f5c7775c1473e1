namespace datascript.impl.core
{
    /// <summary>
    /// Protocol datascript.impl.core/ISeqable: a seq of the collection.
    /// </summary>
    public interface ISeqable
    {
        object _seq();
    }
}
