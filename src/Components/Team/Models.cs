/*
 * Plain data classes that a JSON parser fills by matching each CommField key to a key in a
 * team-service reply; only AskJoinTeamList.Parse holds any logic. The wrapper classes (Team,
 * AskJoinTeamList, TeamLeaderboard, TeamConfigResp) use slash-qualified keys such as
 * "team/team-info", which are the same strings TeamComm lists as pull keys in its requests. The
 * nested item classes use plain keys. TeamBaseResp is the shared reply for the team actions, whose
 * requests pull "succ?".
 */
using Nornerio.Bamboo.Parsers;

namespace Components.Team {
	/// <summary>
	/// Team summary, used both nested in Team and as each row of TeamLeaderboard. Each field is
	/// matched by its attribute string, not by the field name. Renaming a field is therefore
	/// harmless, but changing the string changes which reply key fills it.
	/// </summary>
	public class TeamInfo {
		[ CommField( "create-date" ) ]
		public long CreateDate;
		[ CommField( "inviter-count" ) ]
		public int InviterCount;
		[ CommField( "money" ) ]
		public int Money;
		[ CommField( "member-count" ) ]
		public int MemberCount;
		[ CommField( "creator" ) ]
		public string Creator;
		[ CommField( "team-leader" ) ]
		public string TeamLeader;
		[ CommField( "team-name" ) ]
		public string TeamName;
		[ CommField( "level" ) ]
		public int Level;
		[ CommField( "decription" ) ]
		public string Decription;
		[ CommField( "prestige" ) ]
		public int Prestige;
		[ CommField( "board" ) ]
		public string Board;
		[ CommField( "id" ) ]
		public int Id;
		[ CommField( "disabled?" ) ]
		public bool Disabled;
	}

	/// <summary>
	/// Reply to the team/team-info request. TeamComm's three getters each pull a different subset
	/// of these four keys, so callers should read only the fields that match the getter they used.
	/// </summary>
	public class Team {
		[ CommField( "team/team-info" ) ]
		public TeamInfo TeamInfo;
		[ CommField( "team/team-member-list" ) ]
		public TeamMember[] TeamMemberList;
		[ CommField( "team/team-log-list" ) ]
		public TeamLog[] TeamLogList;
		[ CommField( "team/need-pretige" ) ]
		public int NeedPretige;
	}

	public class TeamMember {
		[ CommField( "team-name" ) ]
		public string TeamName;
		[ CommField( "member-name" ) ]
		public string MemberName;
		[ CommField( "prestige" ) ]
		public int Prestige;
		[ CommField( "rights" ) ]
		public int[] Rights;
		[ CommField( "join-time" ) ]
		public long JoinTime;
		[ CommField( "level" ) ]
		public int Level;
		[ CommField( "money" ) ]
		public long Money;
	}

	public class TeamLog {
		[ CommField( "id" ) ]
		public int Id;
		[ CommField( "contents" ) ]
		public string Contents;
		[ CommField( "create-time" ) ]
		public long CreateTime;
	}

    public class AskJoinTeamItem
    {
        [CommField("id")]
        public int Id;
        [CommField("member-name")]
        public string MemberName;
        [CommField("content")]
        public string Content;
        [CommField("ask-join-time")]
        public long AskJoinTime;
    }

    public class AskJoinTeamList
    {
        [CommField("team/ask-join-team-list")]
        public AskJoinTeamItem[] AskJoinList;

        /// <summary>
        /// Parses raw reply text into this wrapper with the same JSON parser TeamComm uses. It is
        /// meant for callers that hold the response string themselves.
        /// </summary>
        public static AskJoinTeamList Parse(string jsonStr)
        {
            return Parsers.Json.JsonSmartParser.Parse<AskJoinTeamList>(jsonStr);
        }
    }

    public class TeamLeaderboard
    {
        [CommField("team/team-list")]
        public TeamInfo[] TeamList;
    }

    /// <summary>
    /// Team rules returned by the team/config request and cached by TeamComm after the first
    /// successful fetch. NeedMoneyCreateTeam backs TeamComm.CreateTeamNeedWuxing.
    /// </summary>
    public class TeamConfig
    {
        [ CommField( "team-pay-limit-every-man-every-day" ) ]
		public int TeamPayLimitEveryManEveryDay;
        [ CommField( "team-member-limit" ) ]
		public int[] TeamMemberLimit;
        [ CommField( "team-cost-pretige-every-man-every-day" ) ]
		public int[] TeamCostPretigeEveryManEveryDay;
        [ CommField( "pretiage-in-create-team" ) ]
		public int PretiageInCreateTeam;
        [ CommField( "team-level-member-limit" ) ]
		public int[] TeamLevelMemberLimit;
        [ CommField( "inviter-count-in-create-team" ) ]
		public int InviterCountInCreateTeam;
        [ CommField( "need-money-create-team" ) ]
		public int NeedMoneyCreateTeam;
        [ CommField( "min-pretige-limit-of-destroy" ) ]
		public int MinPretigeLimitOfDestroy;
        [ CommField( "ask-level-of-join-team" ) ]
		public int AskLevelOfJoinTeam;
        [ CommField( "need-money-every-inviter" ) ]
		public int NeedMoneyEveryInviter;
        [ CommField( "max-team-level" ) ]
		public int MaxTeamLevel;
        [ CommField( "team-dynamic-limit" ) ]
		public int[] TeamDynamicLimit;
        [ CommField( "need-pretige-of-upgrade" ) ]
		public int[] NeedPretigeOfUpgrade;
        [ CommField( "ask-level-of-create-team" ) ]
		public int AskLevelOfCreateTeam;
        [ CommField( "max-log-count-every-team" ) ]
		public int MaxLogCountEveryTeam;
        [ CommField( "limit-per-person" ) ]
		public int[] LimitPerPerson;
        [ CommField( "reserved-pretiage-after-upgrade" ) ]
		public double ReservedPretiageAfterUpgrade;
    }

    public class TeamConfigResp
    {
        [CommField("team/config")]
        public TeamConfig Config;
    }

    /// <summary>
    /// Common reply to the team actions: join request, approval, kick, exit, create, and the
    /// description and board changes. Succ comes from the "succ?" key that those requests pull.
    /// </summary>
    public class TeamBaseResp
    {
        [CommField("succ?")]
        public bool Succ;

        [CommField("error-msg")]
        public string ErrMsg;
    }
}
