namespace Nornerio.Bamboo.Parsers
{
    /// <summary>
    /// Binding of a field or property: the key it is read from and written to, and the value to use
    /// when the key is absent.
    /// </summary>
    public interface IBindInfo
    {
        string GetBindName();

        object GetDefaultValue();
    }
}
