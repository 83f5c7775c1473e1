namespace datascript.parser
{
    /// <summary>
    /// Protocol datascript.parser/IFindVars: the variables a find element names.
    /// </summary>
    public interface IFindVars
    {
        object _find_vars();
    }
}
