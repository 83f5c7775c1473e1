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
    }
}
