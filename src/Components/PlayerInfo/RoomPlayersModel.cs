/*
 * Data passed to the player info views: per-player display fields, money and grade changes, and
 * the room's array of players. That array is also a message type on the game.common event queue.
 * PlayerInfoViewModel converts implicitly from a game PlayerModel and falls back to an empty,
 * nameless model when user data is missing. The generic RoomPlayersModel lets a game use its own
 * player type while the base array remains the single store.
 */
using System;
using GameBase;
using System.Linq;

namespace Components.PlayerInfo
{
    [Serializable]
    public class PlayerInfoViewModel
    {
        public string Name;
        public string WeiXinName;
        public long Money;
        public long? Gem;
        public int grade;
        public string Region;
        public int ConsortiaLevel;
        public string ConsortiaName;
        /// <summary>
        /// Null means no dealer role is known, true marks the dealer, and false is the case
        /// IsXianJia reports.
        /// </summary>
        public bool? DealInfo;
        public TUserState State;
        public Components.Avatar.AvatarItemSet Avatar;
        public TSex Sex;
        public bool IsFadedOut;
        public bool IsBattle;
        public bool IsHost;
        public bool IsReady;
        /// <summary>
        /// Returns a new instance on each read, so changing one caller's copy never affects
        /// another's.
        /// </summary>
        public static PlayerInfoViewModel Empty
        {
            get
            {
                return new PlayerInfoViewModel();
            }
        }

        public bool IsEmpty
        {
            get
            {
                // Emptiness depends only on the name; all other fields are ignored.
                return string.IsNullOrEmpty(Name);
            }
        }

        public bool IsDealer
        {
            get
            {
                // A null DealInfo reads as false here and in IsXianJia, so both can be false at
                // the same time.
                return DealInfo.HasValue && DealInfo.Value;
            }
            set
            {
                DealInfo = value;
            }
        }

        public bool IsXianJia
        {
            get
            {
                return DealInfo.HasValue && DealInfo.Value == false;
            }
        }

        public static implicit operator PlayerInfoViewModel(Common.GameModel.PlayerModel model)
        {
            var _info = model.info;
            var userInfo = _info?.UserInfo;
            // Missing info or user info yields Empty. The model itself is dereferenced, so it must
            // not be null.
            if (userInfo == null)
            {
                return Empty;
            }
            return new PlayerInfoViewModel
            {
                Name = userInfo.userName,
                WeiXinName = userInfo.nickName,
                Money = userInfo.wuxing,
                Gem = userInfo.userGem,
                grade = userInfo.levels.All.Level,
                Region = userInfo.region.Name,
                ConsortiaLevel = model.info.ConsortiaInfo.Level,
                ConsortiaName = model.info.ConsortiaInfo.Name,
                State = TUserState.dtNormal,
                Avatar = Components.User.ExtUserData.GetAvatarItemSet(userInfo, App.database),
                Sex = Components.User.ExtUserData.GetSex(userInfo)
            };
        }

        public override string ToString()
        {
            return $"Name:{Name}, Money:{Money}, grade:{grade}";
        }
    }

    [Serializable]
    public class PlayerInfoChangesModel
    {
        public long oldMoney;
        public long moneyChange;
        public TGrade oldGrade;
        public TGrade newGrade;

        public override string ToString()
        {
            return $"oldMoney:{oldMoney}, moneyChange:{moneyChange}, oldGrade:{oldGrade}, newGrade:{newGrade}";
        }
    }

    /// <summary>
    /// 一个玩家的模型
    /// </summary>
    [Serializable]
    public class PlayerInfoModel
    {
        public TSeatType seat;
        public PlayerInfoViewModel info;
        public PlayerInfoChangesModel changes;

        public override string ToString()
        {
            return $"seat:[{seat}], info:[{info}], changes:[{changes}]";
        }

    }

    /// <summary>
    /// 玩家模型
    /// </summary>
    [Serializable, EventQueueMessage("", "game.common")]
    public class RoomPlayersModel
    {
        public bool hideInfo;
        public PlayerInfoModel[] players;

        /// <summary>
        /// Only this constructor allocates players. The other two leave the array null or use the
        /// one given.
        /// </summary>
        public RoomPlayersModel()
        {
            Reset();
        }

        public RoomPlayersModel(bool hideInfo)
        {
            this.hideInfo = hideInfo;
        }

        public RoomPlayersModel(params PlayerInfoModel[] players)
        {
            this.players = players;
        }

        public void Reset()
        {
            MakePlayerInfos();
        }

        protected virtual void MakePlayerInfos()
        {
            // Allocates minPlayerCount empty slots; the entries themselves stay null.
            players = new PlayerInfoModel[TOnlineGameInfos.instance().minPlayerCount];
        }
    }

    /// <summary>
    /// Keeps typed elements in the base array, so the typed and untyped views share one store.
    /// </summary>
    public abstract class RoomPlayersModel<T> : RoomPlayersModel
        where T : PlayerInfoModel
    {
        public new T[] players
        {
            get
            {
                // Builds a new array on every read, so assigning into the result does not change
                // the stored players.
                return base.players.Cast<T>().ToArray();
            }
        }

        /// <summary>
        /// Runs from Reset in the base constructor, so T[] is in place as soon as construction
        /// ends; sealing keeps subclasses from replacing it.
        /// </summary>
        protected sealed override void MakePlayerInfos()
        {
            // For example, a minPlayerCount of 4 gives a T[4] held as PlayerInfoModel[].
            base.players = new T[TOnlineGameInfos.instance().minPlayerCount];
        }
    }
}
