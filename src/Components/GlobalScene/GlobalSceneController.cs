/*
 * Builds and wires the global scene's sub-controllers for props, the store, friends and letters,
 * guides, reports, server events and sharing. Init creates them in dependency order and passes
 * each shared instance through object initializers. Reference cycles are closed by assigning
 * back-pointers once both sides exist. Two SeqQueue instances are made on the base class's pub:
 * msgQueue is shared by the task list and new-prop message controllers, while the server event
 * controller gets its own. Hyperlink openers are registered last, once the controllers they route
 * into exist.
 */
using Common;
using Components.GameEntrance;
using Components.GamePropsStore.Scripts.Ctrler;
using Components.GuardSchedule;
using Components.HomeScene;
using Components.HyperlinkOpeners;
using Components.Prop;
using Components.Prop.Extension;
using Components.RewardPreview;
using Components.ServerEvent;
using Components.Share;
using Components.User;
using Components.UserReport;
using DG.Tweening;
using GameAnalyticsSDK;
using Nornerio.Bamboo.Hyperlink.Types;
using Nornerio.Bamboo.PubSub;
using Nornerio.Bamboo.Storage;
using Models;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;

namespace Components.GlobalScene
{
    public class GlobalSceneController : QueuedModelingViewController
    {
        /// <summary>
        /// Assigned in Init from the package controller's own Init chain; outside code can only
        /// read it.
        /// </summary>
        public FastPropPackageCtrler packageCtrler { get; private set; }
        public GameEntranceCtrler gameEntranceCtrler;
        public UserCtrler userCtrler;
        private PropPreProcessCtrler propPreProcessCtrler;
        private PropUseCtrler propUseCtrler;
        private PropRecycleCtrler propRecycleCtrler;
        private PropTransferCtrler propTransferCtrler;
        private ShareRedPacketPropCtrler propRedPacketCtrler;
        private GuideCtrler _guideCtrler;
        private PropStoreCtrler _propStoreCtrler;
        /// <summary>
        /// These getters expose controllers built in Init and return null until Init has run.
        /// </summary>
        public PropStoreCtrler PropStoreCtrler => _propStoreCtrler;
        public ThemeAvatarCamCtrler _themeAvatarCamCtrler;
        private FriendsViewCtrler _friendsViewCtrler;
        public FriendsViewCtrler FriendsViewCtrler => _friendsViewCtrler;
        private UserReportCtrler _userReportCtrler;
        public UserReportCtrler UserReportCtrler => _userReportCtrler;
        public TaskListCtrler taskListCtrler { get; private set; }
        private GameRecordCtrler _gameRecordCtrler;
        public GameRecordCtrler GameRecordCtrler => _gameRecordCtrler;
        private PropLetterCtrler _propLetterCtrler;
        public PropLetterCtrler PropLetterCtrler => _propLetterCtrler;
        private PropBroadcastCtrler propBroadcastCtrler;
        private HaloController _haloController;
        private RewardPreviewCtrler rewardPreviewCtrler;
        private PropWinWinGuideCtrler _winGuideCtrler;
        private ServerEventController _serverEventController;
        /// <summary>
        /// Public and writable, unlike the other exposed controllers; it is set at the end of Init.
        /// </summary>
        public ShareScreenShotCntrler ShareScreenShotCntrler;
        
        
        //Queued View消息队列
        private SeqQueue msgQueue;

        /// <summary>
        /// The pub-sub goes to the base class; nothing else is created here, so every controller
        /// field stays null until Init.
        /// </summary>
        public GlobalSceneController(PubSub pubSub) : base(pubSub)
        {
            
        }

        public override void Init()
        {
            // Created first because taskListCtrler and the new-prop message controller take it.
            msgQueue = new SeqQueue(pub);
            //setting entrance
            gameEntranceCtrler = new GameEntranceCtrler() { parent = this }.Init(SceneLoader.Instance);
            //userinfo
            userCtrler = new UserCtrler() { parent = this };
            //prop
            propPreProcessCtrler = new PropPreProcessCtrler()
            {
                parent = this
            };
            // The letter controller is built before the friends controller so it can be injected
            // as LetterCtrler; the reverse link is set right after.
            _propLetterCtrler = new PropLetterCtrler()
            {
                parent = this
            };
            _friendsViewCtrler = new FriendsViewCtrler()
            {
                parent = this,
                LetterCtrler = _propLetterCtrler
            }.Init();
            // Closes the letter/friends cycle; without this the letter controller's
            // FriendsViewCtrler stays null.
            _propLetterCtrler.FriendsViewCtrler = _friendsViewCtrler;
            propTransferCtrler = new PropTransferCtrler()
            {
                parent = this
            };
            // Built before propUseCtrler, which takes it; its fastPropPackageCtrler link can only
            // be set once the package controller exists.
            _winGuideCtrler = new PropWinWinGuideCtrler()
            {
                parent = this,
                friendsListViewCtrler = _friendsViewCtrler,
                propTransferCtrler = propTransferCtrler,
            };
            propUseCtrler = new PropUseCtrler()
            {
                parent = this,
                preProcessCtrler = propPreProcessCtrler,
                propWinWinGuideCtrler = _winGuideCtrler
            };

            propRecycleCtrler = new PropRecycleCtrler()
            {
                parent = this,
                preProcessCtrler = propPreProcessCtrler,
            };
            propRedPacketCtrler = new ShareRedPacketPropCtrler()
            {
                parent = this
            };
            // Takes the shared queue instead of a parent.
            taskListCtrler = new TaskListCtrler()
            {
                msgQueue = msgQueue
            }.Init();
            // Works on the global data center alone and is shared with the store controller below.
            _guideCtrler = new GuideCtrler(App.database);
            rewardPreviewCtrler = new RewardPreviewCtrler() {parent = this};

            // Receives its collaborators as constructor arguments instead of a parent field, so
            // the guide and reward preview controllers must already exist.
            _propStoreCtrler = new PropStoreCtrler(
                this,
                userCtrler,
                App.database,
                App.dataUpdater,
                _guideCtrler, rewardPreviewCtrler
            );

            _themeAvatarCamCtrler = new ThemeAvatarCamCtrler()
            {
                parent = this
            }.Init();
            // Created after every controller it references; friendsListViewCtrler and
            // friendsViewCtrler both get the same friends controller.
            packageCtrler = new FastPropPackageCtrler()
            {
                parent = this,
                propUseCtrler = propUseCtrler,
                propRecycleCtrler = propRecycleCtrler,
                userCtrler = userCtrler,
                propTransferCtrler = propTransferCtrler,
                propRedPacketCtrler = propRedPacketCtrler,
                TaskListCtrler = taskListCtrler,
                gameEntranceCtrler = gameEntranceCtrler,
                PropStoreCtrler = _propStoreCtrler,
                friendsListViewCtrler = _friendsViewCtrler,
                rewardPreviewCtrler = rewardPreviewCtrler,
                PropWinWinGuideCtrler = _winGuideCtrler,
                friendsViewCtrler = _friendsViewCtrler
            }.Init();
            // Back-link for the win-win guide, possible only now that packageCtrler exists.
            _winGuideCtrler.fastPropPackageCtrler = packageCtrler;

            // Hands the package's highlighted props to the store as guide targets, read after the
            // package's Init has run.
            _propStoreCtrler.GuidePropIds = packageCtrler.HighLightProps;
            // Built and initialised without keeping a reference in this class.
            new NewPropMsgCtrler()
            {
                parent = this,
                propUseCtrler = propUseCtrler,
                userCtrler = userCtrler,
                packageCtrler = packageCtrler,
                msgQueue = msgQueue,
                gameEntranceCtrler = gameEntranceCtrler,
                TaskListCtrler = taskListCtrler,
                friendsViewCtrler = _friendsViewCtrler,
            }.Init();

            propBroadcastCtrler = new PropBroadcastCtrler()
            {
                parent = this
            }.Init();
            _haloController = new HaloController() {parent = this}.Init();
            // Gets a separate SeqQueue on the same pub, so its messages are not ordered with those
            // in msgQueue.
            _serverEventController = new ServerEventController(App.database, App.dataUpdater, new SeqQueue(pub));
            
            //User Report
            _userReportCtrler = new UserReportCtrler() {parent = this}.Init();

            //记战绩
            _gameRecordCtrler = new GameRecordCtrler()
            {
                parent = this,
                FriendsViewCtrler = _friendsViewCtrler
            };

            // Each opener is bound to the controller that handles its kind of link, so all of them
            // are registered only after those controllers are built.
            App.openerHub.RegisterOpener(new SeedHyperlinkOpener(_propStoreCtrler, App.dataUpdater));
            App.openerHub.RegisterOpener(new SeedStoreHyperlinkOpener(_propStoreCtrler, App.dataUpdater));
            App.openerHub.RegisterOpener(new PropHyperlinkOpener(packageCtrler, App.dataUpdater));
            App.openerHub.RegisterOpener(new PropPackageHyperlinkOpener(packageCtrler, App.dataUpdater));
            App.openerHub.RegisterOpener(new RecordHyperlinkOpener(_gameRecordCtrler, App.viewModelPubsub));
            App.openerHub.RegisterOpener(new MessageSenderHyperlinkOpener(_friendsViewCtrler));
            App.openerHub.RegisterOpener(new MessageContentsHyperlinkOpener(_propLetterCtrler));

            //游戏分享
            ShareScreenShotCntrler = new ShareScreenShotCntrler() {parent = this}.Init();
        }
    }

}
