using LitJson;

namespace Nornerio.Bamboo.Extensions.LitJsonExtension
{
    public static class JsonDataExtension
    {
        /// <summary>
        /// Looks up a key of a JSON object; false for a missing key or when the data is not an
        /// object.
        /// </summary>
        public static bool TryGetValue(this JsonData jsonData, string key, out JsonData value)
        {
            if (jsonData != null && jsonData.IsObject && jsonData.ContainsKey(key))
            {
                value = jsonData[key];
                return true;
            }

            value = null;
            return false;
        }

        /// <summary>
        /// The value the data holds, boxed as its own type (an int stays int, a long stays long).
        /// An array or object is returned as the JsonData itself, and empty data as null.
        /// </summary>
        public static object GetRawData(this JsonData jsonData)
        {
            switch (jsonData.GetJsonType())
            {
                case JsonType.Int: return (int)jsonData;
                case JsonType.Long: return (long)jsonData;
                case JsonType.Double: return (double)jsonData;
                case JsonType.Boolean: return (bool)jsonData;
                case JsonType.String: return (string)jsonData;
                case JsonType.None: return null;
                default: return jsonData;
            }
        }
    }
}
