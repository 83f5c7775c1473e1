using GameBase;

namespace DDZ.Comm
{
    /// <summary>
    /// The extension form of the wire booleans the responses read ("1"/"0").
    /// </summary>
    public static class StringExtensions
    {
        public static bool strToBool(this string str)
        {
            return SysImport.strToBool(str);
        }
    }
}
