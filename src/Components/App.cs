/*
 * Creates one shared, static set of application services. These cover data, pub/sub topics,
 * hyperlink openers, audio, Apple payment, version updates and world input. Init then wires them
 * together. Static fields initialise in the order they are written. Init must run once, after the
 * use cases have subscribed. It hooks login changes to the server event clients and the game
 * loader, and drives world selection from the app's update loop. It restores the saved sound and
 * music switches and saves later changes back to the archive. It also registers the JSON parsers,
 * EDN pull builders and one opener per hyperlink type.
 */
using System;
using System.Linq;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Parsers.JsonParser;
using Nornerio.Bamboo.Pull;
using Nornerio.Bamboo.ServerEvent;
using MoreMountains.NiceVibrations;
using UnityEngine;
using UniRx;
using Common;
using PokerGames.Common.Generic;
using GameBase;
using Nornerio.Bamboo.PubSub;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;
using Nornerio.Bamboo.Debug;

namespace Components
{
    using DataCenter;
    using ResourceDatabase;
    using UniReport;
    using Audio;
    using Hyperlink;
    using HyperlinkOpeners;
    using Parsers.Json;
    using User;

    using Pay;
    using Pay.AppleStore;
    using Update;

    using WorldInput;
    using Plugins.Utils;

    /// <summary>
    /// Define a global application wide access object here.
    /// When we access to a functionality, making it here is recommended.
    /// This makes the implementation detail transparent to the consumer.
    /// Consumer should always uses these instances, NEVER going deeper than one
    /// level. This approach allows us to inject any proper implementations.
    /// Remember to call Init() after all use cases are being subscribed.
    /// </summary>
    public static class App
    {
        #region instances

        #region data & user

        public readonly static GlobalDataCenter database = new GlobalDataCenter();

		public readonly static DataBaseUpdater dataUpdater = new DataBaseUpdater();

        public readonly static GameArchive gameArchive = new GameArchive();

        public readonly static UniReport.UniReport uniReport = UniReport.UniReport.Instance;

        #endregion //    data

        #region view model

        public readonly static Nornerio.Bamboo.PubSub.PubSub Topics = new Nornerio.Bamboo.PubSub.PubSub();

        public readonly static GameLoader GameLoader = new GameLoader();

        #endregion //   view model

        #region hyperlink

        public readonly static HyperlinkOpenerHub openerHub = new HyperlinkOpenerHub();

        #endregion //   hyperlink

        #region audio

        public readonly static AudioPlayerHub audioPlayer = new AudioPlayerHub();

        #endregion //   audio

        #region pay
        public readonly static ApplePayCtrler applePayCtrler = new ApplePayCtrler();
		#endregion //   pay

		/// <summary>
		/// A lookup property, so each read goes to the current AppController singleton instead of a
		/// copy held at type load.
		/// </summary>
		static AppController appController { get { return AppController.Instance; } }
        static AudioDatabase audioDatabase { get { return AudioDatabase.Instance; } }

		#region update
		public readonly static UpdateController VersionUpdate = new UpdateController();
		#endregion
        #endregion //   instances
        /// <summary>
        ///Controller and PubQueue
        /// </summary>
        ///
        public readonly static ControllerHub controllerHub = new ControllerHub();
		/// <summary>
		/// Depends on controllerHub having been initialised first. Static initialisers run in
		/// textual order, so moving controllerHub below this line would make this read null.
		/// </summary>
		public readonly static PubSub viewModelPubsub = controllerHub.vmPubsub;
        /// <summary>
        /// A single queue on the view-model pub/sub, created once when the type loads and shared by
        /// all code that goes through App.
        /// </summary>
        public readonly static IPubQueue commonPubQueue = viewModelPubsub.AddPubQueue();

        public readonly static WorldSelector worldSelector = new WorldSelector();

        /// <summary>
        /// Call this after all use cases are being subscribed
        /// </summary>
        public static void Init()
        {
            // The updater gets the database before any login subscription, so it is bound before
            // the first LoginUserChanged event is handled.
            dataUpdater.Init(database);
            // Runs on every login-user change. Both server event clients are told first, then the
            // running game for the new user is opened.
            database.LoginUserChanged.Subscribe(user =>
            {
				Components.ServerEvent.ServerEventCommNew.LoginUserChange();
				Components.ServerEvent.ServerEventComm.LoginUserChange();
                GameLoader.OpenRunningGame(user);
            });

            worldSelector.Init();
            // Each tick of AppController's update loop forwards to the world selector. The time
            // argument is ignored.
            appController.OnUpdate += (time) => worldSelector.UpdateLoop();

            // The saved switches are applied before onSetAudioSourceOn is hooked up.
            audioPlayer.SetAudioGroupOn(AudioGroupType.AudioSource, gameArchive.isSoundOpened);
            audioPlayer.SetAudioGroupOn(AudioGroupType.MusicSource, gameArchive.isMusicOpened);
            // From here on, every toggle of an audio group is written back to gameArchive through
            // SaveAudioConfig.
            audioPlayer.onSetAudioSourceOn = SaveAudioConfig;

            // When a lookup matches several audio items, SelectAudioItem picks one according to
            // the avatar's gender.
            audioDatabase.Selector = SelectAudioItem;
            MMVibrationManager.onSetVibrationOn = SaveVibrationConfig;

            // Init global extensions

            JsonSmartParser.RegisterCustomParser<IHyperlink>(
                Nornerio.Bamboo.Hyperlink.Types.HyperlinkParser.ParseJson);
            openerHub.RegisterOpener<Nornerio.Bamboo.Hyperlink.Types.AudioHyperlink>(
                new Components.HyperlinkOpeners.AudioHyperlinkOpener(audioPlayer, audioDatabase));

            // Kept in the public GameHyperlinkOpener property, so that property stays null until
            // Init has run.
            GameHyperlinkOpener = new GameHyperlinkOpener(
                GameLoader, viewModelPubsub, Topics, dataUpdater);
            openerHub.RegisterOpener<Nornerio.Bamboo.Hyperlink.Types.GameHyperlink>(GameHyperlinkOpener);
            openerHub.RegisterOpener<Nornerio.Bamboo.Hyperlink.Types.TextHyperlink>(
                new Components.HyperlinkOpeners.TextHyperlinkOpener(viewModelPubsub));
            openerHub.RegisterOpener<ServerListHyperlink>(new ServerListLinkOpener(Topics, viewModelPubsub));
            openerHub.RegisterOpener<Nornerio.Bamboo.Hyperlink.Types.GameSkillHyperlink>(
                new Components.HyperlinkOpeners.GameSkillHyperlinkOpener(viewModelPubsub));
            openerHub.RegisterOpener<Nornerio.Bamboo.Hyperlink.Types.UrlHyperlink>(
                new Components.HyperlinkOpeners.UrlLinkOpener());

			// The controller is built only for its constructor's work with Topics. No reference to
			// it is kept here.
			new ServerListLinkOpenerController(Topics);

			EdnHelper.RegisterCustomPullBuilder<IHyperlink>(
                Nornerio.Bamboo.Hyperlink.Types.HyperlinkPullBuilder.BuildEdnPullContent);

            JsonSmartParser.RegisterCustomParser<IServerEvent>(
                ServerEventParser.ParseJson);

            EdnHelper.RegisterCustomPullBuilder<IUserItemSeed>(
                () => ExtendUserItemSeedHelper.EdnPullContent);

            JsonSmartParser.RegisterCustomParser<IUserItemSeed>(
                ExtendUserItemSeedHelper.ParseJson);

            applePayCtrler.Init();

            // The shared debug logger is attached to the JSON parser and both pub/sub hubs only
            // when running in the editor.
            if (Application.isEditor)
            {
                var logger = new DebugLogger();
                JsonSmartParser.Logger = logger;
                viewModelPubsub.Logger = logger;
                Topics.Logger = logger;
            }

            // Unlike the loggers above, the SSE client gets a logger on every platform.
            Components.ServerEvent.SseClient.Logger = new DebugLogger();
        }

        static void SaveVibrationConfig(bool isOn)
        {
            gameArchive.isVibrationOpened = isOn;
        }

        /// <summary>
        /// Only the sound and music groups are persisted. Any other group type throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        static void SaveAudioConfig(AudioGroupType type, bool isOn)
        {
            switch (type)
            {
                case AudioGroupType.AudioSource:
                    gameArchive.isSoundOpened = isOn;
                    break;
                case AudioGroupType.MusicSource:
                    gameArchive.isMusicOpened = isOn;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("type", type, "never stored");
            }
        }

        /// <summary>
        /// For zero or one item, FirstOrDefault returns null or that item. Otherwise the first item
        /// tagged with the current avatar's gender wins, falling back to the first item. For
        /// example, with a female avatar and items [A, B(tag Gender_Female)], B is picked. With no
        /// tagged item, A is picked.
        /// </summary>
        static AudioItem SelectAudioItem(System.Collections.Generic.IEnumerable<AudioItem> items)
        {
            if (items.Count() <= 1)
                return items.FirstOrDefault();
            // select by gender
            var genderTag = database.GetCurrentAvatarGender() == TSex.sxMale ? "Gender_Male" : "Gender_Female";
            var item = items.FirstOrDefault(i => i.tags.Contains(genderTag));
            if (item == null)
                item = items.FirstOrDefault();
            return item;
        }
        public static GameHyperlinkOpener GameHyperlinkOpener { get; private set; }
    }
}
