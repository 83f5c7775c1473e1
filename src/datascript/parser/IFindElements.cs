namespace datascript.parser
{
    /// <summary>
    /// Protocol datascript.parser/IFindElements, implemented by the find specs (FindRel, FindTuple, ...).
    /// </summary>
    public interface IFindElements
    {
    }
}
