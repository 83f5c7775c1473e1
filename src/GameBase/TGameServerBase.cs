/*
 * Describes one game server entry: address, name, table level, capacity and entry requirement. It
 * is filled either from a header-tagged string list through Parse or from a comm data object
 * through Convert, and copied with assign and deepCopy. reset defines the empty state both
 * builders start from, so any field a builder leaves out keeps its default.
 */
using System;
using System.Collections.Generic;


namespace GameBase
{
    [CommHeader("<sh_SI>")]
    public class TGameServerBase : IResponse
    {
        public string m_HostName;    //主机名或IP
        public string m_ServerName;  //游戏服务器名
        public int m_Port;           //端口号
        public int m_Tax;            //税收
        public ulong m_Multiple;     //倍数/地区ID
        public long m_LeastMoney;    //最低入场费
        public int m_LeastLevel;     //最低等级要求
        public TMoneyType m_MoneyType;//交易的币种类型
        public string m_ServerId;   //自动登录时需要某些ServerId的映射.过时的字段,但是需要后台配.
        /// <summary>
        /// Starts at 1, and reset restores it to 1 rather than 0.
        /// </summary>
        public int m_MaxPerson = 1;
        public int m_CurPerson;   //cur player count.

        public Nornerio.Bamboo.Prop.Data.GameServerCommData rawData;

        public virtual void assign(TGameServerBase src)
        {
            // Returns early on self-assignment, because reset would otherwise wipe the source
            // before copying.
            if (src ==this)
                return;
            // Reset comes first, so a null source leaves the empty state.
            reset();

            if (src != null)
            {
                m_HostName  = src.m_HostName;
                m_ServerName = src.m_ServerName;
                m_Port = src.m_Port;
                m_Multiple = src.m_Multiple;
                m_LeastMoney = src.m_LeastMoney;
                m_LeastLevel = src.m_LeastLevel;
                m_Tax = src.m_Tax;
                m_MoneyType = src.m_MoneyType;
                m_ServerId  = src.m_ServerId;
                m_MaxPerson = src.m_MaxPerson;
                m_CurPerson = src.m_CurPerson;
                rawData = src.rawData;
            }
        }

        /// <summary>
        /// A subclass that does not override this gets a plain TGameServerBase back.
        /// </summary>
        public virtual TGameServerBase deepCopy()
        {
            TGameServerBase gameServer = new TGameServerBase();
            gameServer.assign(this);
            return gameServer;
        }

        public virtual void reset()
        {
            m_HostName = "";
            m_ServerName = "";
            m_Port = 0;
            m_Tax = 0;
            m_Multiple = 0;
            m_LeastMoney = 0;
            m_LeastLevel = 0;
            m_MoneyType = TMoneyType.mtNone;
            m_ServerId = "";
            m_MaxPerson = 1;
            m_CurPerson = 0;
            rawData = null;
        }

        public override string ToString()
        {
            return string.Format("[Server] {0} (money: {1}, level: {2})",
                m_ServerName, m_LeastMoney, m_LeastLevel);
        }

        /// <summary>
        /// Key built from m_Multiple, for example "BCSvr3" for 3; servers with the same multiple
        /// share the key.
        /// </summary>
        public string safeId
        {
            get
            {
                return "BCSvr" + m_Multiple;
            }
        }

        public void Parse(List<string> strList, long ticks)
        {
            //strList[1]={$1}=>服务器名称, 
            reset();
            // Element 7 is not read, and m_Tax and m_LeastLevel are not in this layout, so they
            // stay 0 from reset; a non-numeric value in any parsed number field throws.
            m_ServerName = strList[1];
            //strList[2]={$2}=>主机名，IP.
            m_HostName = strList[2];
            //strList[3]={$3}=>端口.
            m_Port = Int32.Parse(strList[3]);
            //strList[4]={$4}=>级别：新手桌|精英桌|大师桌|至尊桌.
            m_Multiple = UInt64.Parse(strList[4]);
            //strList[5]={$5}=>最大在线人数.
            m_MaxPerson = Int32.Parse(strList[5]);
            //strList[6]={$6}=>当前人数.
            m_CurPerson = Int32.Parse(strList[6]);
            //strList[8]={$8}=>准入.
            m_LeastMoney = Int64.Parse(strList[8]);

            //本地配置添加的字段. 
            m_ServerId = m_ServerName;
            m_MoneyType = TMoneyType.mtChip;
        }

        /// <summary>
        /// Unlike Parse, this leaves m_LeastMoney at 0 and m_ServerId empty, and it keeps the
        /// source object in rawData.
        /// </summary>
        public static TGameServerBase Convert(Nornerio.Bamboo.Prop.Data.GameServerCommData d)
        {
            TGameServerBase r = new TGameServerBase();
            r.reset();
            //strList[1]={$1}=>服务器名称, 
            r.m_ServerName = d.name;
            //strList[2]={$2}=>主机名，IP.
            r.m_HostName = d.host;
            //strList[3]={$3}=>端口.
            r.m_Port = d.port;
            //strList[4]={$4}=>级别：新手桌|精英桌|大师桌|至尊桌.
            r.m_Multiple = (ulong)d.betCount;
            //strList[5]={$5}=>最大在线人数.
            r.m_MaxPerson = (int)d.playerMax;
            //strList[6]={$6}=>当前人数.
            r.m_CurPerson = (int)d.playerCount;

            //本地配置添加的字段. 
            r.m_MoneyType = TMoneyType.mtChip;

            r.rawData = d;
            return r;
        }
    }
}
