/*
 * Keeps one view controller per scene type, keyed by the enum's name, and all of them share the
 * PubSub created with the hub. GetOrCreateSceneController builds a missing controller through
 * CreateSceneController, stores it and calls Init, with IsLoading true during that window.
 * GetSceneController only looks up, and DestroySceneController disposes and removes. For the room
 * scene, the current game sign selects the adapter type. The adapter receives a list of optional
 * model controllers, each added only if its IsSupport check passes.
 */
using System;
using System.Collections.Generic;
using Common.GameModel;
using Common.GameModel.ServerLimit;
using Components.GlobalScene;
using Components.HomeScene;
using Components.ServerEvent;
using Components.UserStoreInfo;
using Nornerio.Bamboo.PubSub;

namespace Components
{
    public class ControllerHub
    {
        /// <summary>
        /// Handed to every controller this hub creates, so they all publish on the same bus.
        /// </summary>
        public PubSub vmPubsub { get; }

        /// <summary>
        /// True while a scene controller is being built and initialised.
        /// </summary>
        public bool IsLoading { get; private set; }

        /// <summary>
        /// Keyed by SceneType.ToString(), so each scene type holds at most one controller.
        /// </summary>
        private readonly Dictionary<String, IModelingViewController> mViewControllers =
            new Dictionary<String, IModelingViewController>();

        public ControllerHub()
        {
            vmPubsub = new PubSub();
        }

        public IModelingViewController GetOrCreateSceneController(SceneType sceneType)
        {
            String strSceneType = sceneType.ToString();
            // Only a missing entry triggers creation; an existing controller is returned without
            // calling Init again.
            if (mViewControllers.TryGetValue(strSceneType, out IModelingViewController controller) == false)
            {
                IsLoading = true;
                // The finally block resets IsLoading even when creation or Init throws.
                try
                {
                    controller = CreateSceneController(sceneType);
                    // A null result, from an unhandled scene type or game sign, is not cached, so
                    // every call for it returns null and tries again.
                    if (controller != null)
                    {
                        // The controller is stored before Init runs, so GetSceneController can
                        // already find it during Init, and the entry stays if Init throws.
                        mViewControllers.Add(strSceneType, controller);
                        controller.Init();
                    }
                }
                finally
                {
                    IsLoading = false;
                }
            }

            return controller;
        }

        public IModelingViewController GetSceneController(SceneType sceneType)
        {
            mViewControllers.TryGetValue(sceneType.ToString(), out IModelingViewController ret);
            return ret;
        }

        /// <summary>
        /// Returns null for scene types not listed, and for a room scene whose game sign matches no
        /// case.
        /// </summary>
        private IModelingViewController CreateSceneController(SceneType sceneType)
        {
            switch (sceneType)
            {
                case SceneType.Home:
                    return new HomeSceneController(vmPubsub);
                case SceneType.GlobalDefault:
                    return new GlobalSceneController(vmPubsub);
                case SceneType.RoomScene:
                    // Models are added in this order: speed mode, server limit, user store info,
                    // prop event. Each is added only when its IsSupport check passes for the
                    // current game sign and room type.
                    List<Common.GameModelControllerBase> gameModels = new List<Common.GameModelControllerBase>();
                    var roomType = Common.AppController.Instance.EnterRoomType;
                    var gameSign = Common.AppController.GameSign;
                    if (Common.SpeedMode.SpeedModeModelController.IsSupport(gameSign, roomType))
                    {
                        gameModels.Add(new Common.SpeedMode.SpeedModeModelController(roomType));
                    }
                    if (ServerLimitModelController.IsSupport(gameSign, roomType))
                    {
                        gameModels.Add(new ServerLimitModelController());
                    }
                    if (UserStoreInfoModelController.IsSupport(gameSign, roomType))
                    {
                        gameModels.Add(new UserStoreInfoModelController());
                    }

                    // This support check also takes the replay flag.
                    if (PropEventModelController.IsSupport(gameSign, roomType, Common.AppController.Instance.IsReplay))
                    {
                        gameModels.Add(new PropEventModelController());
                    }

                    // Several signs share one adapter; for example, "3DPDK" and "3DPDK15" both get
                    // the PDK room controller with the same model list.
                    switch (gameSign)
                    {
                        case "3DPHZ":
                        case "3DHGW":
                        case "3DBYZP":
                        {
                            return new Common.RoomControllerAdapter<Common.ZiPaiRoomController, PHZ.PHZRoomComm, PHZ.PHZRoomCommData>(
                                vmPubsub, gameModels);
                        }

                        case "3DPDK":
                        case "3DPDK15":
                        {
                            return new Common.RoomControllerAdapter<PDK.PDKRoomController, PDK.PDKRoomComm, PDK.PDKRoomData>(
                                vmPubsub, gameModels);
                        }

                        case "3DSDH":
                        case "3DEDH":
                        case "3DEQW":
                        case "3DSREQW":
                        {
                            return new Common.RoomControllerAdapter<SDH.SDHRoomController, SDH.Comm.SDHRoomComm, SDH.SDHRoomData>(
                                vmPubsub, gameModels);
                        }

                        case "3DNCGZ":
                        {
                            return new Common.RoomControllerAdapter<NCGZ.NCGZRoomController, NCGZ.Comm.NCGZRoomComm, NCGZ.NCGZRoomData>(
                                vmPubsub, gameModels);
                        }

                        case "3DSITUAN":
                        {
                            return new Common.RoomControllerAdapter<SITUAN.SITUANRoomController, SITUAN.Comm.SITUANRoomComm, SITUAN.SITUANRoomData>(
                                vmPubsub, gameModels);
                        }

                        case "3DDDZ":
                        {
                            return new Common.RoomControllerAdapter<DDZ.DDZRoomController, DDZ.DDZRoomComm, DDZ.DDZRoomData>(
                                vmPubsub, gameModels);
                        }
	                    case "3DCSMJ":
							return new Common.RoomControllerAdapter<CSMJ.Logic.CSMJRoomController, CSMJ.Logic.CSMJRoomComm, CSMJ.Logic.CSMJRoomData>(
								vmPubsub, gameModels);
	                    case "3DMITEDEX":
	                    case "3DHZZZMJ":
		                    return new Common.RoomControllerAdapter<MITEDEX.MITEDEXRoomController, MITEDEX.Comm.MITEDEXRoomComm, MITEDEX.MITEDEXRoomData>(
			                    vmPubsub, gameModels);
						case "3DNCMJ":
							return new Common.RoomControllerAdapter<NCMJ.NCMJRoomController, NCMJ.Comm.NCMJRoomComm, NCMJ.NCMJRoomData>
                            (
								vmPubsub, gameModels);
                    }

                    // An unmatched game sign falls through to the null return below.
                    break;
            }

            return null;
        }

        /// <summary>
        /// Does nothing when no controller is stored for the type; Dispose runs before the entry is
        /// removed.
        /// </summary>
        public void DestroySceneController(SceneType sceneType)
        {
            String strSceneType = sceneType.ToString();
            if (mViewControllers.TryGetValue(strSceneType, out IModelingViewController controller))
            {
                controller.Dispose();
                mViewControllers.Remove(strSceneType);
            }
        }
    }
}
