using System.Text;

namespace GameBase
{
    /// <summary>
    /// MD5 digests of text, as the game servers expect passwords.
    /// </summary>
    public static class MD5
    {
        /// <summary>
        /// The MD5 of the UTF-8 bytes of str as 32 lowercase hex digits.
        /// </summary>
        public static string getMD5StdHex32Str(string str)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str ?? string.Empty));
                var sb = new StringBuilder(32);
                foreach (var b in hash)
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
