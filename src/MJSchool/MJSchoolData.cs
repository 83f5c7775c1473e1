/*
 * Stores the school-mode best result per mode in the player archive for the logged-in user, as
 * JSON under the MJSCHOOL game key, and keeps the current game type, mode and latest score in
 * static fields.
 */
using Common;
using Common.Tools;
using LitJson;
using System;

namespace MJSchool
{
    public class MJSchoolData
    {
        public const string BestResult = "BestResult";
        public const string IsOpenedDevil = "IsOpenedDevil";
        public const string LastUpdatePlayCountTime = "LastUpdatePlayCountTime";

        public static GameType GameType;
        public static Mode GameMode;
        public static BestResult LatestScore { get; set; }

        public static BestResult GetBestResult(Mode mode)
        {
            try
            {
                // No user name means no stored result; any failure, such as malformed JSON, is
                // logged and also returns null.
                var info = AppController.Instance.getUserLoginInfo();
                if (string.IsNullOrEmpty(info.userName))
                {
                    return null;
                }

                // The key is BestResult followed by the mode name, one record per mode.
                string key = BestResult + mode.ToString();
                var value = PlayerArchiveHelper.instance().GetGameValue(info.userName, "MJSCHOOL", key, string.Empty);
                if (string.IsNullOrEmpty(value)) return null;
                return JsonMapper.ToObject<BestResult>(value);
            }
            catch (Exception e)
            {
                PrettyLog.Error(e.ToString());
                return null;
            }
        }

        public static void SetBestResult(Mode mode, BestResult result)
        {
            var info = AppController.Instance.getUserLoginInfo();
            if (string.IsNullOrEmpty(info.userName))
            {
                return;
            }

            string value = JsonMapper.ToJson(result);
            string key = BestResult + mode.ToString();
            // Overwrites whatever was stored; no comparison with the previous best is made here.
            PlayerArchiveHelper.instance().SetGameValue(info.userName, "MJSCHOOL", key, value, false);
        }

        public static GameType GetGameType(string gameSign)
        {
            // Only 3DCSMJ is recognised, the reverse of MJSchoolConfig.GetGameSign; every other
            // sign gives Unknown.
            if (gameSign == "3DCSMJ")
            {
                return GameType.CSMJ;
            }

            return GameType.Unknown;
        }
    }

    public class BestResult
    {
        public int Score;
        public string HonorName;
        public int RightQuestionCount;
        public int TotalQuestionCount;
        public string CostTime;
    }
}
