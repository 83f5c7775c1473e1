/*
 * PlayerFlagData pairs a flag with a number, and PlayerBalanceSecondView fills one seat's panel on
 * the second balance screen. Show activates the panel, passes the flags and balance lines to their
 * managers, and picks the background by win state. It then shows the player model from before the
 * balance with the info changes, and points the look-at tool and the world-space canvas at the
 * current main camera. Only the local seat keeps money, level and the extra info changes.
 */
using System;
using Components.Avatar;
using Components.Balance;
using Components.Cam;
using Components.PlayerInfo;
using Components.ReconnectionCheck.NewUI;
using Components.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Components.PerspectiveBalance
{
    [Serializable]
    public class PlayerFlagData
    {
        public PlayerFlag flag;
        public long num;

        /// <summary>
        /// Entries created from a flag alone keep num at zero.
        /// </summary>
        public PlayerFlagData(PlayerFlag flag)
        {
            this.flag = flag;
        }

        public PlayerFlagData(PlayerFlag flag, long num)
        {
            this.flag = flag;
            this.num = num;
        }
    }

    public class PlayerBalanceSecondView : MonoBehaviour
    {
        [SerializeField]
        private PlayerPanelView playerPanelView;

        [SerializeField]
        private PlayerFlagDataViewManager playerFlagViewManager;

        [SerializeField]
        private BalanceItemViewManager balanceItemViewManager;

        [SerializeField]
        private PlayerInfoChangesView playerInfoChangesView;

        [SerializeField]
        private BackgroundUpdater backgroundUpdater;

        public Transform FlyAnimAnchor;

        [Header("UI需朝向镜头")]
        [SerializeField]
        private Canvas uiCanvas;
        [SerializeField]
        private LookAtCameraTool lookAtTool;

        public void Show(PlayerBalanceSecondModel playerBalanceSecondModel)
        {
            gameObject.SetActive(true);
            playerFlagViewManager.Show(playerBalanceSecondModel.playerFlagDatas);
            balanceItemViewManager.Show(playerBalanceSecondModel.balanceItems);
            backgroundUpdater.UpdateBackground(playerBalanceSecondModel.isWon);
            SetPlayerInfo(playerBalanceSecondModel);

            var camera = SingletonSceneMonoBehaviour<CameraManager>.FindInstance?.CurrentMainCamera;
            // Camera setup is skipped when there is no camera manager, no main camera or no
            // look-at tool; the canvas is optional.
            if (camera != null && lookAtTool != null)
            {
                lookAtTool.cameraTrans = camera.transform;
                if(uiCanvas != null)
                {
                    uiCanvas.worldCamera = camera;
                }
            }
        }

        public void SetPlayerInfo(PlayerBalanceSecondModel playerBalanceSecondModel)
        {
            playerPanelView.Show(playerBalanceSecondModel.playerModelBeforeBalance);

            // Seats other than SELF hide money and level, and the same flag limits what the
            // info-changes view shows.
            var showExtra = playerBalanceSecondModel.seat == GameBase.TSeatType.SELF;
            if (!showExtra)
            {
                playerPanelView.HideMoney();
                playerPanelView.HideLevel();
            }

            playerInfoChangesView.Show(playerBalanceSecondModel.playerInfoChangesModel, showExtra);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Reset()
        {
            // Only the info-changes view is reset; the other parts are filled again on the next
            // Show.
            playerInfoChangesView.Reset();
        }
    }
}
