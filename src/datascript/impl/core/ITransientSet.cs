namespace datascript.impl.core
{
    /// <summary>
    /// Protocol datascript.impl.core/ITransientSet: removing an element from a transient set.
    /// </summary>
    public interface ITransientSet
    {
        object _disjoin_BANG_(object x);
    }
}
