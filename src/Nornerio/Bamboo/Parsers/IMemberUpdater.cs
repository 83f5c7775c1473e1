using System;

namespace Nornerio.Bamboo.Parsers
{
    /// <summary>
    /// Reads and writes one field or property of an object for the parsers.
    /// </summary>
    public interface IMemberUpdater
    {
        void SetValue(object obj, object value);

        object GetValue(object obj);

        object GetRawConstantValue();

        Type ValueType { get; }
    }
}
