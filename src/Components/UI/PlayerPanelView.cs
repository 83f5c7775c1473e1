/*
 * Fills a player panel from a PlayerModel. Show sets the panel's active state from the player's
 * status, then pushes name, alias, wuxing, gem, coin, region, level, consortia, honors and the
 * seat avatar into whichever view references are assigned. The Show and Hide helpers null-check
 * their view references, so a prefab can leave any of these parts out. ShowWinOrLose reuses the
 * seat index that ShowAvatar stores. ShowUpgrade compares against the experience that ShowLevel
 * stores, so each expects its partner to have run first.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Nornerio.Bamboo.Prop.Data;
using Components.UI.PlayerInfo;
using Common;
using Common.GameModel;
using Components.Attributes;
using Components.Avatar;
using Cheers;
using Components.UI.VersusScreen;
using Components.User;
using Components.UserStoreInfo;
using GameBase;

namespace Components.UI
{
    [AllowNone]
    public class PlayerPanelView : MonoBehaviour
    {
        //------------------ FIELDS ------------------
        #region FIELDS

        #region VIEW_AFFECT
        [SerializeField] private GameObject goActive;               //隐藏界面，显示失焦界面
        [ArrayLabel(typeof(PlayerModel.Status))]                //根据角色状态控制激活状态
        [SerializeField] private bool[] needActive;                 //INDEX 0:未加入、1:已加入、2已退场
        public PlayerPanelReceiveEffect receiveEffect;  //角色效果,可用于显示加购物券
        #endregion

        #region 角色个人信息
        [Header("用户名&别名")]
        [SerializeField] private Text txtUsername;
        [SerializeField] private UserAndAliasNameView vAliasName;
        [SerializeField] private GameObject goAlias;
        [SerializeField] private UserAndAliasNameView vUserAndAliasName;
        [SerializeField] private Image imgNameBackground;
        [Header("用户名")]
        [SerializeField] private Text txtName;
        [Header("昵称")]
        [SerializeField] private Text txtNickname;
        [SerializeField] private GameObject goHideIsNoNickname;
        [Header("悟性")]
        [SerializeField] private GameObject goWuXing;
        [SerializeField] private NumberView nvWuXing;
        [SerializeField] private Button btnPropStore;           //打开道具界面
        public Text txtWuXing;
        [Header("宝石")]
        [SerializeField] private NumberView nvGem;
        [SerializeField] private Text txGem;
        [SerializeField] private GameObject GOGem;
        [Header("金币")]
        [SerializeField] private Text txtCoin;
        [SerializeField] private GameObject goHideIfNoCoin;
        [Header("地区")]
        [SerializeField] private Text txtRegion;
        [Header("等级")]
        [SerializeField] private FlagView vLevel;
        [SerializeField] private GameObject goLevel;
        [SerializeField] private Text txtLevel;
        [SerializeField] private Image imgProgress;     //当前经验值
        [SerializeField] private Text txtProgress;      //当前经验2,90/100
        [SerializeField] private Text txtExpDelta;      //经验值增长情况
        /// <summary>
        /// Set by ShowLevel only when txtExpDelta is assigned; ShowUpgrade subtracts it from the
        /// new experience.
        /// </summary>
        private ulong curExp;                           //当前经验值
        [Header("工会")]
        [SerializeField] private GameObject goConsortia;
        [SerializeField] private Text txtConsortia;
        [SerializeField] private Text txtConsortiaLevel;
        [Header("荣誉称号")]
        [SerializeField] Honor.HonorEntryView honorEntryView;
        #endregion

        #region 角色形象相关
        [Header("形象")]
        public RoomPlayerAvatar avatarMgr;
        [SerializeField] private VersusPiece avatarImg;
        /// <summary>
        /// Stored by ShowAvatar when avatarMgr is set and reused by ShowWinOrLose; it stays 0 until
        /// then.
        /// </summary>
        private int indexForAvatar;                     //当前所点击的IDX
        private Coroutine cAvatar = null;               //联赛的UI特殊化

        #endregion
        #endregion

        #region SHOW_USER_INFO
        public void Show(PlayerModel player)
        {
            PlayerModel.Status status = player.status;
            // The status is cast to an index into needActive; a status past the array's end leaves
            // goActive as it was.
            if (goActive != null && (int)status < needActive.Length)
            {
                goActive.SetActive(needActive[(int)status]);
            }

            UserData data = player.info;
            UserPropInfo info = data.UserInfo;

            // --- Show user information --- 			
            ShowUserAndAliasName(info.userName, info.nickName, player.nameMode);
            ShowName(info.userName);
            ShowNickname(info.nickName);
            // Forced values on the model take precedence over the stored user values; ShowGem
            // hides the gem group if the chosen value is null.
            ShowMoney(player.forceWuxing == null ? info.wuxing : player.forceWuxing.Value);
            ShowGem(player.forceGem == null ? info.userGem : player.forceGem.Value);     //如果有强制宝石，则显示强制宝石
            ShowCoin(info.coin);
            ShowRegion(info.region);
            // The grade comes from info.levels for this player's gameType.
            ShowLevel(ExtUserData.GetGrade(info.levels, player.gameType));
            ShowConsortia(data.ConsortiaInfo);
            ShowHonor(info);

            // --- Show user avatar ---
            ShowAvatar(player.index, info, player.status);
        }
        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Returns the assigned background image, otherwise looks up an Image on the parent of
        /// txtName.
        /// </summary>
        public Image ImgNameBackground
        {
            get
            {
                if (imgNameBackground != null) return imgNameBackground;
                return txtName.transform.parent.GetComponent<Image>();
            }
        }

        private void ShowUserAndAliasName(string username, string aliasName, UserAndAliasNameView.Mode mode)
        {
            if (txtUsername != null) txtUsername.text = username;
            // The alias-only view gets no user name and always the default mode, while
            // vUserAndAliasName gets both names and the player's mode.
            if (vAliasName != null) vAliasName.Show(null, aliasName, UserAndAliasNameView.Mode.Default);
            if (goAlias != null) goAlias.SetActive(!string.IsNullOrEmpty(aliasName));
            if (vUserAndAliasName != null) vUserAndAliasName.Show(username, aliasName, mode);
        }

        private void ShowName(string name)
        {
            if (txtName != null) txtName.text = name;
        }

        private void ShowNickname(string name)
        {
            if (goHideIsNoNickname != null) goHideIsNoNickname.SetActive(!string.IsNullOrEmpty(name));
            if (txtNickname != null) txtNickname.text = name;
        }

        /// <summary>
        /// Unlike ShowGem, this always activates its group, undoing HideMoney.
        /// </summary>
        public void ShowMoney(long money)
        {
            if (goWuXing != null) goWuXing.SetActive(true);
            if (nvWuXing != null) nvWuXing.Show(money);
            if (txtWuXing != null) txtWuXing.text = money.ToString();
        }

        public void HideMoney()
        {
            if (goWuXing != null) goWuXing.SetActive(false);
        }

        private void ShowGem(long? gem)
        {
            // A null gem hides the whole gem group and leaves the number views showing their old
            // values.
            if (GOGem != null) GOGem.SetActive(gem != null);
            if (gem != null)
            {
                if (nvGem != null) nvGem.Show(gem.Value);     //有时候是暗的，显示不出来
                if (txGem != null) txGem.text = gem.ToString();
            }
        }

        public void HideGem()
        {
            if (GOGem != null) GOGem.SetActive(false);
        }

        private void ShowCoin(long coin)
        {
            if (txtCoin != null) txtCoin.text = coin.ToString();
            // The coin group shows only for a positive balance; the text is still written for zero
            // or negative.
            if (goHideIfNoCoin != null) goHideIfNoCoin.SetActive(coin > 0);
        }

        private void ShowRegion(UserRegion region)
        {
            // A null region shows an empty string.
            if (txtRegion != null) txtRegion.text = region?.Name ?? string.Empty;
        }

        public void ShowLevel(TGrade grade)
        {
            if (goLevel != null) goLevel.SetActive(true);
            if (txtLevel != null) txtLevel.text = grade.grade.ToString();
            if (imgProgress != null) imgProgress.fillAmount = grade.GetProgress();
            if (txtProgress != null) txtProgress.text = string.Format("{0} / {1}", grade.curExp, grade.upgradeExp);
            // Experience is remembered only when there is a delta label, since only ShowUpgrade
            // reads it.
            if (txtExpDelta != null)
            {
                curExp = grade.curExp;      //设置当前经验值（用于对比）
            }

            if (vLevel != null) vLevel.Show(grade.grade.ToString());
        }

        public void HideLevel()
        {
            if (goLevel != null) goLevel.SetActive(false);
        }

        /// <summary>
        /// Shows the experience gained since the last ShowLevel, then redraws the level; e.g. a
        /// stored 90 and a new 130 write 经验+40 and store 130.
        /// </summary>
        public void ShowUpgrade(TGrade newGrade)
        {
            if (txtExpDelta != null)
            {
                // A gain of zero or less clears the label and returns without calling ShowLevel,
                // leaving the level display and stored value unchanged; the check also keeps the
                // unsigned subtraction below from wrapping.
                if (newGrade.curExp <= this.curExp)
                {
                    txtExpDelta.text = string.Empty;
                    return;
                }

                ulong delta = newGrade.curExp - this.curExp;
                txtExpDelta.text = string.Format("经验+{0}", delta);
            }

            ShowLevel(newGrade);
        }

        private void ShowConsortia(TConsortiaInfo consortia)
        {
            if (goConsortia != null)
            {
                // The group shows only for a non-empty name, but the name and level texts are
                // written either way.
                bool isShow = !string.IsNullOrEmpty(consortia.Name);
                goConsortia.SetActive(isShow);
            }
            if (txtConsortia != null) txtConsortia.text = consortia.Name;
            if (txtConsortiaLevel != null) txtConsortiaLevel.text = consortia.Level.ToString();
        }

        public void HideConsortia()
        {
            if (goConsortia != null) goConsortia.SetActive(false);
        }

        private void ShowHonor(UserPropInfo info)
        {
            if (honorEntryView != null)
            {
                honorEntryView.ShowHonors(info.GetValidHonorItems(App.database).ToArray());
            }
        }

        private void ShowAvatar(int index, UserPropInfo info, PlayerModel.Status playerStatus)
        {
            if (avatarMgr != null)
            {
                // The same index serves as the seat (cast to TSeatType), as the position in
                // RenderedTextures and, later, in Avatars.
                indexForAvatar = index;
                var settings = ExtUserData.GetAvatarItemSet(info, App.database);
                var sex = ExtUserData.GetSex(info);
                // 是否需要预处理头像
                if (playerStatus == PlayerModel.Status.Quitted)
                    avatarMgr.Clear((TSeatType)index);
                else
                    avatarMgr.UpdatePlayerAvatar((TSeatType)index, settings, sex,
                        playerStatus == PlayerModel.Status.Joined, info);

                // 绑定到某位置的头像
                if (avatarImg != null)
                {
                    // The panel image is bound to this seat's texture whether the seat was cleared
                    // or updated.
                    avatarImg.AvatarTexture = avatarMgr.RenderedTextures[index];
                }
            }
        }

        /// <summary>
        /// Uses the seat index stored by ShowAvatar: turns on that seat's camera, snaps the avatar
        /// to sitting, then plays victory or defeat. An empty seat gets only the camera.
        /// </summary>
        public void ShowWinOrLose(bool isWin)
        {
            if (avatarMgr != null)
            {
                avatarMgr.SetCameraActive(true, indexForAvatar);
                AvatarPlayer avatar = avatarMgr.Avatars[indexForAvatar];
                if (avatar != null)
                {
                    avatar.anim.GotoSitDownQuickly();
                    if (isWin)
                    {
                        avatar.PlayGeneralVictory();
                    }
                    else
                    {
                        avatar.PlayGeneralDefeat();
                    }
                }
            }
        }

        /// <summary>
        /// Maps the two flags onto one decoration: both give All, background alone Background, sofa
        /// alone Sofa, neither None.
        /// </summary>
        public void ShowWithItem(bool withBG, bool withShafa)
        {
            if (avatarImg != null)
            {
                var decor = VersusDecorations.None;
                if (withBG)
                {
                    decor = withShafa ? VersusDecorations.All : VersusDecorations.Background;
                }
                else
                {
                    decor = withShafa ? VersusDecorations.Sofa : VersusDecorations.None;
                }
                avatarImg.SetDecorations(decor);
            }
        }

        #endregion
    }
}
