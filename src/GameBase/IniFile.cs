/*
 * Keeps each section as a dictionary of key to value, with a separate list holding the section
 * order that saveFile writes. readFile clears everything and parses the whole text. getSection
 * both finds and creates sections, so reading and writeValue share one path. saveFile rebuilds the
 * full text and overwrites the file, never appending.
 */
using System.Collections.Generic;
using System.Text;

namespace GameBase
{
    /// <summary>
    /// An ini file ("[section]" lines, then "key=value" lines) read and saved whole. Sections keep
    /// the order they were read or first written in. With isCrypto the file goes through
    /// CryptoBase64TextFile with the key, else through TextFile as plain text.
    /// </summary>
    public class IniFile
    {
        private readonly string m_FileName;
        private readonly string m_Key;
        private readonly bool m_IsCrypto;
        private readonly List<string> m_SectionNames = new List<string>();
        private readonly Dictionary<string, Dictionary<string, string>> m_Sections = new Dictionary<string, Dictionary<string, string>>();

        public IniFile(string fileName, string key, bool isCrypto)
        {
            m_FileName = fileName;
            m_Key = key;
            m_IsCrypto = isCrypto;
        }

        public int sectionCount
        {
            get { return m_SectionNames.Count; }
        }

        public string getSectionNameByIdx(int idx)
        {
            return m_SectionNames[idx];
        }

        /// <summary>
        /// A missing or unreadable file leaves the file empty; the reason is logged.
        /// </summary>
        public bool readFile()
        {
            // Cleared first, so a failed or missing read leaves no sections from an earlier read.
            m_SectionNames.Clear();
            m_Sections.Clear();
            if (!System.IO.File.Exists(m_FileName))
            {
                return false;
            }
            string txt, strErr;
            bool ok = m_IsCrypto
                ? CryptoBase64TextFile.readFile(m_FileName, m_Key, out txt, out strErr)
                : TextFile.readFile(m_FileName, out txt, out strErr);
            if (!ok)
            {
                TextLog.writeLine(TLogType.ltError, strErr);
                return false;
            }

            Dictionary<string, string> section = null;
            foreach (var rawLine in txt.Split('\n'))
            {
                // Trim also strips the \r of CRLF lines; lines starting with ';' or '#' are
                // comments.
                var line = rawLine.Trim();
                if (line.Length == 0 || line[0] == ';' || line[0] == '#')
                {
                    continue;
                }
                if (line[0] == '[' && line[line.Length - 1] == ']')
                {
                    // A repeated section header goes back to the existing section instead of
                    // making a second one.
                    section = getSection(line.Substring(1, line.Length - 2).Trim());
                    continue;
                }
                int eq = line.IndexOf('=');
                // Key lines before the first header are dropped, and so are lines with no '='.
                if (section == null || eq < 0)
                {
                    continue;
                }
                // The line is split at the first '=', so "a = b=c" gives key "a" and value "b=c".
                // A later duplicate key overwrites the earlier one.
                section[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            return true;
        }

        public bool saveFile()
        {
            var sb = new StringBuilder();
            foreach (var name in m_SectionNames)
            {
                // Lines end in \n only; readFile accepts this and CRLF alike.
                sb.Append('[').Append(name).Append("]\n");
                foreach (var kv in m_Sections[name])
                {
                    sb.Append(kv.Key).Append('=').Append(kv.Value).Append('\n');
                }
            }
            string strErr;
            bool ok = m_IsCrypto
                ? CryptoBase64TextFile.writeFile(m_FileName, m_Key, sb.ToString(), false, out strErr)
                : TextFile.writeFile(m_FileName, sb.ToString(), false, out strErr);
            if (!ok)
            {
                TextLog.writeLine(TLogType.ltError, strErr);
            }
            return ok;
        }

        public string readValue(string section, string key, string defaultValue = "")
        {
            Dictionary<string, string> values;
            string value;
            if (m_Sections.TryGetValue(section, out values) && values.TryGetValue(key, out value))
            {
                return value;
            }
            // A missing section or key gives defaultValue, and nothing is created.
            return defaultValue;
        }

        /// <summary>
        /// Values are kept on one line: line breaks in the value are dropped.
        /// </summary>
        public void writeValue(string section, string key, string value)
        {
            // Writing creates the section if needed, which adds it at the end of the save order; a
            // null value is stored as empty.
            getSection(section)[key] = (value ?? "").Replace("\r", "").Replace("\n", "");
        }

        private Dictionary<string, string> getSection(string name)
        {
            Dictionary<string, string> values;
            if (!m_Sections.TryGetValue(name, out values))
            {
                values = new Dictionary<string, string>();
                m_Sections.Add(name, values);
                m_SectionNames.Add(name);
            }
            return values;
        }
    }
}
