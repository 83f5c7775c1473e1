/*
 * Stores the current user's guide progress, a version and a page, as JSON under one archive key
 * per user name.
 */
using Common;
using LitJson;

namespace Components.UserGuide
{
    public struct GuideRecord
    {
        private const string key = "GuideRecord";
        public string version;
        public int page;

        private static string username
        {
            get
            {
                var info = AppController.Instance.getUserLoginInfo();
                return info.userName;
            }
        }

        /// <summary>
        /// A missing value or JSON that fails to parse yields a default record, with page 0 and a
        /// null version.
        /// </summary>
        public static GuideRecord Load()
        {
            var json = PlayerArchiveHelper.instance().GetGlobalValue(username, key, string.Empty);
            if (string.IsNullOrEmpty(json))
                return new GuideRecord();
            try
            {
                return JsonMapper.ToObject<GuideRecord>(json);
            }
            catch
            {
                return new GuideRecord();
            }
        }

        /// <summary>
        /// Overwrites whatever record is stored for the user logged in at the time of the call.
        /// </summary>
        public void Save()
        {
            var json = JsonMapper.ToJson(this);
            PlayerArchiveHelper.instance().SetGlobalValue(username, key, json);
        }
    }
}
