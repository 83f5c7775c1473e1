/*
 * Static client for the team HTTP service. Each public method builds an EDN body that names a
 * request, the reply keys to pull and its parameters, then posts it to the service's /api/ path
 * and returns the JSON reply, parsed into a model class, as an observable. It keeps two pieces of
 * shared state. The first is the cached TeamConfig, filled by the first successful GetTeamConfig
 * and read by CreateTeamNeedWuxing. The second is the player's own team name, set only by a team
 * lookup made with an empty name and read by SelfHasTeam and the chat controller. User-supplied
 * strings are escaped before they go into a body.
 */
using Common;
using Nornerio.Bamboo.EDN;
using Nornerio.Bamboo.Network;
using Nornerio.Bamboo.Prop.Data;
using Components.Parsers.EDN.Pull;
using Components.Parsers.Json;
using UniRx;
using GameBase.Http;
using System;
using System.Linq;
using Robertluo;

namespace Components.Team
{
    public class TeamComm
    {
        /// <summary>
        /// Used for lookups and for the create, description and board requests. It differs from the
        /// short option only in its second span: 10 seconds against 5.
        /// </summary>
        private static HttpTimeoutOption longTimeoutOption = new HttpTimeoutOption( TimeSpan.FromSeconds( 2 ), TimeSpan.FromSeconds( 10 ) );
        /// <summary>
        /// Used for the join request, its approval, and kick or exit.
        /// </summary>
        private static HttpTimeoutOption shortTimeoutOption = new HttpTimeoutOption( TimeSpan.FromSeconds( 2 ), TimeSpan.FromSeconds( 5 ) );
        /// <summary>
        /// The team service: 127.0.0.1 unless the environment variable TEAM_SERVER names another
        /// (a test or run may also set it); the address keeps only the path the code names.
        /// </summary>
        public static string TeamServer = Environment.GetEnvironmentVariable("TEAM_SERVER") ?? "http://127.0.0.1";
        /// <summary>
        /// Evaluated on each use, so changing TeamServer at run time redirects later requests.
        /// </summary>
        private static string csBaseUrl => TeamServer + "/api/";
        /// <summary>
        /// Null until GetTeamConfig's first reply arrives; nothing in this class clears it.
        /// </summary>
        private static TeamConfig s_cacheConfig;
        /// <summary>
        /// Written only by own-team lookups: set to null when one starts, then set to the name in
        /// its reply.
        /// </summary>
        private static string selfTeamName;

        /// <summary>
        /// Pull vector holding the single key "succ?". It is shared by the action requests whose
        /// reply type is TeamBaseResp.
        /// </summary>
        private static readonly Robertluo.Edn eVecIsSucc = EdnHelper.KwVector( "succ?" );
        private static readonly Robertluo.Edn ednTeamName = Robertluo.Edn.Kw( "team", "name" );
        public static int CreateTeamNeedWuxing
        {
            // Falls back to a fixed value until GetTeamConfig has cached a config. Anything read
            // before then gets the fallback rather than the server's figure.
            get { return s_cacheConfig != null ? s_cacheConfig.NeedMoneyCreateTeam : 1000000; }
        }

        /// <summary>
        /// Both read the name set by GetTeam with an empty team name. They stay empty until such a
        /// call returns, and become empty again while a new one is in flight.
        /// </summary>
        public static bool SelfHasTeam { get { return !string.IsNullOrEmpty( SelfTeamName ); } }
        public static string SelfTeamName { get { return selfTeamName; } }
        public static string SelfUserName { get { return AppController.Instance.getUserLoginInfo().userName; } }

        /// <summary>
        /// The default empty name means the player's own team, and the call also refreshes
        /// SelfTeamName.
        /// </summary>
        public static IObservable<Team> GetTeamInfo(string teamName = "")
        {
            var pulls = new[] { "team/team-info", "team/need-pretige" };
            return GetTeam( teamName, pulls, 0, 0 );
        }

        public static IObservable<Team> GetTeamMemberList( string teamName, int maxMemberCount = 100)
        {
            var pulls = new[] { "team/team-member-list" };
            return GetTeam( teamName, pulls, maxMemberCount, 0 );
        }

        public static IObservable<Team> GetTeamLogList( string teamName, int maxLogCount = 100)
        {
            var pulls = new[] { "team/team-log-list" };
            return GetTeam( teamName, pulls, 0, maxLogCount );
        }

        /// <summary>
        /// Member and log paging both start at page 0, and the list that is not pulled is sent with
        /// 0 rows. For example, GetTeamMemberList("X", 50) sends 50 member rows and 0 log rows.
        /// </summary>
        private static IObservable<Team> GetTeam(string teamName, string[] pulls,  int maxMemberCount, int maxLogCount)
        {
            teamName = EdnStringConverter.ConvertStringToEscapeLiteral( teamName );
            // When no name is given, the last array element is null instead of a team-name pair.
            var body = Payload.Create( "team/team-info", EdnHelper.KwVector( pulls )
                                                         , new Pair [] { new Pair( Robertluo.Edn.Kw( "team-member", "start-page" ), Robertluo.Edn.NewEInteger( 0 ) )
                                                                       , new Pair( Robertluo.Edn.Kw( "team-member", "rows" ), Robertluo.Edn.NewEInteger( maxMemberCount ) )
                                                                       , new Pair( Robertluo.Edn.Kw( "team-logs", "start-page" ), Robertluo.Edn.NewEInteger( 0 ) )
                                                                       , new Pair( Robertluo.Edn.Kw( "team-logs", "rows" ), Robertluo.Edn.NewEInteger( maxLogCount ) )
                                                                       , string.IsNullOrEmpty(teamName) ? null : new Pair(Robertluo.Edn.Kw("team", "name"), Robertluo.Edn.NewEString(teamName))
                                                        } );
            var ob = ednReqJsonResp<Team>( body, longTimeoutOption );
            // An empty name is treated as the player's own team. The old name is cleared, and the
            // stream is shared so the name capture below and the caller use one request while it
            // is in flight. The team name from a non-null reply then becomes SelfTeamName.
            if( string.IsNullOrEmpty( teamName ) )
            {
                selfTeamName = null;
                ob = ob.Share();
                // The empty error handler stops a failed request from throwing out of this
                // internal subscription; the caller still receives the error.
                ob.Where( t => t != null && t.TeamInfo != null )
                    .Select( t => t.TeamInfo.TeamName )
                    .Subscribe( n => 
                  { 
                      selfTeamName = n;
                  }, err => { } );
            }
            return ob;
        }

        public static IObservable<TeamConfig> GetTeamConfig()
        {
            // After the first success the config is served from cache. Calls made before the first
            // reply arrives each send their own request.
            if( s_cacheConfig != null )
            {
                return Observable.Return( s_cacheConfig );
            }
            var ob = ednReqJsonResp<TeamConfigResp>( Payload.Create("team/config", EdnHelper.KwVector( "team/config" )), longTimeoutOption )
                            .Select( resp => resp.Config )
                            .Share();
            // Shared so this caching subscription and the caller use one request. Errors are
            // ignored here and still reach the caller.
            ob.Subscribe( resp => { s_cacheConfig = resp; }, exp => { } );
            return ob;
        }

        /// <summary>
        /// Sends a join request with an optional message and uses the short timeout.
        /// </summary>
        public static IObservable<TeamBaseResp> AskJoinTeam(string teamName, string reqContent = "" )
        {
            teamName = EdnStringConverter.ConvertStringToEscapeLiteral( teamName );
            reqContent = EdnStringConverter.ConvertStringToEscapeLiteral( reqContent );
            var body = Payload.Create( "team/ask-join-team", eVecIsSucc
                                                           , new Pair[] { new Pair( ednTeamName, Robertluo.Edn.NewEString( teamName ) )
                                                                        , new Pair( Robertluo.Edn.Kw( "team", "content" ), Robertluo.Edn.NewEString( reqContent ) ) } );
            return ednReqJsonResp<TeamBaseResp>( body, shortTimeoutOption );
        }

        /// <summary>
        /// Lists pending join requests for a team: page 0 only, with at most maxCount rows.
        /// </summary>
        public static IObservable<AskJoinTeamList> GetJoinTeamRequests(string teamName, int maxCount = 100)
        {
            teamName = EdnStringConverter.ConvertStringToEscapeLiteral( teamName );
            var body = Payload.Create( "team/ask-join-team-list", EdnHelper.KwVector( "team/ask-join-team-list" )
                                                           , new Pair[] { new Pair( Robertluo.Edn.Kw( "ask-join", "start-page" ), Robertluo.Edn.NewEInteger( 0 ) )
                                                                        , new Pair( Robertluo.Edn.Kw( "ask-join", "rows" ), Robertluo.Edn.NewEInteger( maxCount ) )
                                                                        , new Pair( ednTeamName, Robertluo.Edn.NewEString( teamName ) ) } );
            return ednReqJsonResp<AskJoinTeamList>( body, longTimeoutOption );
        }

        /// <summary>
        /// Leaderboard query for page 0 with maxCount rows. The pull key team/team-list fills
        /// TeamLeaderboard.TeamList.
        /// </summary>
        public static IObservable<TeamLeaderboard> GetTeamLeaderboard(int maxCount)
        {
            var body = Payload.Create( "team/team-list", EdnHelper.KwVector( "team/team-list" )
                                               , new Pair[] { new Pair( Robertluo.Edn.Kw( "query", "page" ), Robertluo.Edn.NewEInteger( 0 ) )
                                                            , new Pair( Robertluo.Edn.Kw( "query", "rows" ), Robertluo.Edn.NewEInteger( maxCount ) ) } );
            return ednReqJsonResp< TeamLeaderboard>( body, longTimeoutOption );
        }

        /// <summary>
        /// Answers one join request. reqId and reqUserName should come from the AskJoinTeamItem
        /// being answered, and accept is sent as the accept? flag.
        /// </summary>
        public static IObservable<TeamBaseResp> RespJoinTeamRequest(string teamName, int reqId, string reqUserName, bool accept)
        {
            teamName = EdnStringConverter.ConvertStringToEscapeLiteral( teamName );
            reqUserName = EdnStringConverter.ConvertStringToEscapeLiteral( reqUserName );
            var body = Payload.Create( "team/approve-join-team", eVecIsSucc
                                                                        , new Pair[] { new Pair( ednTeamName, Robertluo.Edn.NewEString( teamName ) )
                                                                                     , new Pair( Robertluo.Edn.Kw( "ask-join", "id" ), Robertluo.Edn.NewEInteger( reqId ) )
                                                                                     , new Pair( Robertluo.Edn.Kw( "ask-join", "member-name" ), Robertluo.Edn.NewEString( reqUserName ) )
                                                                                     , new Pair( Robertluo.Edn.Kw( "ask-join", "accept?" ), Robertluo.Edn.NewEBool( accept ) ) } );
            return ednReqJsonResp<TeamBaseResp>( body, shortTimeoutOption );
        }

        public static IObservable<TeamBaseResp> KickoutTeamMember(string teamName, string userName)
        {
            teamName = EdnStringConverter.ConvertStringToEscapeLiteral( teamName );
            userName = EdnStringConverter.ConvertStringToEscapeLiteral( userName );
            var body = Payload.Create( "team/del-team-member", eVecIsSucc
                                                             , new Pair[] { new Pair( ednTeamName, Robertluo.Edn.NewEString( teamName ) )
                                                                          , new Pair( Robertluo.Edn.Kw( "team", "member-name" ), Robertluo.Edn.NewEString( userName) ) } );
            return ednReqJsonResp<TeamBaseResp>( body, shortTimeoutOption );
        }

        public static IObservable<TeamBaseResp> CreateTeam( string teamName, string description)
        {
            teamName = EdnStringConverter.ConvertStringToEscapeLiteral( teamName );
            description = EdnStringConverter.ConvertStringToEscapeLiteral( description );
            var body = Payload.Create( "team/create-team", eVecIsSucc
                                                           , new Pair[] { new Pair( ednTeamName, Robertluo.Edn.NewEString( teamName ) )
                                                                        , new Pair( Robertluo.Edn.Kw( "team", "description" ), Robertluo.Edn.NewEString( description ) ) } );
            return ednReqJsonResp< TeamBaseResp>( body, longTimeoutOption );
        }

        /// <summary>
        /// Leaving is sent as removing the current user from the team through team/del-team-member.
        /// </summary>
        public static IObservable<TeamBaseResp> ExitTeam(string teamName)
        {
            return KickoutTeamMember( teamName, SelfUserName );
        }

        public static IObservable<TeamBaseResp> SetTeamDescription( string teamName, string description )
        {
            teamName = EdnStringConverter.ConvertStringToEscapeLiteral( teamName );
            description = EdnStringConverter.ConvertStringToEscapeLiteral( description );
            var body = Payload.Create( "team/change-team-description", eVecIsSucc
                                               , new Pair[] { new Pair( ednTeamName, Robertluo.Edn.NewEString( teamName ) )
                                                                        , new Pair( Robertluo.Edn.Kw( "team", "description" ), Robertluo.Edn.NewEString( description ) ) } );
            return ednReqJsonResp<TeamBaseResp>( body, longTimeoutOption );
        }

        /// <summary>
        /// The description parameter is sent as the board text, under the team/board key.
        /// </summary>
        public static IObservable<TeamBaseResp> SetTeamBoard( string teamName, string description )
        {
            teamName = EdnStringConverter.ConvertStringToEscapeLiteral( teamName );
            description = EdnStringConverter.ConvertStringToEscapeLiteral( description );
            var body = Payload.Create( "team/change-team-board", eVecIsSucc
                                               , new Pair[] { new Pair( ednTeamName, Robertluo.Edn.NewEString( teamName ) )
                                                                        , new Pair( Robertluo.Edn.Kw( "team", "board" ), Robertluo.Edn.NewEString( description ) ) } );
            return ednReqJsonResp<TeamBaseResp>( body, longTimeoutOption );
        }

        /// <summary>
        /// Common path for every request. It posts the EDN body to csBaseUrl with the given
        /// timeouts and maps the reply text to T with JsonSmartParser. An exception thrown while
        /// parsing arrives as an error on the returned observable.
        /// </summary>
        private static IObservable<T> ednReqJsonResp<T>( string body, HttpTimeoutOption timeoutOption)
        {
            return RootTokenComm.PostEdnRequest( csBaseUrl, body, false, timeoutOption )
                                                   .Select( txt =>
                                                   {
                                                       return JsonSmartParser.Parse<T>( txt );
                                                   } );
        }
    }
}
