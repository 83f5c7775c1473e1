/*
 * Builds and places the player info panels. A PlayerSeatModel first takes the panel-to-angle-seat
 * table from the config. It then spawns one panel per player from that angle's prefab, anchors it
 * at its fully visible position and stores it in the shared PlayerViewHub. It also initialises
 * every sub-view under the sub-view root. Later PlayerViewTogglerModel updates move a single panel
 * to the position for another view type, with or without a tween. These updates depend on the
 * table and panels built by the first call.
 */
using DG.Tweening;
using System;
using UnityEngine;
using Common.GameModel.View;
using Cheers;
using Common;
using Common.GameModel;
using GameBase;
using Components.Cinematics;
using Components.PlayerInfo;
using Components.UI;

namespace Components.PlayerInfo
{
    public class PlayerInfosInitView : ModelingViewInTime<PlayerSeatModel, PlayerViewTogglerModel>
    {
        private PlayerViewHub m_PlayerViewHub
        {
            get
            {
                return PlayerViewHub.Instance;
            }
        }
        [SerializeField]
        private Transform m_PlayerInfoSubViewsRoot;
        [SerializeField]
        private readonly float animTime = 0.5f;
        [SerializeField]
        private GameIntroView m_GameIntroView;
        [SerializeField]
        private PlayerSeatsConfig config;

        /// <summary>
        /// Maps panel index to angle seat. It is filled by the seat model update, so it must be set
        /// before any toggler model arrives.
        /// </summary>
        private int[] angleIdxLookupTabel;

        protected override void UpdateModel(PlayerSeatModel model, ref float timeTaken)
        {
            angleIdxLookupTabel = config.GetAngleSeats(model);
            CreatePlayerViews(model.playerCount);
        }

        protected override void UpdateModel(PlayerViewTogglerModel model, ref float timeTaken)
        {
            UpdatePlayerViewLayout(model);
        }

        private void CreatePlayerViews(int playerCount)
        {
            m_PlayerViewHub.panels = new PlayerPanelView[playerCount];
            m_GameIntroView.SecondaryGameObject = this.gameObject;
            for (int i = 0; i < playerCount; i++)
            {
                var sourceCfg = config.Get(angleIdxLookupTabel[i]);
                var instance = Instantiate(sourceCfg.prefab);
                // SetParent keeps world placement, so the local scale, rotation and position are
                // reset afterwards to start from the parent's frame.
                instance.transform.SetParent(this.transform);
                instance.transform.localScale = Vector3.one;
                instance.transform.localEulerAngles = Vector3.zero;
                instance.transform.localPosition = Vector3.zero;
                var rtran = instance.transform as RectTransform;
                // anchorType packs anchorMin in x,y and anchorMax in z,w.
                rtran.anchorMin = new Vector2(sourceCfg.anchorType.x, sourceCfg.anchorType.y);
                rtran.anchorMax = new Vector2(sourceCfg.anchorType.z, sourceCfg.anchorType.w);
                rtran.anchoredPosition3D = sourceCfg.GetAnchorPos(ViewType.FullyVisible);
                instance.avatarMgr = RoomPlayerAvatar.GetInstance(false);
                m_PlayerViewHub.panels[i] = instance;
            }
            // The true flag also finds inactive sub-views. Each one gets this transform, under
            // which the panels now sit, and the player count.
            IPlayerInfoSubView[] subView = m_PlayerInfoSubViewsRoot.GetComponentsInChildren<IPlayerInfoSubView>(true);
            foreach (var item in subView)
            {
                item.Init(transform, playerCount);
            }
        }

        private void UpdatePlayerViewLayout(PlayerViewTogglerModel model)
        {
            var rtran = m_PlayerViewHub.panels[model.index].transform as RectTransform;
            var pos = config.Get(angleIdxLookupTabel[model.index]).GetAnchorPos(model.viewType);
            // Tweens over animTime or jumps straight to the position.
            if (model.showAnim)
            {
                rtran.DOAnchorPos3D(pos, animTime);
            }
            else
            {
                rtran.anchoredPosition3D = pos;
            }
        }
    }
}
