/*
 * Holds app-wide client state: caches of props, seeds, user info and game servers in typed maps,
 * the logged-in user, the current game status and scene, and a clock offset to the prop server.
 * Derived properties filter these caches by the server-adjusted time and by the current user.
 * Login goes through OnUserLogin, which must run before anything that reads LoginUser or the
 * current user's data.
 */
using System;
using System.Collections.Generic;

using UniRx;
using System.Linq;
using Common;
using Components.Avatar;
using Components.ServerEvent;
using Components.User;
using Nornerio.Bamboo;
using Nornerio.Bamboo.Hyperlink.Types;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored;
using Nornerio.Bamboo.ServerEvent;

namespace Components.DataCenter
{
    /// <summary>
    /// Named Map subclasses, one for each cached table.
    /// </summary>
    public class PropTable : Map<string, Property> { }
    public class PropThirdDataTable : Map<string, PropertyThirdData> { }
    public class SeedTable : Map<string, PropertySeed> { }
    public class UserInfoTable : Map<string, UserData> { }
    public class GameServerMap : Map<ServerGameType, List<GameServerCommData>> { }

    public class GlobalDataCenter
    {
        #region 全局字段
        public GameConfig gameConfig { get; }
        #endregion

        #region 系统参数

        public long GameRightTransitionalPeriodEnd { get; set; } //转运周期结束时间

        /// <summary>
        /// Delta of millis between prop server time and local time
        /// </summary>
        public long DeltaMsWithPropSvr { get; set; }
        #endregion

        public GlobalDataCenter()
        {
            GameServers = new GameServerMap();
            Props = new PropTable();
            PropThirdDatas = new PropThirdDataTable();
            Seeds = new SeedTable();
            UserInfos = new UserInfoTable();
            gameConfig = GameConfig.Instance();
            GameRightTransitionalPeriodEnd = EpochTime.ToEpochTime(new DateTime(2020, 8, 9)); // 2020-8-9 对应的毫秒数
        }

        #region App状态

        private GameStatus _currentGameStatus;

        public event System.Action<GameStatus> OnAppStatusChanged;
        public GameStatus CurrentGameStatus
        {
            get
            {
                return _currentGameStatus;
            }
            set
            {
                // Listeners fire only on a real change; setting the same status again raises
                // nothing.
                if (_currentGameStatus != value)
                {
                    _currentGameStatus = value;
                    OnAppStatusChanged?.Invoke(_currentGameStatus);
                }
            }
        }

        public bool isInHome => SceneLoader.Instance.NowSceneName == SceneType.Home;

        #endregion

        #region 用户缓存数据

        public GameServerMap GameServers { get; private set; }

        public GameBase.TLoginInfo LoginUser { get; private set; }

        public UserInfoTable UserInfos { get; private set; }

        public PropTable Props { get; private set; }

        public PropThirdDataTable PropThirdDatas { get; private set; }

        public SeedTable Seeds { get; private set; }

        public void OnUserLogin(GameBase.TLoginInfo loginInfo)
        {
            LoginUser = loginInfo;
            // LoginUserChanged drops consecutive logins with the same username, so logging in
            // again as the same user does not notify again.
            _userLoginSubject.OnNext(loginInfo.userName);
        }

        /// <summary>
        /// 服务器Epoch时间戳,单位为毫秒
        /// </summary>
        public long NowMsInPropSvr => EpochTime.ToEpochTime(DateTime.Now) + DeltaMsWithPropSvr;

        /// <summary>
        /// A prop is usable when it is neither in use nor used up, its validTo is still later than
        /// the server-adjusted now, and the current user owns it or it has no owner.
        /// </summary>
        public IEnumerable<Property> UseableProps => Props.Values.Where(p => p.status != PropertyStatus.USING
                                                                          && p.status != PropertyStatus.USE_OVER
                                                                          && NowMsInPropSvr < p.validTo
                                                                          && IsOwnedByCurrentUser(p));
        /// <summary>
        /// 当前登录用户是道具所有者
        /// </summary>
        /// <param name="prop"></param>
        /// <returns></returns>
        public bool IsOwnedByCurrentUser(Property prop)
        {
            // A prop with no owner counts as owned by whoever is logged in.
            if (prop.owner == null)
            {
                return true;
            }

            return LoginUser.IsSameUser(prop.owner.userName);
        }

        public IEnumerable<PropertySeed> SeedsForSale => Seeds.Values.Where(s => s.seedSale && ValidSeed(s));

        static bool ValidSeed(PropertySeed seed)
        {
            // IOS 下过滤出 appleProductId 不为空的
            if(seed.seedPriceType == SeedPriceType.Apple)
            {
                // The XOR keeps Apple-priced seeds that match the platform: on iOS only those with
                // a product id, elsewhere only those without one. Seeds with any other price type
                // always pass.
                return FeatureConfig.IsIOS ^ string.IsNullOrEmpty(seed.seedAppleProductId);
            }
            return true;
        }

        private ISubject<string> _userLoginSubject = new Subject<string>();
        public IObservable<string> LoginUserChanged => _userLoginSubject.DistinctUntilChanged();

        /// <summary>
        /// 当前登录用户的userInfo数据
        /// </summary>
        public string CurrentUsername => LoginUser.userName;
        /// <summary>
        /// These members chain from LoginUser, so a login must come first. UserRegion and the
        /// avatar members also need UserInfo to be non-null, while Wuxing and Gem fall back to 0.
        /// </summary>
        public UserData UserData => UserInfos[CurrentUsername];
        public UserPropInfo UserInfo => UserData?.UserInfo;
        public UserRegion UserRegion => UserInfo.region;

        /// <summary>
        /// 玩家镭钻
        /// </summary>
        public long Wuxing => UserInfo?.wuxing ?? 0;

        public long Gem => UserInfo?.userGem ?? 0;

        public AvatarItemSet CurrentAvatarItemSet
        {
            get
            {
                return UserInfo.GetAvatarItemSet(this);
            }
        }

        public GameBase.TSex GetCurrentAvatarGender()
        {
            return UserInfo.GetSex();
        }

        /// <summary>
        /// Returns null when the user, their info or their stored items are null, or when no item
        /// has this game type.
        /// </summary>
        public GameStoredItem GetHighestGameScore(string userName, ServerGameType gameType)
        {
            GameStoredItem max = null;

            UserData userData = UserInfos[userName];

            if (userData == null) { return max; }

            UserPropInfo userInfo = userData.UserInfo;
            if (userInfo == null) { return max; }
            var gameItems = userInfo.gameStoredItem;
            if (gameItems == null) { return max; }

            gameItems.Where(item => item.gameType == gameType).ForEach(item =>
            {
                // The strict comparison keeps the first of several equally high scores.
                if (max == null || max.score < item.score) { max = item; }
            });

            return max;
        }


        #endregion

        #region 场景上下文
        public UserScene NowUserScene { get; set; }
        #endregion

        #region Game Server信息
        /// <summary>
        /// Derived again from the app's game sign on each read.
        /// </summary>
        public ServerGameType ServerGameType => GameSigns.ParseServerGameType(AppController.GameSign);
        #endregion

        #region Little Task 数据

        public LittleTaskInfo PedometerTaskInfo { get; set; }

        #endregion
    }
}
