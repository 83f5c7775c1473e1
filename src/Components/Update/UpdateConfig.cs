/*
 * Fetches the update configuration for the running game and parses it into ConfigData. query
 * chooses the client version and update sign and builds the query parameters. GetUpdateConfigsUrl
 * then builds the platform's config URL. The request goes to UpdateServer, which keeps only the
 * path and query of that URL. Parse, HTTP or connection failures are reported through
 * GAImportUpdate.QueryUpdateConfigs and leave the data null. Whenever the request callback runs,
 * onFinish receives the result on the main thread.
 */
namespace Components.Update {
    using BestHTTP;
    using Common;
    using LitJson;
    using System;
    using UniRx;
    using Components.DataCenter;
    using Components.SystemWrapper;
    using UnityEngine;

    /// <summary>
    /// Field names must match the JSON keys for JsonMapper; the string fields default to "" so keys
    /// missing from the JSON do not leave them null.
    /// </summary>
    internal class ConfigData
    {
        public string[] notForcedUpdateVersions;
        public string supportHotUpdateVersion;
        public System.Collections.Generic.Dictionary<string, string[]> notSupportHotUpdateDevices;
        public string version = "";
        public string info = "";
        public string url = "";
        public string pkgChecksum = "";
        public string patches = "";
        public string patchesChecksum = "";
        public string useBrowserVersion = "";
    }

    internal class UpdateConfig
    {
        /// <summary>
        /// The update server asked instead of the configs' host (env UPDATE_SERVER, else this machine); the path is kept.
        /// </summary>
        public static string UpdateServer = Environment.GetEnvironmentVariable("UPDATE_SERVER") ?? "http://127.0.0.1";

        public static void query(Action<ConfigData> onFinish)
        {
            var encoder = new HttpUrlEncode();
            // Stays empty when the game sign has no config entry, which sends an empty
            // clientVersion and, on Android, leaves the file name unprefixed.
            var clientVersionUpdateSign = (string.Empty, string.Empty);
            var gameSign = FeatureConfig.ProjectGameSign;
            // This game sign reads its version and sign from the App section; every other sign is
            // looked up as its own config item.
            if (gameSign.Equals("3DHJD")) {
                clientVersionUpdateSign = (GameConfig.Instance().App.Version, GameConfig.Instance().App.UpdateSign);
            } else {
                GameConfig.ConfigItem configItem;
                if (GameConfig.Instance().TryGetConfig(gameSign, out configItem)) {
                    clientVersionUpdateSign = (configItem.Version, configItem.UpdateSign);
                }
            }
            encoder.addKeyValue("gameSign", gameSign);
            encoder.addKeyValue("clientVersion", clientVersionUpdateSign.Item1);
            encoder.addKeyValue("platform", SystemAPI.getDeviceInfos());
            encoder.addKeyValue("Version", "");
            // The tick count changes on every call, so no two queries use the same URL.
            encoder.addKeyValue("t", System.DateTime.Now.Ticks.ToString());
            new HTTPRequest(new Uri(UpdateServer + new Uri(GetUpdateConfigsUrl(clientVersionUpdateSign.Item2, encoder)).PathAndQuery), (req, resp) => {
                ConfigData configData = null;
                // States not listed here add no report and leave configData null.
                switch (req.State) {
                    case HTTPRequestStates.Finished:
                        if (resp.IsSuccess) {
                            try {
                                configData = JsonMapper.ToObject<ConfigData>(resp.DataAsText);
                            } catch (Exception e) {
                                GAImportUpdate.QueryUpdateConfigs("Parser Data error:" + e.Message + " Text:" + resp.DataAsText);
                            }
                        } else {
                            GAImportUpdate.QueryUpdateConfigs("WWW error" + resp.StatusCode);
                        }
                        break;

                    case HTTPRequestStates.Error:
                    case HTTPRequestStates.Aborted:
                    case HTTPRequestStates.ConnectionTimedOut:
                    case HTTPRequestStates.TimedOut:
                        GAImportUpdate.QueryUpdateConfigs("WWW error" + req.State);
                        break;
                }
                if (onFinish != null) {
                    // onFinish runs through MainThreadDispatcher, so callers get it on Unity's
                    // main thread even when the data is null.
                    MainThreadDispatcher.Post((o) => onFinish(configData), null);
                }
            }).Send();
        }

        private static string GetUpdateConfigsUrl(string updateSign, HttpUrlEncode urlParams) {
            // The platforms are checked in this order, and the first match chooses the file.
            if (FeatureConfig.IsWindows) {
                return urlParams.getEncodeUrl("https://updates.example/androidApk/pc_nornerioUpdateConfigs.txt");
            } else if (FeatureConfig.IsIOS) {
                return urlParams.getEncodeUrl("https://updates.example/androidApk/ios_nornerioUpdateConfigs.txt");
            } else if (FeatureConfig.IsMacOS) {
                return urlParams.getEncodeUrl("https://updates.example/androidApk/mac_nornerioUpdateConfigs.txt");
            } else if (FeatureConfig.IsAndroid) {
                // On Android the file name is prefixed with the update sign.
                const string baseAndroidUrl = "https://updates.example/androidApk/UpdateConfigs.txt";
                // For example, the last segment is "UpdateConfigs.txt", and with sign "abc" the
                // file becomes ".../androidApk/abcUpdateConfigs.txt"; an empty sign leaves the URL
                // unchanged.
                var urlParts = baseAndroidUrl.Split('/');
                var baseDownUrl = urlParts[urlParts.Length - 1];
                var optUpdateUrl = baseAndroidUrl.Replace(baseDownUrl, updateSign + baseDownUrl);
                return urlParams.getEncodeUrl(optUpdateUrl);
            }
            // Reached only when none of the four platforms matches.
            return null;
        }
    }
}
