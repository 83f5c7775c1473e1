// Stand-in for the AWS SDK for .NET's bundled LitJson (ThirdParty.Json.LitJson.JsonMapper): hands on to LitJson.
namespace ThirdParty.Json.LitJson
{
    public static class JsonMapper
    {
        public static string ToJson(object obj) => global::LitJson.JsonMapper.ToJson(obj);

        public static T ToObject<T>(string json) => global::LitJson.JsonMapper.ToObject<T>(json);
    }
}
