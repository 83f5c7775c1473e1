/*
 * Shows a user's avatar in a 3D portrait: on first Show it instantiates one AvatarPlayer under a
 * shared root, gives it a position from a placer shared by every renderer, then refreshes it with
 * the user's sex and avatar items and points the display at the chosen point of interest. Destroy
 * clears and destroys the player.
 */
using Components.Avatar;
using Components.UI;
using Components.UI.PlayerList;
using Nornerio.Bamboo.Prop.Data;
using UnityEngine;
using XUI;
using AvatarItemType = Nornerio.Bamboo.Prop.Data.Enums.AvatarItemType;
using Components.User;

namespace Components.PlayerList
{
    public class PortraitRenderer : MonoBehaviour, IPortraitRenderer
    {
        /// <summary>
        /// Hands out positions on a grid inside a box around basePos, stepping by safeArea on x,
        /// then y, then z, and wrapping back when an axis passes the box.
        /// </summary>
        class CharacterPlacer
        {
            private static readonly Vector3 limit = new Vector3(1000, 1000, 1000);
            private Vector3 safeArea;
            private Bounds border;
            private Vector3 curPos;

            public CharacterPlacer(Vector3 safeArea, Vector3 basePos)
            {
                this.safeArea = safeArea;
                border.center = basePos;
                border.extents = limit;
                curPos = border.min;
            }

            public Vector3 GetPlace()
            {
                // With safeArea 20 and base 5000 the box spans 4000 to 6000, so the first place is
                // (4020, 4000, 4000); once x passes 6000 it resets to 4000 and y rises by 20.
                curPos.x += safeArea.x;
                if (curPos.x > border.max.x)
                {
                    curPos.x = border.min.x;
                    curPos.y += safeArea.y;
                    if (curPos.y > border.max.y)
                    {
                        curPos.y = border.min.y;
                        curPos.z += safeArea.z;
                        if (curPos.z > border.max.z)
                        {
                            curPos.z = border.min.z;
                        }
                    }
                }
                return curPos;
            }
        }

        /// <summary>
        /// Static, so every renderer draws from one sequence and gets a separate slot until the
        /// sequence wraps.
        /// </summary>
        static CharacterPlacer sChrPlacer = new CharacterPlacer(Vector3.one*20, Vector3.one* 5000);
        private UserPropInfo _cacheInfo;

        static Transform sChrRoot;
        static Transform ChrRoot
        {
            get
            {
                if (sChrRoot != null) return sChrRoot;

                sChrRoot = new GameObject("PortraitAvatarsRoot").transform;
                // Keeps the root, and the avatars under it, across scene loads.
                DontDestroyOnLoad(sChrRoot);
                return sChrRoot;
            }
        }
        private Avatar.AvatarPlayer _cachePlayer = null;

        [SerializeField] private AvatarPlayer playerPrefab;

        [SerializeField] private UI3DRenderer display;

        [SerializeField] private AvatarPoi.Interest followPoi;

        public void Show(UserPropInfo info)
        {
            // Reference comparison: showing the same info object again does nothing.
            if (info == _cacheInfo) return;
            _cacheInfo = info;

#region CheckInit

            // ---------- INIT STEP -----------
            if (_cachePlayer == null)
            {
                _cachePlayer = Instantiate(playerPrefab, ChrRoot);
                // Clears listeners carried by the instance so only the renderer setup below runs
                // on spawn.
                _cachePlayer.OnSpawnComplete.RemoveAllListeners();
                // 配置Renderer的属性
                _cachePlayer.OnSpawnComplete.AddListener((_, chr, __) =>
                {
                    var renderer = chr.GetComponent<SkinnedMeshRenderer>();
                    SetRendererProperties(renderer);
                });
                // Placed once at creation; later Show calls reuse the same slot.
                _cachePlayer.transform.position = sChrPlacer.GetPlace();
            }
#endregion

            _cachePlayer.Refresh(info.GetSex(), info.GetAvatarItemSet(App.database), true);
            display.runtimeTargetObj = _cachePlayer.poi[followPoi];
        }

        /// <summary>
        /// Assumes Show has already created the player.
        /// </summary>
        public void Destroy()
        {
            display.runtimeTargetObj = null;
            _cachePlayer.Clear();
            Destroy(_cachePlayer.gameObject);

        }

        /// <summary>
        /// Turns off light probes for each skinned mesh the player spawns.
        /// </summary>
        private void SetRendererProperties(SkinnedMeshRenderer renderer)
        {
            renderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
        }
    }
}
