/*
 * Keeps one connection to the chat server for team and hall chat; ConnectChatServer creates it,
 * and it is pumped each frame together with a shared event queue and a chat model controller.
 * ConnectChatServer builds a socket comm and sends the login list once the comm reports a network
 * state. It also registers parsers, so each incoming chat, hall-chat, online-member or error
 * message is parsed into a typed object and pushed onto ModelQueue. The login reply decides the
 * outcome: the caller's callback receives it, and a failed login closes the comm. The singleton
 * hooks the application's update and quit events when it is first created.
 */
using Common;
using Components.Parsers.Json;
using GameBase;
using static GameBase.DispatchMessage;
using Nornerio.Bamboo;
using Nornerio.Bamboo.Parsers;
using Nornerio.Bamboo.Prop.Data;
using System;
using System.Collections.Generic;

namespace Components.Team
{
    public class TeamChatController
    {
        /// <summary>
        /// Null whenever no connection exists. IsConnected and OnUpdate test for null, but
        /// QueryOnlineInfo and RegisterMsg use it directly, so they need a prior ConnectChatServer.
        /// </summary>
        private GameBase.CommBase m_chatComm;
        /// <summary>
        /// Created lazily by CreateChatModelController and kept across reconnects. Only
        /// DisconnectChatServer(true) drops it.
        /// </summary>
        private Chat.ChatModelController m_chatModelController;
        private const string csSign = "HALL";

        public GameBase.EventQueue ModelQueue
        {
            get;
            private set;
        }

        private static TeamChatController s_instance;
        public static TeamChatController Instance
        {
            get
            {
                // Only this getter creates an instance, so the constructor's queue registration
                // and app hooks happen once.
                if( s_instance == null )
                {
                    s_instance = new TeamChatController();
                }
                return s_instance;
            }
        }

        /// <summary>
        /// Every read runs CreateChatModelController, which also calls ResetChatEventQueue. Reading
        /// this property therefore clears any PushToComm, PushToView and PushToCtrler callbacks set
        /// earlier, and rebinds the controller to ModelQueue.
        /// </summary>
        public Chat.ChatModelController ChatModelController
        {
            get { return CreateChatModelController(); }
        }

        /// <summary>
        /// True as soon as ConnectChatServer stores the comm, before the socket connects or login
        /// succeeds. A failed login clears it through DisconnectChatServer.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return m_chatComm != null;
            }
        }

        private TeamChatController()
        {
            ModelQueue = GameBase.EventDispatcher.Instance.RegisterQueue("TeamHallEventQueue");
            AppController.Instance.OnUpdate += OnUpdate;
            AppController.Instance.onAppQuit += OnAppQuit;
        }

        private void OnAppQuit()
        {
            DisconnectChatServer( true );
        }

        /// <summary>
        /// Pumps the socket first, so messages parsed from it are already on ModelQueue when the
        /// queue is updated later in the same frame.
        /// </summary>
        private void OnUpdate( long msElapsed )
        {
            if( m_chatComm != null )
            {
                m_chatComm.update( msElapsed );
            }

            if( ModelQueue != null )
            {
                ModelQueue.Update();
            }

            if (m_chatModelController != null)
                m_chatModelController.update(msElapsed);
        }

        private Chat.ChatModelController CreateChatModelController()
        {
            if( m_chatModelController == null )
            {
                m_chatModelController = new Chat.ChatModelController();
            }

            ResetChatEventQueue();

            return m_chatModelController;
        }

        /// <summary>
        /// Assumes the model controller exists. Outside callers should call this only after
        /// ChatModelController or ConnectChatServer has created one.
        /// </summary>
        public void ResetChatEventQueue()
        {
            m_chatModelController.PushToComm = null;
            m_chatModelController.PushToView = null;
            m_chatModelController.PushToCtrler = null;
            m_chatModelController.ModelQueue = ModelQueue;
        }

        public void EnterGame()
        {
        }

        /// <summary>
        /// Maps the header string each chat response type declares to that type. It serves messages
        /// that arrive through didReceiveRoomMsg rather than through the comm's own handlers.
        /// </summary>
        private static readonly Dictionary<string, Type> csParseMap = new Dictionary<string, Type>
        {
            { CommHelper.FetchHeader( typeof( Chat.Responses.ConsortiaChat ) ), typeof( Chat.Responses.ConsortiaChat ) },
            { CommHelper.FetchHeader( typeof( Chat.Responses.ChatInHall ) ), typeof( Chat.Responses.ChatInHall ) }
        };
        /// <summary>
        /// The first element of msg.data is the header. A message whose header is not in csParseMap
        /// is dropped without notice; otherwise it is parsed into its type and pushed onto
        /// ModelQueue.
        /// </summary>
        public void didReceiveRoomMsg( GameBase.CommMsg msg, long ticks )
        {
            var header = msg.data[0];
            Type csType = null;
            if( csParseMap.TryGetValue( header, out csType ) )
            {
                PushToModel( CommHelper.Parse( csType, msg.data, ticks ) );
            }
        }

		public void ConnectChatServer( TLoginInfo loginInfo, string host, int port, Action<bool> callback )
        {
            // Closes any earlier socket but keeps the model controller, so chat model state
            // survives a reconnect.
            DisconnectChatServer( false );

            CreateChatModelController(); // 连接服务器前，需要先初始化聊天队列...

            var comm = new GameBase.CommBaseSimple();
			comm.CommunicationEncoding = SysImport.getGameServerEncoding( csSign );

			comm.initComm( null, null, true, true );
            // The login list is sent on any state notification; st is not examined.
            comm.onTNetStateInfo = st =>
            {
                var logInfos = formatLoginInfos( loginInfo );
                comm.sendData( logInfos );
            };

            // Server error messages become ChatConnectError events on ModelQueue rather than
            // closing the connection.
            comm.RegisterMsg<ErrorMsg>( HandleConnectError, null, null );

            // The callback receives true only for lrSuccess. Any other result reports false and
            // then closes the comm.
            comm.RegisterMsg<LoginResult>( ret => {
                var isSucc = ret.m_LoginResult == GameBase.TLoginResult.lrSuccess;
                if( callback != null )
                {
                    callback( isSucc );
                }

                if( !isSucc )
                {
                    DisconnectChatServer( false );
                }
            }, null, null );

            // Must be assigned before the RegisterMsg calls below, because they register their
            // handlers on m_chatComm.
            m_chatComm = comm;
            m_chatModelController.SetDataSender( comm );
            RegisterMsg( typeof( Chat.Responses.ConsortiaChat ) );
            RegisterMsg( typeof( Chat.Responses.ChatInHall ) );
            // TeamLeaguerInfo parses the reply to QueryOnlineInfo.
            RegisterMsg( typeof( TeamLeaguerInfo ) );

            comm.connectComm( host, port );

            // EnterHall reaches the model immediately after connectComm is called, without waiting
            // for the login result.
            m_chatModelController.EnterHall( new Common.GameModelEvents.EnterHall(), 0 );
        }

        public void DisconnectChatServer( bool clearCache )
        {
            if( m_chatComm != null )
            {
                m_chatComm.closeComm();
                m_chatComm = null;
            }

            // Detaches the queue before dropping the controller, so the next
            // CreateChatModelController builds a new one. The app-quit handler passes true;
            // reconnects pass false.
            if( clearCache && m_chatModelController != null )
            {
                m_chatModelController.ModelQueue = null;
                m_chatModelController = null;
            }
        }

        public void QueryOnlineInfo()
        {
            // Asks for the online members of the player's own team. The reply, headed
            // <sh_Consortia_Leaguer>, is parsed by TeamLeaguerInfo.
            m_chatComm.sendData( new List<string> { "<ch_Consortia_Leaguer>", TeamComm.SelfUserName, TeamComm.SelfTeamName } );
        }

        public void InitChatView( bool sendHistory )
        {
            if( m_chatModelController != null )
            {
                m_chatModelController.InitChatView( sendHistory, false );
            }
        }

        private void RegisterMsg(Type msgType)
        {
            // Each registration captures its own msgType. The handler turns the raw string list
            // into that type through CommHelper.Parse and queues the result.
            m_chatComm.RegisterMsgAfterInitComm( CommHelper.FetchHeader( msgType ), ( strlist, time ) => {
                var msg = CommHelper.Parse( msgType, strlist, time );

                PushToModel( msg );
            } );
        }

        private void PushToModel<T>(T msg)
        {
            ModelQueue.PushMsg( msg );
        }

        private void HandleConnectError( ErrorMsg msg)
        {
            PushToModel( new ChatConnectError { ErrorMsg = msg.info } );
        }

        /// <summary>
        /// Order of the login frame: header tag, user name, password MD5, client version, the HALL
        /// sign, device info, then a trailing "0".
        /// </summary>
        private static List<string> formatLoginInfos(TLoginInfo info)
        {
            return new List<string>() { "<ch_Logon>",
                                info.userName,
                                info.PasswordMD5,
                                "1.0", // 客户端GameServer版本
                                                            csSign, SystemAPI.getDeviceInfos() , "0" };
        }
    }

    [EventQueueMessage( "", "game", Channel = "chat" )]
    public class ChatConnectError
    {
        public string ErrorMsg;
    }

    /// <summary>
    /// Pushed on ModelQueue in reply to QueryOnlineInfo.
    /// </summary>
    [EventQueueMessage( "", "game", Channel = "chat" )]
    [CommHeader( "<sh_Consortia_Leaguer>" )]
    public class TeamLeaguerInfo : IResponse
    {
        public string TeamName;
        public Chat.OnlineUserInfo[] OnlineUsers;

        /// <summary>
        /// Index 2 holds the team name, and each element from index 3 onward is one member made of
        /// three comma-separated parts; index 1 is not read. For example, with
        /// ["&lt;sh_Consortia_Leaguer&gt;", x, "Red", "a,b,c", "d,e"], OnlineUsers gets two slots.
        /// The first slot is filled; the second stays null and an error is logged, because "d,e"
        /// splits into two parts.
        /// </summary>
        public void Parse(List<string> strList, long ticks)
        {
            if( strList.Count > 2 )
            {
                TeamName = strList[2];
            }

            if( strList.Count > 3 )
            {
                strList[3].Split( new[] { ';' }, StringSplitOptions.RemoveEmptyEntries );
            }

            var onlineCount = strList.Count - 3;
            OnlineUsers = new Chat.OnlineUserInfo[onlineCount];
            for( var i = 3; i < strList.Count; ++i )
            {
                var userInfo = strList[i].Split( new[] { ',' } );
                if( userInfo.Length != 3 )
                {
                    DebugWrapper.LogErrorFormat( "#Chat#Parse Leaguer Error!" );
                    continue;
                }

                OnlineUsers[i - 3] = new Chat.OnlineUserInfo( userInfo[0], userInfo[1], userInfo[2] );
            }
        }
    }

    [CommHeader( "<sh_Logon>" )]
    struct LoginResult : IResponse
    {
        public TLoginResult m_LoginResult;
        public int m_ChatInterval_Ms;
        public int m_MaxChatCount;
        public string m_ServerVersion;

        /// <summary>
        /// strList[1] is the status and is compared case-insensitively. Only "success" reads
        /// indexes 3 to 5 (index 2 is skipped). A status matching no case leaves m_LoginResult at
        /// the enum's default value.
        /// </summary>
        public void Parse( List<string> strList, long ticks )
        {
            switch( strList[1].ToLower() )
            {
                case "success":
                    m_ChatInterval_Ms = int.Parse( strList[3] );
                    m_MaxChatCount = int.Parse( strList[4] );
                    m_ServerVersion = strList[5];
                    m_LoginResult = TLoginResult.lrSuccess;
                    break;
                case "resetpassword":
                    m_LoginResult = TLoginResult.lrMustResetPassword;
                    break;
                case "unregister":
                    m_LoginResult = TLoginResult.lrUnregister;
                    break;
                case "create_avatar":
                    m_LoginResult = TLoginResult.lrEmptyAvatar;
                    break;
            }
        }
    }

    [CommHeader( "<s_Error>" )]
    struct ErrorMsg : IResponse
    {
        public string info;

        /// <summary>
        /// Keeps the text after the header element, built by strListToString starting at index 1.
        /// </summary>
        public void Parse( List<string> strList, long ticks )
        {
            info = GameBaseFuncs.strListToString( strList, 1, "" );
        }
    }
}
