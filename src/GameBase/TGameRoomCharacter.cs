/*
 * Adds per-room player state to the base character: ready flag, user state, chips won this round,
 * remaining operation time, a pending grade upgrade and the server-delegate flag. assign copies
 * the base data and then these fields. reset and correctInfo return them to defaults and refill
 * the operation time from the global time-bank span; correctInfo first commits a pending grade.
 * The grade properties and the two Make methods read the stored and pending grades and money to
 * build display models.
 */
using Common;
using Components.PlayerInfo;
using DG.Tweening;
using ExtSystem;
using GameBase;
using ICSharpCode.SharpZipLib.Zip;

namespace GameBase
{
    /// <summary>
    /// "游戏房间布局"角色信息扩展
    /// </summary>
    public class TGameRoomCharacter : TCharacterBase
    {
        public bool m_Ready = false;
        public TUserState m_State = TUserState.dtNormal;
        /// <summary>
        /// 存储当前赢钱
        /// </summary>
        public long m_WonChip = 0;
        /// <summary>
        /// 剩余的操作时间
        /// </summary>
        public int m_RemainOperationTime;

        /// <summary>
        /// 等级升级信息
        /// </summary>
        public TGrade m_UpgradeInfo;
        /// <summary>
        /// 在服务器指定托管中
        /// </summary>
        public bool m_IsInSvrDelegate = false;

        /// <summary>
        /// 覆盖赋值，慎用
        /// </summary>
        /// <param name="src"></param>
        public override void assign(TCharacterBase src)
        {
            // Null and self-assignment are ignored. When src is only a base character, a deep copy
            // of this object is taken before base.assign, so the room fields keep their current
            // values afterwards.
            if(src != null && src != this)
            {
                TGameRoomCharacter srcGc = null;
                if(src is TGameRoomCharacter)
                    srcGc = (TGameRoomCharacter)src;
                else
                    srcGc = (TGameRoomCharacter)deepCopy();

                base.assign(src); // 基类赋值

                restoreInfo(srcGc);
            }
        }
        /// <summary>
        /// 准备--以方便重复利用，
        /// </summary>
        public override void reset()
        {
            // Base fields are reset first, and the operation time is refilled from the shared
            // time-bank span rather than set to zero.
            base.reset();
            m_UpgradeInfo.reset();
            m_RemainOperationTime = TOnlineGameInfos.instance().msTimeBankSpan;
            m_IsInSvrDelegate = false;
            m_WonChip = 0;
            m_State = TUserState.dtNormal;
            m_Ready = false;
        }

        /// <summary>
        /// 深拷贝该对象
        /// </summary>
        /// <returns></returns>
        public override TCharacterBase deepCopy()
        {
            TGameRoomCharacter res = new TGameRoomCharacter();
            // this is a TGameRoomCharacter, so assign takes the direct-cast branch and does not
            // call deepCopy again.
            res.assign(this);
            return res;
        }
        /// <summary>
        /// 修正数据
        /// </summary>
        public virtual void correctInfo()
        {
            m_WonChip = 0;
            // A pending upgrade is committed when it has a higher grade, or the same grade with
            // more experience. For example, stored grade 5 with 120 exp and pending grade 5 with
            // 150 exp is applied.
            if(upgrade || (m_UpgradeInfo.grade == m_Grade.grade && m_UpgradeInfo.curExp > m_Grade.curExp))
            {
                SetGradeInGame(m_UpgradeInfo);
            }
            // Clearing the pending info after committing it stops grade and upgrade from reporting
            // it again.
            m_RemainOperationTime = TOnlineGameInfos.instance().msTimeBankSpan;
            m_UpgradeInfo.reset();
            m_Ready = false;
            m_IsInSvrDelegate = false;
            m_State = TUserState.dtNormal;
        }
        #region 工具方法

        /// <summary>
        /// 恢复玩家信息
        /// </summary>
        private void restoreInfo(TGameRoomCharacter newData)
        {
            // Copies only the room-specific fields; base data is handled by base.assign.
            m_UpgradeInfo = newData.m_UpgradeInfo;
            m_RemainOperationTime = newData.m_RemainOperationTime;
            m_IsInSvrDelegate = newData.m_IsInSvrDelegate;
            m_WonChip = newData.m_WonChip;
            m_State = newData.m_State;
            m_Ready = newData.m_Ready;
        }
        #endregion
        #region 属性
        /// <summary>
        /// 等级,注意：请使用此属性
        /// </summary>
        public int grade 
        {
            // Returns the higher of the stored and pending grades, so stored 5 and pending 6 gives
            // 6 while upgrade is true.
            get { return m_UpgradeInfo.grade > m_Grade.grade ? m_UpgradeInfo.grade : m_Grade.grade; }
        }
        /// <summary>
        /// 是否升级
        /// </summary>
        public bool upgrade
        {
            get { return m_UpgradeInfo.grade > m_Grade.grade ? true : false; }
        }

        public PlayerVoiceInfo VoiceInfo
        {
            get
            {
                return new PlayerVoiceInfo()
                {
                    sex = AvatarSex,
                    region = m_Region
                };
            }
        }
        #endregion
        /// <summary>
        /// Shows the stored grade only, so a pending upgrade from this round is not included.
        /// </summary>
        public virtual Components.PlayerInfo.PlayerInfoViewModel MakeInfoViewModel()
        {
            return new Components.PlayerInfo.PlayerInfoViewModel()
            {
                Name = m_Name,
                WeiXinName = m_Nickname,
                Money = m_Chip,
                Gem = m_Gem,
                grade = m_Grade.grade,
                Region = m_Region.regionName,
                ConsortiaLevel = m_Consortia.Level,
                ConsortiaName = m_Consortia.Name,
                State = m_State,
                Avatar = m_Avatar,
                Sex = AvatarSex
            };
        }
        public Components.PlayerInfo.PlayerInfoChangesModel MakeInfoChangesModel()
        {
            long oldMoney;
            // For one game sign the current chips are reported as the old amount. Otherwise this
            // round's winnings are subtracted, so 1500 chips with 300 won gives 1200 old and 300
            // change.
            if (AppController.GameSign == "3DHGW")
            {
                oldMoney = m_Chip;
            }
            else
            {
                oldMoney = m_Chip - m_WonChip;
            }

            return new Components.PlayerInfo.PlayerInfoChangesModel()
            {
                oldMoney = oldMoney,
                moneyChange = m_WonChip,
                oldGrade = m_Grade,
                newGrade = m_UpgradeInfo,
            };
        }
    }
}
