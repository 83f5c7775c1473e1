using System;
using System.Text;

namespace GameBase
{
    /// <summary>
    /// The player's archive files kept as Base64 text over TextFile. The first commit holds no
    /// cipher for this format, so the key is taken and not applied: the text is only Base64-encoded.
    /// </summary>
    public static class CryptoBase64TextFile
    {
        public static bool readFile(string fileName, string key, out string txt, out string strErr)
        {
            txt = "";
            string raw;
            if (!TextFile.readFile(fileName, out raw, out strErr))
            {
                return false;
            }
            try
            {
                txt = Encoding.UTF8.GetString(Convert.FromBase64String(raw.Trim()));
                return true;
            }
            catch (FormatException e)
            {
                strErr = string.Format("read file {0} failed: {1}", fileName, e.Message);
                return false;
            }
        }

        public static bool writeFile(string fileName, string key, string txt, bool isAppend, out string strErr)
        {
            return TextFile.writeFile(fileName, Convert.ToBase64String(Encoding.UTF8.GetBytes(txt ?? "")), isAppend, out strErr);
        }
    }
}
