/*
 * Holds one user's prop info, consortia info and latest activity, plus extension helpers that read
 * and write that data with fallbacks for missing parts. Updates come as delegates from GetUpdater
 * that map an old UserData, possibly null, to its replacement. The prop-info updater builds a new
 * instance that carries over activity and consortia, while the coin/wuxing and activity updaters
 * modify the old instance. Local setters patch fields in place, creating a placeholder
 * UserPropInfo marked incomplete when none exists. Grade reads and writes go through a
 * per-game-type switch over UserLevels.
 */
using Components.UserStoreInfo;
using GameBase;
using Nornerio.Bamboo.Prop.Data;
using System;
using UnityEngine;

namespace Components.User 
{
	/// <summary>
	/// 保存UserInfo和ConsortiaInfo直接量
	/// </summary>
	[Serializable]
	public class UserData : IUserInfoAdapter
	{
		/// <summary>
		/// Shared fallback instance whose placeholder prop info carries the same user name.
		/// </summary>
		public static readonly UserData UnknownUser = new UserData("游客666")
		{
			UserInfo = new Nornerio.Bamboo.Prop.Data.UserPropInfo() { userName = "游客666" }
		};

		public string Username { get; private set; }

		public Nornerio.Bamboo.Prop.Data.UserPropInfo UserInfo { get;  private set; }

		/// <summary>
		/// Set true when GetUpdater receives non-null prop info, and false for a fresh instance or
		/// for a placeholder made by the local setters.
		/// </summary>
		public bool IsUserInfoContainsAll { get; private set; }

		public GameBase.TConsortiaInfo ConsortiaInfo { get; private set; }
        public UserPropInfo PropInfo => UserInfo;

        public UserActivity LatestActivity { get; private set; }

		public UserData(string username) { Username = username; }

		/// <summary>
		/// 获取静态的更新委托, 只需要更新userinfo
		/// </summary>
		public static Func<UserData, UserData> GetUpdater(Nornerio.Bamboo.Prop.Data.UserPropInfo info)
		{
			return (old) =>
			{
				// When both the incoming and the old info have levels, each game type's old grade
				// is fed into the incoming info through SetGradeFixed. That call writes the grade
				// only if TGrade reports it as an upgrade or experience gain over the incoming
				// one, so a locally raised grade survives an update that still carries the lower
				// value.
				if (info?.levels != null)
				{
					if (old?.UserInfo?.levels != null) // 防止覆盖了人工维护的数据
					{
						foreach (var item in Common.GameSigns.GameTypes)
						{
							info.SetGradeFixed(item, old.UserInfo.levels.GetGrade(item), true);
						}
					}
				}
				// Username prefers the old one and falls back to the info's. A null info gives a
				// UserData with null UserInfo and IsUserInfoContainsAll false.
				return new UserData(old?.Username ?? info?.userName)
				{
					UserInfo = info,
					LatestActivity = old?.LatestActivity,
					IsUserInfoContainsAll = info != null,
					ConsortiaInfo = old?.ConsortiaInfo ?? default
				};
			};
		}

		/// <summary>
		/// 获取静态的更新委托, 只需要更新userinfo
		/// </summary>
		public static Func<UserData, UserData> GetUpdater(long wuxing, long coin)
		{
			return (old) =>
			{
				// Mutates and returns the same instance, and a null old stays null with nothing
				// set.
				old?.SetCoinLocally(coin);
				old?.SetWuxingLocally(wuxing);
				return old;
			};
		}

		public static Func<UserData, UserData> GetUpdater(UserActivity activity)
		{
			return old =>
			{
				// A missing entry is created from the activity's user name, with no prop info yet.
				if (old == null)
				{
					old = new UserData(activity.UserName);
				}
				old.LatestActivity = activity;
				return old;
			};
		}

		private void CreateTempUserInfoIfNeed()
		{
			// The placeholder keeps the user name, and IsUserInfoContainsAll goes false to mark
			// the info as partial.
			if (this.UserInfo == null)
			{
				this.UserInfo = new Nornerio.Bamboo.Prop.Data.UserPropInfo()
				{
					userName = this.Username
				};
				this.IsUserInfoContainsAll = false;
			}
		}

		public void SetWuxingLocally(long wuxing)
		{
			this.CreateTempUserInfoIfNeed();
			this.UserInfo.wuxing = wuxing;
		}

		private void SetCoinLocally(long coin)
		{
			this.CreateTempUserInfoIfNeed();
			this.UserInfo.coin = coin;
		}

		public void SetGemLocally(long gem)
		{
			this.CreateTempUserInfoIfNeed();
			this.UserInfo.userGem = gem;
		}

		public void SetGradeLocally(Common.GameType gameType, GameBase.TGrade grade)
		{
			this.CreateTempUserInfoIfNeed();

			// Goes through SetGradeFixed, so the grade is written only when it differs and counts
			// as an upgrade or experience gain.
			this.UserInfo.SetGradeFixed(gameType, grade, false);
		}

		public void SetRegionLocally(GameBase.TRegion region)
		{
			// Unlike the other setters, this one creates no placeholder, so with no prop info the
			// region is dropped.
			if (this.UserInfo != null)
			{
				this.UserInfo.region = new Nornerio.Bamboo.Prop.Data.UserRegion()
				{
					Id = region.regionID,
					Name = region.regionName
				};
			}
		}

		public void SetConsortiaInfoLocally(GameBase.TConsortiaInfo consortia)
		{
			this.ConsortiaInfo = consortia;
		}

	}

	public static class ExtUserData
	{
		public static Nornerio.Bamboo.Prop.Data.Stored.StoredAvatarGenderType SafeGender(this Nornerio.Bamboo.Prop.Data.UserPropInfo userPropInfo)
		{
			// Null info or an unset gender reads as male.
			return userPropInfo == null || userPropInfo.avatarGender == Nornerio.Bamboo.Prop.Data.Stored.StoredAvatarGenderType.StoredAvatarGenderTypeNone
				? Nornerio.Bamboo.Prop.Data.Stored.StoredAvatarGenderType.StoredAvatarGenderTypeMale
				: userPropInfo.avatarGender;
		}

		public static Nornerio.Bamboo.Prop.Data.UserRegion SafeRegion(this Nornerio.Bamboo.Prop.Data.UserPropInfo userPropInfo)
		{
			// Null info or a null region gives a fixed default region with Id "00".
			return userPropInfo?.region ?? new Nornerio.Bamboo.Prop.Data.UserRegion() { Id = "00", Name = "广东.深圳" };
		}

		public static GameBase.TSex ToSex(this Nornerio.Bamboo.Prop.Data.Stored.StoredAvatarGenderType genderType)
		{
			// Every value except Female, None included, maps to male.
			return genderType != Nornerio.Bamboo.Prop.Data.Stored.StoredAvatarGenderType.StoredAvatarGenderTypeFemale ? GameBase.TSex.sxMale : GameBase.TSex.sxFemale;
		}

		public static GameBase.TSex GetSex(this Nornerio.Bamboo.Prop.Data.UserPropInfo userPropInfo)
		{
			return userPropInfo.SafeGender().ToSex();
		}

		public static Components.Avatar.AvatarItemSet GetAvatarItemSet(this Nornerio.Bamboo.Prop.Data.UserPropInfo userPropInfo,
			Components.DataCenter.GlobalDataCenter db)
		{
			// GetSex tolerates null info, so a null userPropInfo yields the default male set.
			var gender = userPropInfo.GetSex();
			var set = Components.Avatar.AvatarItemSet.MakeDefault(gender);
			if (userPropInfo != null)
			{
				Components.DataCenter.AvatarHelper.UpdateAvatarUsingStoreData(gender, ref set,
					userPropInfo.GetValidAvatarItems(db));
			}
			return set;
		}

		public static Nornerio.Bamboo.Prop.Data.UserLevel GetUserLevel(this Nornerio.Bamboo.Prop.Data.UserLevels levels, Common.GameType gameType)
		{
			if (levels == null) return null;

			// A game type without its own case, GameType.ALL included, reads the All level.
			switch (gameType)
			{
				case Common.GameType.PHZ:
					return levels.PHZ;
				case Common.GameType.HGW:
					return levels.HGW;
				case Common.GameType.BYZP:
					return levels.BYZP;
				case Common.GameType.CSMJ:
					return levels.CSMJ;
				case Common.GameType.NCMJ:
					return levels.NCMJ;
				case Common.GameType.MITEDEX:
					return levels.MITEDEX;
				case Common.GameType.HZZZMJ:
					return levels.HZZZMJ;
				case Common.GameType.PDK:
					return levels.PDK;
				case Common.GameType.PDK15:
					return levels.PDK15;
				case Common.GameType.EQW:
					return levels.EQW;
				case Common.GameType.SREQW:
					return levels.SREQW;
				case Common.GameType.SDH:
					return levels.SDH;
				case Common.GameType.EDH:
					return levels.EDH;
				case Common.GameType.NCGZ:
					return levels.NCGZ;
				case Common.GameType.SITUAN:
					return levels.SITUAN;
				case Common.GameType.DDZ:
					return levels.DDZ;
				default:
					return levels.All;
			}
		}

		public static void SetGrade(this Nornerio.Bamboo.Prop.Data.UserPropInfo info, Common.GameType gameType, GameBase.TGrade grade)
		{
			// Missing levels and level objects are created on demand, and the grade's unsigned
			// experience values are cast to long.
			if (info.levels == null) info.levels = new Nornerio.Bamboo.Prop.Data.UserLevels();
			var level = info.levels.GetUserLevel(gameType);
			if (level == null)
			{
				level = new Nornerio.Bamboo.Prop.Data.UserLevel();
				info.levels.SetUserLevel(gameType, level);
			}
			level.Level = grade.grade;
			level.ExpInThisLevel = (long)grade.curExp;
			level.ExpNeedForUpgrade = (long)grade.upgradeExp;
		}

		public static void SetGradeFixed(this Nornerio.Bamboo.Prop.Data.UserPropInfo info, Common.GameType gameType,
			GameBase.TGrade newGrade, bool setAsError)
		{
			// Compares against the stored grade, or default when there is none. An identical grade
			// is a no-op, and any other grade is written only when TGrade classes it as an upgrade
			// or experience gain.
			var comparingGrade = info?.levels.GetGrade(gameType) ?? default;

			if (TGrade.AreSame(comparingGrade, newGrade))
				return;

			if (TGrade.IsUpdateGrade(comparingGrade, newGrade) || TGrade.IsGainExperience(comparingGrade, newGrade))
			{
				info.SetGrade(gameType, newGrade);
			}
		}

		public static void SetUserLevel(this Nornerio.Bamboo.Prop.Data.UserLevels levels, Common.GameType gameType, Nornerio.Bamboo.Prop.Data.UserLevel level)
		{
			if (levels == null) return;
			// A null levels or a game type with no case here stores nothing, while GetUserLevel
			// reads All for such a type.
			switch (gameType)
			{
				case Common.GameType.PHZ:
					levels.PHZ = level;
					break;
				case Common.GameType.HGW:
					levels.HGW = level;
					break;
				case Common.GameType.BYZP:
					levels.BYZP = level;
					break;
				case Common.GameType.CSMJ:
					levels.CSMJ = level;
					break;
				case Common.GameType.NCMJ:
					levels.NCMJ = level;
					break;
				case Common.GameType.MITEDEX:
					levels.MITEDEX = level;
					break;
				case Common.GameType.HZZZMJ:
					levels.HZZZMJ = level;
					break;
				case Common.GameType.PDK:
					levels.PDK = level;
					break;
				case Common.GameType.PDK15:
					levels.PDK15 = level;
					break;
				case Common.GameType.EQW:
					levels.EQW = level;
					break;
				case Common.GameType.SREQW:
					levels.SREQW = level;
					break;
				case Common.GameType.SDH:
					levels.SDH = level;
					break;
				case Common.GameType.EDH:
					levels.EDH = level;
					break;
				case Common.GameType.NCGZ:
					levels.NCGZ = level;
					break;
				case Common.GameType.SITUAN:
					levels.SITUAN = level;
					break;
				case Common.GameType.DDZ:
					levels.DDZ = level;
					break;
				case Common.GameType.ALL:
					levels.All = level;
					break;
			}
		}

		/// <summary>
		/// 安全的获取等级
		/// </summary>
		public static GameBase.TGrade GetGrade(this Nornerio.Bamboo.Prop.Data.UserLevels levels, Common.GameType gameType)
		{
			var level = levels?.GetUserLevel(gameType);
			// A missing level yields a default TGrade, and stored long experience values are cast
			// to ulong.
			if (level == null) return default;
			return new GameBase.TGrade()
			{
				grade = level.Level,
				upgradeExp = (ulong)level.ExpNeedForUpgrade,
				curExp = (ulong)level.ExpInThisLevel
			};
		}

		public static GameBase.TRegion ToRegion(this Nornerio.Bamboo.Prop.Data.UserRegion region)
		{
			// A null region falls back to SafeRegion's default.
			region = region ?? SafeRegion(null);
			return new GameBase.TRegion() { regionID = region.Id, regionName = region.Name };
		}

		public static string GetNickOrName(this UserData userData)
		{
			// Prefers a non-empty nickname and otherwise returns the user name, and a null
			// userData gives null.
			var nick = userData?.UserInfo?.nickName;
			if (string.IsNullOrEmpty(nick))
			{
				return userData?.Username;
			}
			return nick;
		}
	}
}
