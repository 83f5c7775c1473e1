namespace datascript.impl.core
{
    /// <summary>
    /// Protocol datascript.impl.core/ICollection: adding an element.
    /// </summary>
    public interface ICollection
    {
        object _conj(object x);
    }
}
