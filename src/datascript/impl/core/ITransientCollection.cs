namespace datascript.impl.core
{
    /// <summary>
    /// Protocol datascript.impl.core/ITransientCollection: adding an element to a transient collection.
    /// </summary>
    public interface ITransientCollection
    {
        object _conj_BANG_(object x);
    }
}
