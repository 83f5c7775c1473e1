/*
 * Defines a character that stores only its name. Every other player value is read from, or written
 * to, the shared app database entry keyed by that name. GameUserInfoMsg parses server player
 * fields, and UpdateByGameUserInfoMsg applies them through the setters. UserLoginInfoSet keeps
 * saved login data per user and converts it to and from JSON with LitJson. Renaming a character
 * switches which database entry all of its properties read from.
 */
using System;
using System.Collections.Generic;

namespace GameBase
{
	///角色基本信息
	public class TCharacterBase
	{
		public string m_Name = string.Empty;
		public bool IsValid => !string.IsNullOrEmpty(m_Name);


		/// <summary>
		/// The self check matters because reset clears m_Name before copying. Assigning an object
		/// to itself would otherwise leave it blank. A null source just resets.
		/// </summary>
		public virtual void assign(TCharacterBase src)
		{
			if(src != this)
			{
				reset();
				if(src != null)
				{
					m_Name = src.m_Name;
				}
			}
		}


		/// <summary>
		/// Copies only the name. The copy reads the same database entry as the original, so the two
		/// share all other values.
		/// </summary>
		public virtual TCharacterBase deepCopy()
		{
			TCharacterBase newObj = new TCharacterBase();
			newObj.assign(this);
			return newObj;
		}


		public virtual void reset()
		{
			m_Name = "";
		}




		/// <summary>
		/// Looked up on every access, with no cached value. The setters call CreateUserDataIfNeed
		/// first, so an entry exists for them.
		/// </summary>
		Components.User.UserData UserData => Components.App.database.UserInfos[m_Name];
		Nornerio.Bamboo.Prop.Data.UserPropInfo UserInfo => UserData?.UserInfo;


		/// <summary>
		/// 金币
		/// </summary>
		public long m_Gold => 0;


		/// <summary>
		/// 携带金币
		/// </summary>
		public long m_Coins => UserInfo?.coin ?? 0;

		/// <summary>
		/// 金币，筹码
		/// </summary>
		public long m_Chip => UserInfo?.wuxing ?? 0;
		

		/// <summary>
		/// 段位
		/// </summary>
		public TGrade m_Grade => Components.User.ExtUserData.GetGrade(UserInfo?.levels,Common.AppController.GameType);


		/// <summary>
		/// 区域
		/// </summary>
		public TRegion m_Region => Components.User.ExtUserData.ToRegion(UserInfo?.region);


		/// <summary>
		/// 公会
		/// </summary>
		public TConsortiaInfo m_Consortia => UserData?.ConsortiaInfo ?? default;


		/// <summary>
		/// 昵称
		/// </summary>
		public string m_Nickname => UserInfo?.nickName;


		/// <summary>
		/// 钻石数量
		/// </summary>
		public long m_Gem => UserInfo?.userGem ?? 0;


		public TSex AvatarSex => Components.User.ExtUserData.GetSex(UserInfo);

		/// <summary>
		/// 虚拟形象
		/// </summary>
		public Components.Avatar.AvatarItemSet m_Avatar
		{
			get
			{
				// The user info is read once so the null check and the lookup see the same value.
				// A missing user or a null result yields a new empty set rather than null.
				var userInfo = UserInfo;
				Components.Avatar.AvatarItemSet rst = userInfo == null ? null : Components.User.ExtUserData.GetAvatarItemSet(userInfo,Components.App.database);
				if(rst == null)
				{
					rst = new Components.Avatar.AvatarItemSet();
				}
				return rst;
			}
		}



		/// <summary>
		/// 在游戏中改变(发过来)的金币
		/// </summary>
		/// <param name="deltaWuxing"></param>
		public void ChangeWuxingInGame(long deltaWuxing)
		{
			// A zero delta writes nothing. For example, a chip value of 1000 and a delta of -200
			// stores 800.
			if(deltaWuxing != 0)
			{
				SetWuxingInGame(m_Chip + deltaWuxing);
			}
		}

		/// <summary>
		/// 在游戏中改变(发过来)的金币
		/// </summary>
		/// <param name="wuxing"></param>
		public void SetWuxingInGame(long wuxing)
		{
			CreateUserDataIfNeed();
			UserData.SetWuxingLocally(wuxing);
		}


		/// <summary>
		/// 在游戏中改变(发过来)的Grade
		/// </summary>
		/// <param name="newGrade"></param>
		public void SetGradeInGame(TGrade newGrade)
		{
			CreateUserDataIfNeed();
			UserData.SetGradeLocally(Common.AppController.GameType,newGrade);
		}

		public void SetRegionInGame(TRegion newRegion)
		{
			CreateUserDataIfNeed();
			UserData.SetRegionLocally(newRegion);
		}

		public void SetConsortiaInfoInGame(TConsortiaInfo consortia)
		{
			CreateUserDataIfNeed();
			UserData.SetConsortiaInfoLocally(consortia);
		}

		/// <summary>
		/// Adds an empty entry for this name only when none exists. This keeps the local setters
		/// from failing on users the database has not seen.
		/// </summary>
		public void CreateUserDataIfNeed()
		{
			var userInfos = Components.App.database.UserInfos;
			if(!userInfos.ContainsKey(m_Name))
			{
				userInfos.Assoc(m_Name,new Components.User.UserData(m_Name));
			}
		}

		public void UpdateByGameUserInfoMsg(GameUserInfoMsg msg)
		{
			// The name is set first, because each setter below picks its database entry by m_Name.
			m_Name = msg.username;
			SetWuxingInGame(msg.wuxing);
			SetGradeInGame(msg.Grade);
			// When the message has no region, the stored region is left unchanged.
			if(msg.Region != null)
			{
				SetRegionInGame(msg.Region.Value);
			}
		}
	}





	///游戏玩家基本信息
	[CommHeaderAttribute("<sh_Player_Info>")]
	[System.Serializable]
	public class GameUserInfoMsg : IResponse
	{
		public string username;
		public long wuxing;

		public TGrade Grade;

		public TRegion? Region;

		/// <summary>
		/// Field positions are fixed: name at 1, value at 2, grade fields at 9 to 11, and region at
		/// 13 and 14 when the list is longer than 14. A non-numeric field makes Parse throw.
		/// </summary>
		public void Parse(List<string> strList,long ticks)
		{
			username = strList[1];
			wuxing = long.Parse(strList[2]);
			Grade = new TGrade()
			{
				curExp = ulong.Parse(strList[9]),
				upgradeExp = ulong.Parse(strList[10]),
				grade = int.Parse(strList[11])
			};
			// Region is reset first, so a short message clears any region left over from an
			// earlier parse of this object.
			Region = null;
			if(strList.Count > 14)
			{
				Region = new TRegion()
				{
					regionID = strList[13],
					regionName = strList[14]
				};
			}
		}

		/// <summary>
		/// Uses a different field layout from Parse. Here the region is always read, so the list
		/// must reach index 9.
		/// </summary>
		public void ParseOldMsg(List<string> strList)
		{
			username = strList[1];
			wuxing = long.Parse(strList[4]);
			Grade = new TGrade()
			{
				grade = int.Parse(strList[5]),
				curExp = ulong.Parse(strList[6]),
				upgradeExp = ulong.Parse(strList[7])
			};
			Region = new TRegion()
			{
				regionID = strList[8],
				regionName = strList[9]
			};
		}
	}


	public class UserLoginInfoSet
	{
		public Dictionary<string,UserLoginInfo> userLoginInfos = new Dictionary<string,UserLoginInfo>();
		public string userName;

		/// <summary>
		/// The userlogininfo.
		/// </summary>
		[Serializable]
		public struct UserLoginInfo
		{
			/// <summary>
			/// 是否保存密码
			/// </summary>
			public bool savePwd;

			/// <summary>
			/// pwd长度
			/// </summary>
			public int pwdLen;

			/// <summary>
			/// 加密后的pwd
			/// </summary>
			public string pwdMD5;
			
			/// <summary>
			/// 密码过期日期
			/// </summary>
			public DateTime expiryDate;

			/// <summary>
			/// 保存等级
			/// </summary>
			public SaveStage saveStage;

			/// <summary>
			/// 保存等级
			/// </summary>
			public enum SaveStage
			{
				init=0,
				day3=1,
				day7=2,
				forever=3
			}
		}


		public UserLoginInfoSet()
		{
		}


		/// <summary>
		/// Null or empty input, and any parse exception, all give a new empty set. Errors are
		/// logged rather than thrown.
		/// </summary>
		public static UserLoginInfoSet ParseJson(string json)
		{
			try
			{
				if(string.IsNullOrEmpty(json))
				{
					return new UserLoginInfoSet();
				}
				return ThirdParty.Json.LitJson.JsonMapper.ToObject<UserLoginInfoSet>(json);
			}
			catch(Exception ex)
			{
				DebugWrapper.LogError($"UserLoginInfoSet.ParseJson err:{ex}");
				return new UserLoginInfoSet();
			}
		}

		/// <summary>
		/// Returns an empty string and logs the error if serialisation throws.
		/// </summary>
		public string ToJson()
		{
			try
			{
				return ThirdParty.Json.LitJson.JsonMapper.ToJson(this);
			}
			catch(Exception ex)
			{
				DebugWrapper.LogError($"UserLoginInfoSet.ToJson err:{ex}");
				return string.Empty;
			}
		}
	}


}
