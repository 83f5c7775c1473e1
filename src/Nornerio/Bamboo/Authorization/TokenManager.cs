using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using LitJson;
using Nornerio.Bamboo.EDN;
using Nornerio.Bamboo.Network;

namespace Nornerio.Bamboo.Authorization
{
    /// <summary>
    /// Asks the sign-in server for a user token, with a user name and password MD5 or with a
    /// messaging-platform account. Requests go through HttpProxy as form POSTs; a 200 reply carries
    /// the token as {"access_token": ...}, any other reply {"error": "invalid-credential"} or
    /// another reason (see ErrorReason), which is thrown as AuthFailedException.
    /// </summary>
    public class TokenManager
    {
        /// <summary>
        /// The sign-in server every request goes to. The address given to Create only names the
        /// path; scheme, host and port come from here: 127.0.0.1 unless the environment variable
        /// BAMBOO_AUTH_SERVER names another (a test or run may also set it).
        /// </summary>
        public static string ServerAddress { get; set; } =
            Environment.GetEnvironmentVariable("BAMBOO_AUTH_SERVER") ?? "http://127.0.0.1";

        public HttpTimeoutOption TimeoutOption { get; set; } = new HttpTimeoutOption(5000, 10000);

        private readonly string _tokenPath;

        private TokenManager(string url)
        {
            _tokenPath = new Uri(url).PathAndQuery;
        }

        public static TokenManager Create(string url)
        {
            return new TokenManager(url);
        }

        public Task<string> Require(string userName, string passwordMD5)
        {
            return RequestToken(new[]
            {
                new KeyValuePair<string, string>("grant_type", "password"),
                new KeyValuePair<string, string>("username", userName ?? string.Empty),
                new KeyValuePair<string, string>("password", passwordMD5 ?? string.Empty),
            });
        }

        public Task<string> RequireWithWechat(string openId, string unionId, string accessToken)
        {
            return RequestToken(new[]
            {
                new KeyValuePair<string, string>("grant_type", "wechat"),
                new KeyValuePair<string, string>("open_id", openId ?? string.Empty),
                new KeyValuePair<string, string>("union_id", unionId ?? string.Empty),
                new KeyValuePair<string, string>("access_token", accessToken ?? string.Empty),
            });
        }

        private async Task<string> RequestToken(KeyValuePair<string, string>[] form)
        {
            var body = string.Join("&", form.Select(kv => kv.Key + "=" + Uri.EscapeDataString(kv.Value)));
            var headers = new[]
            {
                new KeyValuePair<string, string>("Content-Type", "application/x-www-form-urlencoded"),
                new KeyValuePair<string, string>("Accept", "application/json"),
            };
            IHttpResponse response;
            try
            {
                response = await HttpProxy.Create(new Uri(new Uri(ServerAddress), _tokenPath).ToString(),
                    HttpMethod.Post, Encoding.UTF8.GetBytes(body), headers, null, TimeoutOption);
            }
            catch (TimeoutException e)
            {
                throw new NetworkException(NetworkError.Timeout, e.Message);
            }

            var code = response.GetStatusCode();
            var content = response.GetContent();
            var reply = ReadReply(content == null ? string.Empty : Encoding.UTF8.GetString(content));
            if (code == 200)
            {
                var token = ReadString(reply, "access_token");
                // A 200 without a token is still a refusal: the caller gets no token to use.
                if (string.IsNullOrEmpty(token))
                {
                    throw new AuthFailedException(ErrorReason.Unknown, code);
                }

                return token;
            }

            throw new AuthFailedException(ParseReason(ReadString(reply, "error")), code,
                ReadString(reply, "error_description"));
        }

        private static JsonData ReadReply(string text)
        {
            try
            {
                return string.IsNullOrEmpty(text) ? null : JsonMapper.ToObject(text);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static string ReadString(JsonData reply, string key)
        {
            if (reply == null || !reply.IsObject || !reply.ContainsKey(key) || reply[key] == null)
            {
                return null;
            }

            return reply[key].IsString ? (string) reply[key] : reply[key].ToJson();
        }

        /// <summary>
        /// The reason is the EDN spelling of the enum name ("locked-user"); anything else is
        /// Unknown.
        /// </summary>
        private static ErrorReason ParseReason(string reason)
        {
            foreach (ErrorReason r in Enum.GetValues(typeof(ErrorReason)))
            {
                if (r.ToString().ToEdnStyleString() == reason)
                {
                    return r;
                }
            }

            return ErrorReason.Unknown;
        }
    }
}
