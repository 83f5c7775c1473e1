using System;
using System.Text;

namespace GameBase
{
    /// <summary>
    /// The player's archive files kept as encrypted text over TextFile: the text is encrypted with AES under the
    /// SHA-256 of the key, then Base64-encoded. A file that the key does not decrypt is a read failure.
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
                byte[] cipherText = Convert.FromBase64String(raw.Trim());
                using (var aes = Components.ProcessComm.StartupParameter.CreateAes(key ?? ""))
                using (var decryptor = aes.CreateDecryptor())
                {
                    txt = new UTF8Encoding(false, true).GetString(decryptor.TransformFinalBlock(cipherText, 0, cipherText.Length));
                }
                return true;
            }
            catch (Exception e)
            {
                strErr = string.Format("read file {0} failed: {1}", fileName, e.Message);
                return false;
            }
        }

        public static bool writeFile(string fileName, string key, string txt, bool isAppend, out string strErr)
        {
            byte[] plainText = Encoding.UTF8.GetBytes(txt ?? "");
            using (var aes = Components.ProcessComm.StartupParameter.CreateAes(key ?? ""))
            using (var encryptor = aes.CreateEncryptor())
            {
                return TextFile.writeFile(fileName, Convert.ToBase64String(encryptor.TransformFinalBlock(plainText, 0, plainText.Length)), isAppend, out strErr);
            }
        }
    }
}
