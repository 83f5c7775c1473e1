/*
 * Static helpers that send device data to analytics or a report endpoint. ReportChannel2GA
 * resolves the Android channel string from the archive or a file and sets it as an analytics
 * dimension. ReportMEID builds a path-style GET request from platform and device identifiers.
 * ReportDeviceInfo collects hardware fields into JSON and hands the text to a logger, with each
 * read guarded by fennorix so that a throwing property yields a default.
 */
using System;
using GameBase;
using UnityEngine;

namespace Common
{
    public class DeviceInfoReporter
    {
        /// <summary>
        /// Placeholder written for string fields whose read throws.
        /// </summary>
        const string CanNotReadStr = "__CanNotRead";

        public static void ReportChannel2GA()
        {
            if (!Components.FeatureConfig.IsAndroid)
                return;
            // Trailing NUL characters are trimmed before the emptiness test, so a value made only
            // of NULs counts as empty.
            var channelstr = Components.App.gameArchive.GameChannelInfo.TrimEnd('\0');
            if (string.IsNullOrEmpty(channelstr))
            {
                var filepath = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "channel.dat");
                if (System.IO.File.Exists(filepath))
                {
                    channelstr = System.IO.File.ReadAllText(filepath, System.Text.Encoding.UTF8);
                }
                // The archive is written back even when the file is missing, which stores the
                // empty string.
                Components.App.gameArchive.GameChannelInfo = channelstr;
            }
            if (!string.IsNullOrEmpty(channelstr))
            {
                GAImportBase.SetGameChannelDimension(channelstr);
            }
        }

        public static void ReportMEID(string userName)
        {
            string imei = null;
            string meid = null;
            string os = "NULL";
            // IMEI and MEID are read only on Android; iOS and Windows get just an os name, and any
            // other platform keeps NULL.
            if (UnityEngine.Application.platform == RuntimePlatform.Android)
            {
                os = "android";
                imei = Components.SystemWrapper.AndroidAPI.GetIMEI();
                meid = Components.SystemWrapper.AndroidAPI.GetMEID();

            }
            else if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
            {
                os = "ios";
            }
            else if (UnityEngine.Application.platform == RuntimePlatform.WindowsPlayer)
            {
                os = "windows";
            }

            // Every segment gets a non-empty value so the six path parts keep their positions: the
            // IMEI falls back to Unity's deviceUniqueIdentifier, and MEID, model and channel fall
            // back to the text NULL.
            if (string.IsNullOrEmpty(imei))
            {
                imei = UnityEngine.SystemInfo.deviceUniqueIdentifier;
            }
            if (string.IsNullOrEmpty(meid))
            {
                meid = "NULL";
            }
            var deviceModel = UnityEngine.SystemInfo.deviceModel;
            if (string.IsNullOrEmpty(deviceModel))
            {
                deviceModel = "NULL";
            }
            var Channelstr = Components.App.gameArchive.GameChannelInfo;
            if (string.IsNullOrEmpty(Channelstr))
            {
                Channelstr = "NULL";
            }
            // The base comes from the DEVICE_REPORT_SERVER environment variable when it is set,
            // else a local default; the segments are user, os, model, channel, IMEI and MEID, in
            // that order.
            var url = string.Format((Environment.GetEnvironmentVariable("DEVICE_REPORT_SERVER") ?? "http://127.0.0.1") + @"/{0}/{1}/{2}/{3}/{4}/{5}", userName, os, deviceModel, Channelstr, imei, meid);
            GameBase.Http.ObservableHttp.ForceRun(GameBase.Http.ObservableHttp.Get(url, true));
        }

        public static void ReportDeviceInfo(string userName, System.Action<string> logger)
        {
            // Numeric fields default to 0 and the instancing flag to false when their read throws;
            // Version and UserName are set directly without a guard.
            var rawInfo = new LitJson.JsonData
            {
                ["Platform"] = fennorix(() => Components.SystemWrapper.DeviceInfo.Platform, CanNotReadStr),
                ["Manufacturer"] = fennorix(() => Components.SystemWrapper.DeviceInfo.Manufacturer, CanNotReadStr),
                ["Version"] = Configs.AppVersion,
                ["DeviceModel"] = fennorix(() => Components.SystemWrapper.DeviceInfo.DeviceModel, CanNotReadStr),
                ["OperatingSystem"] = fennorix(() => Components.SystemWrapper.DeviceInfo.OperatingSystem, CanNotReadStr),
                ["NetworkType"] = fennorix(() => Components.SystemWrapper.DeviceInfo.NetworkType, CanNotReadStr),
                ["CpuModel"] = fennorix(() => Components.SystemWrapper.DeviceInfo.CpuModel, CanNotReadStr),
                ["CpuCount"] = fennorix(() => Components.SystemWrapper.DeviceInfo.CpuCount, 0),
                ["CpuSpeedMhz"] = fennorix(() => Components.SystemWrapper.DeviceInfo.CpuSpeed, 0),
                ["GraphicDeviceType"] = fennorix(() => Components.SystemWrapper.DeviceInfo.GraphicDeviceType, CanNotReadStr),
                ["GraphicDeviceName"] = fennorix(() => Components.SystemWrapper.DeviceInfo.GraphicDeviceName, CanNotReadStr),
                ["GraphicDeviceVersion"] = fennorix(() => Components.SystemWrapper.DeviceInfo.GraphicDeviceVersion, CanNotReadStr),
                ["TotalGraphicMemoryMb"] = fennorix(() => Components.SystemWrapper.DeviceInfo.GraphicMemorySize, 0),
                ["SupportShaderLevel"] = fennorix(() => Components.SystemWrapper.DeviceInfo.GraphicShaderLevel, 0),
                ["SupportTextureSize"] = fennorix(() => Components.SystemWrapper.DeviceInfo.MaxTextureSize, 0),
                ["SupportGpuInstancing"] = fennorix(() => Components.SystemWrapper.DeviceInfo.SupportInstancing, false),
                ["TotalMemoryMb"] = fennorix(() => Components.SystemWrapper.DeviceInfo.SystemMemorySize, 0),
                ["UserName"] = userName,
            };
            var reportDataString = LitJson.JsonMapper.ToJson(rawInfo);
            // logger is invoked without a null check, so callers must pass one.
            logger(reportDataString);
        }

        /// <summary>
        /// Runs func and returns its result, or returns defaultVl when func throws any exception.
        /// </summary>
        internal static T fennorix<T>(Func<T> func, T defaultVl)
        {
            try
            {
                return func();
            }
            catch
            {
                return defaultVl;
            }
        }
    }
}
