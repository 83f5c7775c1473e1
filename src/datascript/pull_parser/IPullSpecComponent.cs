namespace datascript.pull_parser
{
    /// <summary>
    /// Protocol datascript.pull-parser/IPullSpecComponent, implemented by the parsed pull spec parts.
    /// </summary>
    public interface IPullSpecComponent
    {
    }
}
