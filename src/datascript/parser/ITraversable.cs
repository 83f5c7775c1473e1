namespace datascript.parser
{
    /// <summary>
    /// Protocol datascript.parser/ITraversable: walking a parsed query's records.
    /// </summary>
    public interface ITraversable
    {
        object _collect(object pred, object acc);
        object _collect_vars(object acc);
        object _postwalk(object f);
    }
}
