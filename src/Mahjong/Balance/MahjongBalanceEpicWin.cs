/*
 * Plays the big-win phase of the mahjong balance. For each winning player marked isBigWin, it
 * builds a 3D copy of the winning hand, fills the winner panel and creates the win-type rows. It
 * then runs the camera shot and animates the hand and the panels together before moving to the
 * next winner. While its auto flags are set, Update keeps the hand easing toward a point in front
 * of the main camera. After the last winner, the next phase starts once, either from the delayed
 * Invoke or from an outside call to OnGotoNextPhase. End and HideWinHand undo the hand, light and
 * UI changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Cheers.Params;
using Cheers;
using Components.Balance;
using Common;
using Components.Cam;
using Components.UI;
using Components.UIAnimation;
using Components;
using Components.Avatar;
using Components.WinBalance3D;
using System.Linq;

namespace Mahjong.Balance
{
    public class MahjongBalanceEpicWin : MonoBehaviour, IBalancePhase<BalanceModel>
    {
        // --------------战胜类型转换----------------
        [System.Serializable]
        public class WinTypeName
        {
            /// <summary>
            /// key is compared with WinStyleInfo.raw; name is the text shown on the WinType row.
            /// </summary>
            public string key;
            public string name;
        }
        [SerializeField] protected WinTypeName[] m_WinTypeNames;
        // -------------------------------------------

        // ---------------大胜动画---------------
        private BalanceModel m_Model;
        private System.Action<BalanceModel> m_NextCallback;
        /// <summary>
        /// Seconds after the last winner before OnGotoNextPhase is called automatically by Invoke.
        /// </summary>
        [SerializeField] private float m_GotoNextPhaseWaitTime = 3f;
        /// <summary>
        /// Guards OnGotoNextPhase so that the next phase starts at most once per PlayCo run.
        /// </summary>
        private bool m_IsCanGotoNext;
        // ------------------------------

        [Header("大胜镜头运镜设置")]
        public EpicCamera epicCamera;
        [TooltipAttribute("每个大胜玩家的间隔")]
        public float intervalBetweenWinners = 1.0f;
        public float epicFarTime = 0.2f;

        [Header("胡牌手牌展示")]
        [SerializeField] private TileHand _winHand;
        public Vector3 winHandOffset = new Vector3(0.5f, 0.15f, 1.2f);
        public Vector3 winHandEulerAngles = new Vector3(-50f, 0f, 0f);
        public float winHandAnimTime = 1.0f;
        public float winHandSpeed = 5f;
        public float winHandAngularSpeed = 5f;

        [SerializeField] private Light _tileDirLight;
        public Vector3 tileDirLightEulerAngles = new Vector3(90f, 0f, 0f);

        [SerializeField] private Vector3 m_WinHandScale = new Vector3(1.3f, 1.3f, 1.3f);

        /// <summary>
        /// Light rotation saved by ShowWinHandCo so that HideWinHand can restore it; it stays null
        /// until the first show.
        /// </summary>
        private Quaternion? _tileDirLightRotation = null;

        /// <summary>
        /// ShowWinHandCo sets these flags and HideWinHand clears them. While set, Update eases the
        /// hand toward the camera-relative position and rotation.
        /// </summary>
        private bool _isWinHandAutoPos = false;
        private bool _isWinHandAutoRot = false;

        [Header("大胜玩家信息")]
        [SerializeField] private UIAnimationInOutPlaylist _winnerUI;
        [SerializeField] private PlayerPanelView _winnerInfo;

        [Header("大胜胡牌类型")]
        [SerializeField] protected Transform _winTypeRoot;
        [SerializeField] protected WinType _winTypePrefab;
        [SerializeField] protected float _showDelay = 0.5f;
        [SerializeField] protected float _rowInterval = 0.5f;
        private WinType[] _winTypeObjs;

        [SerializeField] private MJPlayerBalance _testBalance;

        public void Initialize()
        {
            HideWinHand();
            _winnerUI.gameObject.SetActive(false);
        }

        public void End()
        {
            epicCamera.ResetShot();
            HideWinHand();
            HideWinnerUI();
        }

        // 作为一个结算的phase运行
        public IEnumerator PlayCo(BalanceModel data, System.Action<BalanceModel> nextCallback)
        {
            m_Model = data;
            m_NextCallback = nextCallback;
            m_IsCanGotoNext = false;

            foreach (var item in data.playerBalances)
            {
                // 大胜
                if (item.isWinner && item.isBigWin)
                {
                    MakeEpicObjects(item);
                    yield return new WaitForEndOfFrame(); // 等待三维物体的计算结果
                    MahjongAudioSourceManager.Instance.PlayWinSfx();
                    PlayAvatarMotion((int)item.seat);
                    yield return epicCamera.PlayEpicShot(item.seat);
                    // The hand reveal starts epicFarTime after the camera shot and runs alongside
                    // the winner UI; the coroutine waits for both to finish.
                    yield return DOTween.Sequence().Join(ShowWinHandCo().SetDelay(epicFarTime)).Join(ShowWinnerUI()).WaitForCompletion();
                    MahjongAudioSourceManager.Instance.PlayWinSfx();
                    yield return new WaitForSeconds(intervalBetweenWinners); // 每个胜利玩家间的间隔

                    // The hand is cleared before the next winner so MakeWinHand can rebuild it
                    // from scratch.
                    HideWinHand();
                }
            }

            // The flag is raised right after scheduling. Both the timer and any outside call go
            // through the same guard in OnGotoNextPhase.
            Invoke("OnGotoNextPhase", m_GotoNextPhaseWaitTime);
            m_IsCanGotoNext = true;
        }

        private void PlayAvatarMotion(int seat)
        {
            // The seat number is used directly as the index into the room avatars.
            AvatarPlayer avatar = RoomPlayerAvatar.GetInstance(false).Avatars[seat];
            if (avatar != null && avatar.isValid)
            {
                avatar.PlayVictory();
            }
        }

        public void OnGotoNextPhase()
        {
            if (m_IsCanGotoNext)
            {
                m_IsCanGotoNext = false;
                // When the call comes from outside, CancelInvoke also drops the pending timer.
                m_NextCallback?.Invoke(m_Model);
                CancelInvoke();
            }
        }

        // =========================

        private void Update()
        {
            UpdateWinHandRTS();
        }

        private void MakeEpicObjects(MJPlayerBalance balance)
        {
            MakeWinHand(balance);
            MakeWinTypes(balance.winStyleInfos);
            SetWinnerInfo(balance);
        }

        private UnityEngine.Camera mainCam =>
            SingletonSceneMonoBehaviour<CameraManager>.FindInstance.CurrentMainCamera;

        private Vector3 winHandPos => mainCam.ViewportToWorldPoint(winHandOffset);
        private Quaternion winHandRot => mainCam.transform.rotation * Quaternion.Euler(winHandEulerAngles);

        private void MakeWinHand(MJPlayerBalance balance)
        {
            // Total tiles are the loose tiles plus every grouped tile, e.g. 11 loose codes and one
            // 3-tile group give 14.
            int tileCount = balance.handTileCodes.Length;
            foreach (var groupInfo in balance.handGroups)
                tileCount += groupInfo.tileCodes.Length;
            _winHand.tileCount = tileCount;
            _winHand.CreateHand();
            foreach (var item in balance.handGroups)
                _winHand.AddGroup(item.tileCodes, item.type);
            int i = 0;
            // Codes are assigned in UngroupedTiles order, so handTileCodes needs at least as many
            // entries as there are ungrouped tiles.
            foreach (var t in _winHand.UngroupedTiles)
            {
                t.Code = balance.handTileCodes[i];
                i++;
            }
            _winHand.SortAndArrange();
            // A zero scale keeps the hand invisible until ShowWinHandCo gives it its real scale.
            _winHand.transform.localScale = Vector3.zero;
        }

        private Tween ShowWinHandCo()
        {
            _isWinHandAutoPos = true;
            var handTF = _winHand.transform;
            var targetRot = winHandRot;

            _tileDirLightRotation = _tileDirLight.transform.rotation;
            _tileDirLight.transform.rotation = targetRot * Quaternion.Euler(tileDirLightEulerAngles);

            // The hand starts turned 90 degrees about the world up axis, and the tween rotates it
            // into targetRot.
            handTF.rotation = Quaternion.AngleAxis(-90f, Vector3.up) * targetRot;
            // Scale shrinks by 0.1 for each group beyond three. For example, five groups give 1.3
            // - 0.2 = 1.1 on each axis with the default scale; three or fewer groups keep the full
            // scale.
            handTF.localScale = m_WinHandScale - Vector3.one * Mathf.Max(_winHand.Groups.Count() - 3, 0) * 0.1f;

            // The tiles are copied into an array so the reveal coroutine works on a fixed set.
            // Auto-rotation is switched on only when the intro rotation completes, so the slerp in
            // Update does not fight the tween.
            var tiles = _winHand.tiles.ToArray();

            // 一个一个创建tile，做一个强发手牌的效果
            return DOTween.Sequence().AppendCallback(() => StartCoroutine(ShowTiles(tiles))).Join(
                handTF.DORotateQuaternion(targetRot, winHandAnimTime).OnComplete(() => _isWinHandAutoRot = true));
        }

        private IEnumerator ShowTiles(Tile[] tiles)
        {
            // All tiles are hidden first, then one is shown per frame in list order.
            TypeUtility.ForEach(tiles, t => t.transform.localScale = Vector3.zero);
            foreach (var tile in tiles)
            {
                tile.transform.localScale = Vector3.one;
                yield return null;
            }
        }

        private void UpdateWinHandRTS()
        {
            if (_isWinHandAutoPos)
            {
                // A lerp factor of deltaTime * speed moves a share of the remaining distance each
                // frame, about 8% at 60 fps with speed 5. This makes the hand ease in and keep
                // following a moving camera.
                _winHand.transform.position = Vector3.Lerp(_winHand.transform.position, winHandPos,
                    Time.deltaTime * winHandSpeed);
            }
            if (_isWinHandAutoRot)
            {
                _winHand.transform.rotation = Quaternion.Slerp(_winHand.transform.rotation, winHandRot,
                    Time.deltaTime * winHandAngularSpeed);
            }
        }

        private void HideWinHand()
        {
            // Restores the rotation saved by the latest ShowWinHandCo; before any show there is
            // nothing to restore.
            if (_tileDirLightRotation != null)
                _tileDirLight.transform.rotation = _tileDirLightRotation.Value;
            _winHand.Clear();
            _isWinHandAutoPos = false;
            _isWinHandAutoRot = false;
        }

        /// <summary>
        /// Adding the instance id to the tween id keeps tweens of different instances apart, so
        /// Kill affects only this object's winner UI.
        /// </summary>
        private string WINNER_UI_ID => this.GetInstanceID() + "winnerUI";
        public PlayerPanelView WinnerInfo { get => _winnerInfo; set => _winnerInfo = value; }

        private Tween ShowWinnerUI()
        {
            // Killing by id first stops any running show or hide on this UI before the new
            // sequence starts.
            DOTween.Kill(WINNER_UI_ID);
            _winnerUI.gameObject.SetActive(true);
            var s = DOTween.Sequence().SetId(WINNER_UI_ID)
                .OnStart(() => WinnerInfo.gameObject.SetActive(true))
                .Append(_winnerUI.PlayIn().tween)
                .Join(ShowWinnerInfo())
                .Join(ShowWinTypes());
            var playlist = WinnerInfo.GetComponent<UIAnimationPlaylist>();
            if (playlist != null)
                s.Join(playlist.Play().tween);
            return s;
        }

        private void HideWinnerUI()
        {
            // Nothing happens when the UI is already in its Out state.
            if (_winnerUI.state == UIAnimationInOutPlaylist.State.Out)
                return;
            DOTween.Kill(WINNER_UI_ID);
            _winnerUI.PlayOut().tween
                .OnComplete(() => _winnerUI.gameObject.SetActive(false))
                .SetId(WINNER_UI_ID);
        }

        private void SetWinnerInfo(MJPlayerBalance balance)
        {
            // The panel is filled while hidden; the OnStart of the sequence in ShowWinnerUI turns
            // it back on.
            WinnerInfo.Show(balance.playerModel);
            WinnerInfo.gameObject.SetActive(false);
        }

        private Tween ShowWinnerInfo()
        {
            WinnerInfo.gameObject.SetActive(true);
            var playlist = WinnerInfo.GetComponent<UIAnimationPlaylist>();
            if (playlist != null)
                return playlist.Play().tween;
            return null;
        }

        // ==========================

        private void ClearWinTypes()
        {
            _winTypeRoot.DestroyChildren();
            _winTypeObjs = null;
        }

        private void MakeWinTypes(List<WinStyleInfo> winInfos)
        {
            // Old rows are destroyed first, so each winner shows only their own win types.
            ClearWinTypes();
            if (winInfos == null || winInfos.Count == 0)
                return;
            _winTypeObjs = new WinType[winInfos.Count];
            for (int i = 0; i < winInfos.Count; i++)
            {
                var winInfo = winInfos[i];
                var winType = Instantiate(_winTypePrefab);
                winType.transform.SetParent(_winTypeRoot, false);
                winType.Name = GetWinTypeName(winInfo.raw);
                winType.type = winInfo.raw;
                winType.gameObject.SetActive(false);
                _winTypeObjs[i] = winType;
            }
        }

        private string GetWinTypeName(string rawType)
        {
            // A missing key logs an error and returns an empty name instead of throwing.
            var wtn = m_WinTypeNames.FirstOrDefault(t => t.key.Equals(rawType));
            if (wtn != null)
                return wtn.name;
            PrettyLog.Error("错误：长麻结算1没有该种类型");
            return string.Empty;
        }

        private Tween ShowWinTypes()
        {
            if (_winTypeObjs == null || _winTypeObjs.Length == 0)
                return null;
            // Win types appear one at a time after _showDelay, with _rowInterval between rows.
            var s = DOTween.Sequence().AppendInterval(_showDelay);
            TypeUtility.ForEach(_winTypeObjs, obj => s.Append(obj.Show()).AppendInterval(_rowInterval));
            return s;
        }

        /// <summary>
        /// Editor test: builds and shows the hand from _testBalance without the camera shot or the
        /// winner UI.
        /// </summary>
        [ClickMe]
        private void TestShowHand()
        {
            MakeWinHand(_testBalance);
            ShowWinHandCo();
        }
    }
}
