/*
 * Process-wide settings for the online game session, created lazily by instance() through a
 * private constructor, so all callers share one object.
 */
using System;

namespace GameBase
{
    public class TOnlineGameInfos
    {
        public string gameSign;                     //主程序运行标识
        public int msActivityConnectionTime;        //毫秒
        public int minPlayerCount;                  //最小玩家个数
        public int msTimeBankSpan;                  //倒计时一圈的毫秒数	
        public String AppID;

        private static TOnlineGameInfos m_Infos;
        private TOnlineGameInfos()
        {
            reset();
        }
        /// <summary>
        /// Private and called only from the constructor, so values set later are never reverted;
        /// msTimeBankSpan starts at 10000 ms.
        /// </summary>
        private void reset()
        {
            gameSign = "";
            msActivityConnectionTime = 0;
            msTimeBankSpan = 10000;
            minPlayerCount = 0;
            AppID = "";
        }


        public static TOnlineGameInfos instance()
        {
            if (m_Infos == null)
            {
                m_Infos = new TOnlineGameInfos();
            }
            return m_Infos;
        }
    }
}
