/*
 * Turns a pulled config and the running version into the decisions for one update. These are
 * whether an update is possible and whether it is forced, the package and patch URLs with their
 * checksums, whether the browser must be used, and whether hot update is allowed. All values are
 * computed once in the constructor and then read by UpdateController.
 */
using UnityEngine;
using System;
using System.Linq;
using Nornerio.Bamboo;
using Nornerio.Bamboo.Utils;
using Nornerio.Bamboo.Extensions.LitJsonExtension;
using LitJson;
using GameBase;

namespace Components.Update
{
    class UpdateJob
    {
        public string newVersion { get; private set; }
        public string curVersion { get; private set; }

        public string versionInfo { get; private set; }

        public bool canUpdate { get; private set; }
        public bool isForced { get; private set; }
        public string patchUrl { get; private set; }
        public string fullPkgUrl { get; private set; }
        public bool useBrowser { get; private set; }
        public string patchChecksum { get; private set; }
        public string fullPkgChecksum { get; private set; }
        public bool isHotUpdateEnable { get; private set; }

        /// <summary>
        /// Returns early, leaving canUpdate false and every other value at its default, when the
        /// config has no version or has the same version ignoring case.
        /// </summary>
        public UpdateJob(string curVersion, ConfigData data)
        {
            this.curVersion = curVersion;
            newVersion = data.version;

            versionInfo = data.info;
            if (string.IsNullOrEmpty(newVersion) || SysImport.strIsEqualIgnoreCase(newVersion, curVersion))
            {
                return;
            }
            canUpdate = (CompareVersion(newVersion, curVersion) > 0);
            isForced = false;
            if (canUpdate)
            {
                // A present list makes the update forced, except for current versions listed in
                // it. With no list the update is not forced.
                var versions = data.notForcedUpdateVersions;
                if (versions != null)
                { 
                    isForced = true;
                    versions.ForEach(v =>
                        {
                            if (CompareVersion(v, curVersion) == 0)
                            {
                                isForced = false;
                            }
                        });
                }
            }
            
            fullPkgUrl = data.url;
            fullPkgChecksum = data.pkgChecksum;

            // patches is a JSON object keyed by current version. Its string value is a file name
            // placed next to the package: a package URL ending in dir/full.apk with value p.pat
            // gives a patch URL ending in dir/p.pat. Without a '/', the URL is just the file name.
            var patches = data.patches;
            if (!string.IsNullOrEmpty(patches))
            {
                JsonData json = JsonMapper.ToObject(patches);
                JsonData value;
                if (json.TryGetValue(curVersion, out value))
                {
                    if (value.IsString)
                    {
                        var lPos = fullPkgUrl.LastIndexOf('/');
                        patchUrl = fullPkgUrl.Substring(0, lPos + 1) + (string)value;
                    }
                }
            }

            var patchesChecksum = data.patchesChecksum;
            if (string.IsNullOrEmpty(patchesChecksum) == false)
            {
                JsonData json = JsonMapper.ToObject(patchesChecksum);
                JsonData value;
                if (json.TryGetValue(curVersion, out value))
                {
                    if (value.IsString)
                    {
                        patchChecksum = (string) value;
                    }
                }
            }

            // The field lists versions between '|' marks, such as |1.2.0|1.3.0|, and the current
            // version must match a whole entry. iOS and macOS always use the browser.
            var useBrowserVersion = data.useBrowserVersion;
            if (!string.IsNullOrEmpty(useBrowserVersion) && useBrowserVersion.Length > 2)
            {
                var name = string.Format("|{0}|", curVersion);
                if (useBrowserVersion.IndexOf(name, StringComparison.Ordinal) >= 0)
                {
                    useBrowser = true;
                }
            }
            if (FeatureConfig.IsIOS)
            {
                useBrowser = true;
            }
            if (FeatureConfig.IsMacOS)
            {
                useBrowser = true;
            }
            // Hot update is off for versions below supportHotUpdateVersion. Otherwise it is off
            // when an entry's key appears in the OS description and its model list is either
            // empty, meaning every model, or contains this device model.
            isHotUpdateEnable = true;
            if (!string.IsNullOrWhiteSpace(data.supportHotUpdateVersion) && CompareVersion(curVersion, data.supportHotUpdateVersion) < 0)
            {
                isHotUpdateEnable = false;
            }
            else
            {
                var systemVersion = SystemInfo.operatingSystem;
                var deviceModel = SystemInfo.deviceModel;
                var map = data.notSupportHotUpdateDevices;
                isHotUpdateEnable = map == null ||
                    !map.Any(v => systemVersion.Contains(v.Key)
                    && (ArrayExtension.IsNullOrEmpty(v.Value) || v.Value.Contains(deviceModel)));
            }
        }

        private int CompareVersion(string newVerStr, string curVerStr)
        {
            Version newVer = new Version(newVerStr);
            Version curVer = new Version(curVerStr);
            var newVerSec = new Version(newVer.Major, newVer.Minor, newVer.Build < 0 ? 0 : newVer.Build);
            var curVerSec = new Version(curVer.Major, curVer.Minor, curVer.Build < 0 ? 0 : curVer.Build);
            return newVerSec.CompareTo(curVerSec);
        }
    }
}
