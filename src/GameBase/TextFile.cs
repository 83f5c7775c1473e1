using System;
using System.IO;
using System.Text;

namespace GameBase
{
    /// <summary>
    /// Whole-file text reads and writes in UTF-8. A failure gives false and the reason in strErr
    /// instead of throwing, so callers can log it and go on.
    /// </summary>
    public static class TextFile
    {
        public static bool readFile(string fileName, out string txt, out string strErr)
        {
            txt = "";
            strErr = "";
            try
            {
                txt = File.ReadAllText(fileName, Encoding.UTF8);
                return true;
            }
            catch (Exception e)
            {
                strErr = string.Format("read file {0} failed: {1}", fileName, e.Message);
                return false;
            }
        }

        /// <summary>
        /// isAppend adds txt at the end of the file; otherwise the file is replaced. The folder is
        /// created when it is missing.
        /// </summary>
        public static bool writeFile(string fileName, string txt, bool isAppend, out string strErr)
        {
            strErr = "";
            try
            {
                var dir = Path.GetDirectoryName(fileName);
                if (!string.IsNullOrEmpty(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                if (isAppend)
                {
                    File.AppendAllText(fileName, txt ?? "", Encoding.UTF8);
                }
                else
                {
                    File.WriteAllText(fileName, txt ?? "", Encoding.UTF8);
                }
                return true;
            }
            catch (Exception e)
            {
                strErr = string.Format("write file {0} failed: {1}", fileName, e.Message);
                return false;
            }
        }
    }
}
