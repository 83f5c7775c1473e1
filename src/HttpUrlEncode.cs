using System;
using System.Collections.Generic;
using System.Text;

class HttpUrlEncode
{
    /// <summary>
    /// Duplicate keys are kept and emitted in the order they were added.
    /// </summary>
    private List<KeyValuePair<string, string>> m_keyValues = new List<KeyValuePair<string, string>>();

    public void addKeyValue(string key, string value)
    {
        m_keyValues.Add(new KeyValuePair<string, string>(key, value));
    }

    /// <summary>
    /// Returns url unchanged when no pairs exist. Otherwise it appends "?" and the pairs, e.g.
    /// ("a","1") and ("b","2") give url?a=1&amp;b=2.
    /// </summary>
    public string getEncodeUrl(string url)
    {
        string parameter = getEscapeKeyValues();
        if (String.IsNullOrEmpty(parameter))
            return url;
        return String.Format("{0}?{1}", url, parameter);
    }

    private string getEscapeKeyValues()
    {
        if (m_keyValues.Count > 0)
        {
            StringBuilder content = new StringBuilder();
            for (int i = 0; i < m_keyValues.Count; i++)
            {
                KeyValuePair<string, string> keyValue = m_keyValues[i];
                // Only the first pair has no leading "&".
                if (i == 0)
                    content.AppendFormat("{0}={1}", UnityEngine.WWW.EscapeURL(keyValue.Key), UnityEngine.WWW.EscapeURL(keyValue.Value));
                else
                    content.AppendFormat("&{0}={1}", UnityEngine.WWW.EscapeURL(keyValue.Key), UnityEngine.WWW.EscapeURL(keyValue.Value));
            }
            return content.ToString();
        }
        return "";
    }
}
