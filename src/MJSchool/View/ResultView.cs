/*
 * Runs the end-of-game result screen. UpdateModel stores the ResultModel, records the day's best
 * result for the mode, fills the texts, decides whether a normal-mode score unlocks devil mode and
 * whether another round may be played. Remaining rounds live in the player archive as a count plus
 * the tick time of its last write, and both the unlock bonus and a successful share top this count
 * up through AddCanPlayTime. Sharing captures the screen to a cached JPG; the share SDK callback
 * grants invite rounds on success.
 */
using System;
using System.Collections;
using Common;
using Components.UIAnimation;
using DG.Tweening;
using GameBase;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.CircularMask;
using cn.sharesdk.unity3d;
using Components;
using UnityEngine.Rendering;
using UnityEngine.Serialization;
using Component = UnityEngine.Component;
using static DebugWrapper;

using System.IO;
using Debug = UnityEngine.Debug;

namespace MJSchool.View
{
    [GameBase.EventQueueMessage("ResultModel", "game.mjschool.view")]
    public class ResultModel
    {
        public bool isFromHome;
        public bool isSameDayEnterGame;
        public string userName;
        public Mode mode;
        public int inviteAddPlayTime;
        public int openDevilAddPlayTime;

        public int CanPlayTimePerDay;
        public int MaxCanPlayTimePerDay;

        public int totalScore;
        public string honorName;
        public int rightCount;
        public int totalQuestionCount;
        public string totalCostTime;
        public int gotoDevilNeedScore;
        public Action replayCallback;
        public Action returnCallback;
    }
    
    public class ResultView : ModelingViewInTime<ResultModel>
    {
        private const string ShareImgPath = "mjschool_share.jpg";

        /// <summary>
        /// The last model passed to UpdateModel; every button handler and the share callback read
        /// from it.
        /// </summary>
        private ResultModel m_Model;

        [SerializeField] private GameObject m_ModeNormalLogoObj;
        [SerializeField] private GameObject m_ModeDevilLogoObj;

        [SerializeField] private Text m_RightTotalText;
        [SerializeField] private Text m_CostTimeText;
        [SerializeField] private Text m_ScoreText;
        [SerializeField] private Text m_HonorNameText;
        [SerializeField] private Text m_GotoNextText;
        [SerializeField] private GameObject m_NextBtnObj;
        [SerializeField] private RectTransform m_InviteBtnRectTrans;

        //分享
        [SerializeField]private UIAnimationInOutPlaylist m_ShareViewObj;
        [SerializeField] private GameObject[] m_CaptureUIObjs;

        [SerializeField] private Text m_InviteTipsText;
        [SerializeField] private Text m_WhichInviteText;
        [SerializeField] private Text m_NextTipsText;

        /// <summary>
        /// Set by IsCanGotoDevilMode and read by OnClickNext to switch the global mode to Devil.
        /// </summary>
        private bool m_unlockDevilMode;
        private void Awake()
        {
            if (ShareSDK.Instance != null)
            { 
                // Subscribed per instance and removed in OnDestroy, so a destroyed view stops
                // receiving share results.
                ShareSDK.Instance.shareHandler += ShareCallback; 
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (ShareSDK.Instance != null)
            { 
                ShareSDK.Instance.shareHandler -= ShareCallback; 
            }
        }

        protected override void UpdateModel(ResultModel model, ref float timeTaken)
        {
            m_Model = model;
            gameObject.SetActive(true);
            // The order of the following calls matters: IsCanGotoDevilMode may add bonus rounds
            // before ShowIsCanPlayAgain reads the stored count, so an unlock is already reflected
            // in the next-button state.
            SaveBestResultInADay();
            
            //初始化显示
            InitShow();
            //显示模式
            ShowModeLogo();

            //判断是否能够前往下一个模式
            IsCanGotoDevilMode();
            //是否还可玩下一把
            ShowIsCanPlayAgain();

            //分数
            m_ScoreText.text = m_Model.totalScore.ToString() + "<size=63>分</size>";
            m_HonorNameText.text = m_Model.honorName;
            // Shown as right over total, e.g. 8/10.
            m_RightTotalText.text = m_Model.rightCount.ToString() + "/" + m_Model.totalQuestionCount.ToString();
            m_CostTimeText.text = m_Model.totalCostTime;
        }

        private void InitShow()
        {
            m_InviteTipsText.text = $"每邀请一次可再玩{m_Model.inviteAddPlayTime}局";
            m_WhichInviteText.text = $"您的星河好友<color=#f2e102>{m_Model.userName}</color>" +
                                     $"在长沙麻将的<color=#27e8e1>麻神学院</color>中向你发起挑战！";
        }

        //显示模式 log
        private void ShowModeLogo()
        {
            // Only one logo shows for Normal or Devil; any other mode value hides both.
            m_ModeNormalLogoObj.SetActive(m_Model.mode == Mode.Normal);
            m_ModeDevilLogoObj.SetActive(m_Model.mode == Mode.Devil);
        }

        private void SaveBestResultInADay()
        {
            // When opened from home no best result is written.
            if (m_Model.isFromHome)
            {
                return;
            }

            //处理当天的最高分（只需要处理跨日期时清空以前的最高分记录即可）
            //因为后面会更新该模式当天的最高分记录
            if (m_Model.isSameDayEnterGame)
            {
                // On the same day the stored record stays unless this score is strictly higher; a
                // tie keeps the old record, and a missing record is always filled.
                var oldBestResult = MJSchoolData.GetBestResult(m_Model.mode);
                if (oldBestResult != null)
                {
                    if (m_Model.totalScore > oldBestResult.Score)
                    {
                        SaveDayBestResult();
                    }
                }
                else
                {
                    SaveDayBestResult();
                }
            }
            else
            {
                // Any score here replaces a record written on an earlier day.
                SaveDayBestResult();
            }
        }

        private void SaveDayBestResult()
        {
            // Copies the five result fields from the model into a new record keyed by mode.
            var dayBestResult = new BestResult();
            dayBestResult.Score = m_Model.totalScore;
            dayBestResult.HonorName = m_Model.honorName;
            dayBestResult.RightQuestionCount = m_Model.rightCount;
            dayBestResult.TotalQuestionCount = m_Model.totalQuestionCount;
            dayBestResult.CostTime = m_Model.totalCostTime;
            MJSchoolData.SetBestResult(m_Model.mode, dayBestResult);
        }

        //机会判断（魔鬼模式需要当天达到一定分数以上才会开启普通模式的下一把按钮）
        private void IsCanGotoDevilMode()
        {
            if (m_Model.isFromHome)
            {
                return;
            }

            // The unlock flag is stored per user name, so the bonus below is granted only while
            // that flag is still false.
            var isOpened = PlayerArchiveHelper.instance()
                .GetGameValue<bool>(m_Model.userName, "MJSCHOOL", "IsOpenedDevil", false);
            
            m_unlockDevilMode = false;
            if (!isOpened)
            {
                // Unlocking needs normal mode and a score at or above the threshold, e.g. 80
                // against a threshold of 80 unlocks, 79 does not.
                m_unlockDevilMode = m_Model.mode == Mode.Normal && m_Model.totalScore >= m_Model.gotoDevilNeedScore;
                //如果玩家第一次进入魔鬼模式 带给玩家一些东西 并且记录下来
                if (m_unlockDevilMode)
                {
                    // Bonus rounds are added first, then the flag is stored in the same user's
                    // archive.
                    AddCanPlayTime(m_Model.openDevilAddPlayTime);
                    PlayerArchiveHelper.instance()
                        .SetGameValue<bool>(m_Model.userName, "MJSCHOOL", "IsOpenedDevil", true);
                }
            }

            // Once the flag is already set, m_unlockDevilMode stays false and the button shows the
            // plain next-round label.
            m_GotoNextText.text = m_unlockDevilMode ? "进魔鬼模式" : "下一局";
        }

        //是否还可玩
        private void ShowIsCanPlayAgain()
        {
            if (!m_Model.isFromHome && IsCanPlayAgain())
            {
                m_NextBtnObj.SetActive(true);
                // With the next button shown the invite button moves left; otherwise it is centred
                // horizontally at the same height.
                m_InviteBtnRectTrans.anchoredPosition = new Vector2(-377.19f, -381.3f);
            }
            else
            {
                m_NextBtnObj.SetActive(false);
                m_InviteBtnRectTrans.anchoredPosition = new Vector2(0, -381.3f);
            }
        }

        //再玩一次
        public void OnClickNext()
        {
            gameObject.SetActive(false);

            // The mode is switched before replayCallback runs so the replay starts in devil mode.
            if (m_unlockDevilMode)
            {
                MJSchoolData.GameMode = Mode.Devil;
            }

            m_Model.replayCallback?.Invoke();
        }

        private bool IsCanPlayAgain()
        {
            // An empty user name is a guest, who is never limited and has nothing written.
            if (!string.IsNullOrEmpty(m_Model.userName))
            {
                int canPlayTime = 0;
                // -1 means no stored count yet.
                canPlayTime = PlayerArchiveHelper.instance().GetGameValue<int>(m_Model.userName, "MJSCHOOL",
                    "MJSchoolCanPlayTime", -1);
                
                // Same day: the stored count stands, and only a missing one falls back to the
                // model's daily default.
                if (IsSameDayUpdatePlayCount(m_Model.userName))
                {
                    if (-1 == canPlayTime)
                    {
                        canPlayTime = m_Model.CanPlayTimePerDay;
                    }
                }
                else
                {
                    // First computation of a new day: the larger of the daily default and the
                    // leftover count, capped at the daily maximum, e.g. default 3, leftover 1,
                    // maximum 5 gives 3, while leftover 7 gives 5.
                    canPlayTime =
                        GetMaxCanPlayTime(m_Model.CanPlayTimePerDay, canPlayTime, m_Model.MaxCanPlayTimePerDay);
                }

                // Writing back also stamps the current time, so later calls today take the
                // same-day branch.
                UpdateCanPlayTime(m_Model.userName,canPlayTime);

                // Zero or a negative count hides the next button.
                return canPlayTime > 0;
            }
            else
            {
                //游客状态可玩无限局
                return true;
            }
        }

        #region share

        public void OnClickInvite()
        {
            m_ShareViewObj.gameObject.SetActive(true);
            m_ShareViewObj.PlayIn();
        }

        public void OnClickHideShareView()
        {
            // Does nothing when the share view is already hidden, so a repeated close doesn't
            // replay the out animation.
            if (!m_ShareViewObj.gameObject.activeSelf)
            {
                return;
            }
            // The view is deactivated only after the out tween completes.
            m_ShareViewObj.PlayOut().tween
                .OnComplete(() =>
                {
                    m_ShareViewObj.gameObject.SetActive(false);
                });
        }

        public void OnShareToWeChatFriend()
        {
            GAImportSchool.Share(MJSchoolData.GameType, MJSchoolData.GameMode, PlatformType.WeChat);
            OnShare(PlatformType.WeChat);
        }

        public void OnShareToWeChatMoments()
        {
            GAImportSchool.Share(MJSchoolData.GameType, MJSchoolData.GameMode, PlatformType.WeChatMoments);
            OnShare(PlatformType.WeChatMoments);
        }

        public void OnClickReturn()
        {
            if (m_Model.returnCallback != null)
            {
                m_Model.returnCallback.Invoke();
                // A view opened from home is destroyed after its callback runs; otherwise the
                // object is left in place.
                if (m_Model.isFromHome)
                {
                    Destroy(gameObject);
                }
            }
            else
            {
                // Without a return callback the app falls back to loading the server scene.
                AppController.Instance.LoadServerScene(false);
            }
        }

        public void OnShare(cn.sharesdk.unity3d.PlatformType target)
        {
            StartCoroutine(DoCaptureThenShare(target));
        }

        IEnumerator DoCaptureThenShare(cn.sharesdk.unity3d.PlatformType target)
        {
            // Swaps the capture UI objects before the frame is drawn so the screenshot shows the
            // capture layout.
            HiddenOrShowBtnsWhenCapture(false);
            
            // ReadPixels must run after rendering finishes, which WaitForEndOfFrame ensures;
            // earlier it would read an incomplete frame.
            yield return new WaitForEndOfFrame();

            // A full-screen RGB24 texture without mipmaps; it is destroyed right after encoding to
            // release its memory.
            var texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);

            texture.Apply();
            var jpg = texture.EncodeToJPG();
            UnityEngine.Object.Destroy(texture);

            // The JPG goes to the cache folder under a constant file name, so each capture
            // overwrites the previous one.
            File.WriteAllBytes(CacheHelper.GetFullPath(ShareImgPath, "cache"), jpg);
            
            yield return null;
            
            // The normal UI comes back one frame after the write, and sharing starts a frame after
            // that.
            HiddenOrShowBtnsWhenCapture(true);
            
            yield return null;
            
            DoShare(target);
        }

        void HiddenOrShowBtnsWhenCapture(bool isCaptureOver)
        {
            // Needs at least two entries: index 0 shows outside capture, index 1 only during it.
            m_CaptureUIObjs[0].SetActive(isCaptureOver);
            m_CaptureUIObjs[1].SetActive(!isCaptureOver);
        }

        void DoShare(cn.sharesdk.unity3d.PlatformType platform)
        {
            // Logs an error and stops if the cached capture is missing.
            if (!CacheHelper.ContainCache(ShareImgPath))
            {
                PrettyLog.Error("Error:MJSchool not has capture image to share!");
                return;
            }
        }

        void ShareCallback(int reqID, ResponseState state, PlatformType type, Hashtable data)
        {
            Debug.LogFormat("Share callback: \n{0}\n{1}\n{2}", state, type, data.toJson());
            // Only a successful share grants invite rounds; other states are only logged.
            if (state == ResponseState.Success)
            {
                OnClickHideShareView();
                //邀请分享次数
                AddCanPlayTime(m_Model.inviteAddPlayTime);
                //刷新一下下一场按钮
                ShowIsCanPlayAgain();
                //后续操作
                StartCoroutine(AfterShare());
            }
        }
        #endregion

        #region 增加局数
        private void AddCanPlayTime(int addPlayTime)
        {
            // Guests have no stored count, so nothing is added.
            if (!string.IsNullOrEmpty(m_Model.userName))
            {
                int canPlayTime = 0;
                // On a new day the limits come from the CSMJ config instead of the model: the
                // bonus is added to both the daily default and the leftover count, the larger wins
                // and is capped, e.g. default 3, leftover 2, bonus 2 and maximum 10 give 5.
                if (IsSameDayUpdatePlayCount(m_Model.userName))
                {
                    canPlayTime = PlayerArchiveHelper.instance().GetGameValue<int>(m_Model.userName, "MJSCHOOL",
                        "MJSchoolCanPlayTime", -1);

                    // A positive count grows by the bonus, while zero or a missing count starts
                    // from the bonus alone, e.g. 2 plus 3 gives 5, and 0 plus 3 gives 3.
                    canPlayTime = canPlayTime > 0 ? (canPlayTime + addPlayTime) : addPlayTime;
                }
                else
                {
                    //判断当日临界值
                    var oldValue = PlayerArchiveHelper.instance().GetGameValue<int>(m_Model.userName,
                        "MJSCHOOL", "MJSchoolCanPlayTime",
                        -1);
                
                    //读取当前设定的玩法次数
                    var currentConfig = MJSchoolConfig.Instance.GetConfig(GameType.CSMJ);
                
                    //读取玩法次数上限来做临界值的判断
                    canPlayTime = GetMaxCanPlayTime(currentConfig.CanPlayTimePerDay + addPlayTime,
                        oldValue + addPlayTime, currentConfig.MaxCanPlayTimePerDay);
                }
                
                // Persists the count with a fresh timestamp and refreshes the remaining-rounds
                // text.
                UpdateCanPlayTime(m_Model.userName, canPlayTime);
            }
        }

        /// <summary>
        /// 判断今天是不是第一次计算次数
        /// </summary>
        private bool IsSameDayUpdatePlayCount(string userName)
        {
            // Stored as DateTime ticks by UpdateCanPlayTime; 0 is the default when nothing is
            // stored.
            var lastUpdatePlayCountTime = PlayerArchiveHelper.instance().GetGameValue<long>(userName,
                "MJSCHOOL", "LastUpdatePlayCountTime", 0);

            if (lastUpdatePlayCountTime == 0)
            {
                //没有读取到时间，认为是之前的版本的数据,需要重新计算一下玩法次数
                return false;
            }
            var dt = new DateTime(lastUpdatePlayCountTime);
            
            // Compares local calendar dates, so a count written just before midnight belongs to a
            // new day a minute later.
            return dt.Date == DateTime.Now.Date;
        }

        /// <summary>
        /// 获取可玩的局数 - 取较大值，而不是只是进行累加操作
        /// </summary>
        /// <param name="settedValue">当日新进入玩法设定值</param>
        /// <param name="oldValue">当前玩法次数 = 当前玩法次数记录 + 邀请次数增加的次数</param>
        /// <param name="topLimit">玩法上限</param>
        /// <returns></returns>
        int GetMaxCanPlayTime(int settedValue,int oldValue, int topLimit)
        {
            // Larger of the two values, then capped, e.g. 3 and 7 with a limit of 5 give 5.
            var canPlayTime = settedValue > oldValue ? settedValue : oldValue;
            canPlayTime = canPlayTime > topLimit ? topLimit : canPlayTime;
            return canPlayTime;
        }

        void UpdateCanPlayTime(string userName,int canPlayTime)
        {
            PlayerArchiveHelper.instance().SetGameValue<int>(userName, "MJSCHOOL", "MJSchoolCanPlayTime", canPlayTime);
            // Local-time ticks, matching the local-date comparison in IsSameDayUpdatePlayCount.
            PlayerArchiveHelper.instance().SetGameValue<long>(userName, "MJSCHOOL", "LastUpdatePlayCountTime", DateTime.Now.Ticks);
            
            m_NextTipsText.text = $"剩余{canPlayTime}局";
        }
        #endregion

        //可自定义的分享后的后续操作（例如领取分享邀请奖励）
        IEnumerator AfterShare()
        { 
            yield return null;
        }
    }
}
