/*
 * Drives the on-screen controls for replaying a saved game record through m_player. PlayRecord
 * hands the record to the player, fills the labels and toggles through Init, locks the exit button
 * until the room scene has loaded, and joins a game server built from the record header. While the
 * player runs, Update copies its progress into the slider and the time label. Pause and Continue
 * stop or restore playback through Time.timeScale and the player's Running flag. A like click
 * updates the count at once, plays a short animation and calls the server, and a burst of five
 * quick ClickDebug clicks switches to the debug layout.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Common;
using Home;
using Cheers;
using GAHelper;

namespace Components.GameRecord
{

    public class GameRecordPlayerView : MonoBehaviour
    {
        [SerializeField] private GameRecordPlayer m_player;

        [SerializeField] private float controlViewMinHeight = 20f;
        [SerializeField] private bool playHistory = true;

        [SerializeField] private Text txtDateTime;
        [SerializeField] private GameObject contentRoot;
        [SerializeField] private Slider sliderProgress;
        [SerializeField] private Text txtTimePosition;
        [SerializeField] private Text txtTimeLength;
        [SerializeField] private RectTransform controlViewRoot;
        [SerializeField] private Button btnPlay;
        [SerializeField] private Button btnPause;
        [SerializeField] private Toggle toggleSpeedOne;
        [SerializeField] private Toggle toggleSpeedTwo;
        [SerializeField] private Toggle toggleSpeedFour;
        [SerializeField] private Button btnExit;
        [Header("点赞相关")]
        [SerializeField] private Toggle toggleLike;
        [SerializeField] private Text txtLikeCount;
        /// <summary>
        /// Tracks whether the control view is at its shown position; ToggleCtrlView reads it, and
        /// ShowCtrlView and HideCtrlView keep it in step with the anchored position.
        /// </summary>
        [SerializeField] private bool                      isControlViewVisible;


        /// <summary>
        /// Record header key that PlayRecord adds to or removes from the player's IgnoreHeaders,
        /// depending on playHistory.
        /// </summary>
        private const string historyHeader = "<sg_Pai_Pu>";

        [Header("调试相关")]
        [SerializeField] private bool defaultDebug;
        [SerializeField] private GameObject sliderSpeedRoot;
        [SerializeField] private GameObject btnSpeedRoot;
        [SerializeField] private Text txtSpeed;

        [SerializeField] private Image          imgCover;
        [SerializeField] private Button         btnToggleCtrlView;

        /// <summary>
        /// True only while Init runs; OnLikeClick returns early during that time, so setting
        /// toggleLike.isOn from the saved header is not treated as a user like.
        /// </summary>
        private bool isIniting;

        /// <summary>
        /// Must run after m_player has a record, because every label here is read from
        /// m_player.Record and TimeLengthSeconds; the like toggle is shown only when the record has
        /// an ID.
        /// </summary>
        private void Init()
        {
            isIniting = true;
            txtTimeLength.text = FormatSeconds(m_player.TimeLengthSeconds);
            txtTimePosition.text = "00:00";
            txtDateTime.text = m_player.Record.Header.SaveTime.ToString("yy.MM.dd HH:mm");
            sliderProgress.value = 0;
            SetPlayBtnStatus(true);
            SetSpeedBtnStatus(1f);
            bool hasId = !string.IsNullOrEmpty(m_player.Record.Header.ID);
            toggleLike.gameObject.SetActive(hasId);
            if (hasId)
            {
                txtLikeCount.text = m_player.Record.Header.LikeCount.ToString();
                toggleLike.isOn = m_player.Record.Header.ILoveIt;
            }

            ToggleDebug(defaultDebug);
            isIniting = false;
        }

        /// <summary>
        /// The debug layout swaps the cover image and speed buttons for the control-view toggle
        /// button and the speed slider; txtSpeed is optional and is only touched when assigned.
        /// </summary>
        private void ToggleDebug(bool isDebug)
        {
            imgCover.gameObject.SetActive(!isDebug);
            btnToggleCtrlView.gameObject.SetActive(isDebug);
            sliderSpeedRoot.SetActive(isDebug);
            btnSpeedRoot.SetActive(!isDebug);
            
            if (txtSpeed != null) txtSpeed.gameObject.SetActive(isDebug);
        }
        private void SetPlayBtnStatus(bool isPlaying)
        {
            btnPlay.gameObject.SetActive(!isPlaying);
            btnPause.gameObject.SetActive(isPlaying);
        }

        /// <summary>
        /// Maps a speed onto one of the three toggles: below 1.5 selects 1x, from 1.5 up to but not
        /// including 3 selects 2x, and 3 or more selects 4x, so 1.5 lights 2x.
        /// </summary>
        private void SetSpeedBtnStatus(float speed)
        {
            if (speed < 1.5f)
            {
                toggleSpeedOne.isOn = true;
            }
            else if (speed < 3f)
            {
                toggleSpeedTwo.isOn = true;
            }
            else
            {
                toggleSpeedFour.isOn = true;
            }
        }

        private string FormatSeconds(float seconds)
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds(seconds);
            // Uses only the Minutes and Seconds parts, so whole hours are dropped: 3725 seconds
            // gives 02:05.
            return string.Format("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
        }

        private void Update()
        {
            // Progress is a fraction of the whole record, so a 300 second record at 0.5 shows
            // 02:30; nothing is refreshed while the player is not running.
            if (m_player.Running)
            {
                sliderProgress.value = m_player.Progress;
                txtTimePosition.text = FormatSeconds(m_player.TimeLengthSeconds * m_player.Progress);
            }
        }
        public void OnSpeedClick(float speed)
        {
            m_player.Speed = speed;
            // The speed label is refreshed only when it exists and is visible, which ToggleDebug
            // allows only in debug mode.
            if (txtSpeed != null && txtSpeed.gameObject.activeSelf)
            {
                txtSpeed.text = string.Format("Speed:{0:F1}", speed);
            }
            GAImportGameRecord.SetReplaySpeed(speed);
        }

        public void OnLikeClick(bool like)
        {
            if (isIniting)
            {
                return;
            }
            // Adjusts the shown count straight from its own text before any server call, e.g. 12
            // becomes 13 on like or 11 on unlike.
            txtLikeCount.text = (int.Parse(txtLikeCount.text) + (like ? 1 : -1)).ToString();
            // The toggle stays disabled until the like animation's final callback, which blocks
            // repeat taps for about 0.6 seconds.
            toggleLike.interactable = false;
            playLikeAnim(like).AppendCallback(()=> 
            {
                toggleLike.interactable = true;
            });
            string gameRecordId = m_player.Record.Header.ID;
            if (string.IsNullOrEmpty(gameRecordId))
            {
                return;
            }

            // Picks the like or the unlike call by the toggle's new state; both take the record
            // ID.
            Func<string, IObservable<bool>> serverFunc = null;
            if (like)
            {
                serverFunc = GameRecordComm.LikeRecord;
            }
            else
            {
                serverFunc = GameRecordComm.UnlikeRecord;
            }
            AppController.Instance.getUserLoginInfo();
            serverFunc(gameRecordId).Subscribe(ret =>
            {
            });

            GAImportGameRecord.ClickLike(like);
        }
        private Sequence playLikeAnim(bool like)
        {
            // Clones the toggle's graphic with a centred anchor over the original, so the copy
            // flies off while the real toggle stays in place.
            var img = Instantiate(toggleLike.graphic);
            img.transform.SetParent(toggleLike.graphic.transform.parent);
            img.rectTransform.anchorMin = img.rectTransform.anchorMax = Vector2.one * 0.5f;
            img.rectTransform.sizeDelta = toggleLike.graphic.rectTransform.rect.size;
            img.transform.position = toggleLike.graphic.transform.position;

            var s = DOTween.Sequence();
            float duration = 0.3f;
            // For 0.3 seconds the copy makes one jump to 50 units left and 80 up while rotating to
            // 30 degrees on like or 150 on unlike. It then pauses for 0.1 seconds, fades to zero
            // while scaling to 5 over 0.2 seconds, and is destroyed.
            s.Append(img.rectTransform.DOJumpAnchorPos(img.rectTransform.anchoredPosition - new Vector2(50f, -80f), 10, 1, duration))
                .Join(img.transform.DOLocalRotate(new Vector3(0, 0, like ? 30 : 150), duration));
            s.AppendInterval(0.1f);
            duration = 0.2f;
            s.Append(img.DOFade(0f, duration))
                .Join(img.transform.DOScale(5f, duration));
            s.AppendCallback(()=> { Destroy(img.gameObject); });
            return s;
        }

        [ClickMe]
        public void Pause()
        {
            // A timeScale of 0 freezes all scaled time in the app, not only this replay;
            // ClickDebug reads unscaled time, so it still works while paused.
            Time.timeScale = 0f;
            m_player.Running = false;
            SetPlayBtnStatus(false);
            GAImportGameRecord.PauseReplay();
        }

        [ClickMe]
        public void Continue()
        {
            // Restores timeScale from the player's current Speed, so a speed chosen while paused
            // takes effect here.
            Time.timeScale = m_player.Speed;
            m_player.Running = true;
            SetPlayBtnStatus(true);
            GAImportGameRecord.ContinueReplay();
        }

        [ClickMe]
        public void Exit()
        {
            // Speed goes back to 1 and playback stops before the app returns home; the final
            // progress fraction is reported last.
            m_player.Speed = 1f;
            m_player.Running = false;

            AppController.Instance.ExitHallToHome();
            gameObject.SetActive(false);
            App.database.CurrentGameStatus = DataCenter.GameStatus.Idle;

            GAImportGameRecord.ExitReplay(m_player.Progress);
        }

        public void ToggleCtrlView()
        {
            if (isControlViewVisible)
            {
                HideCtrlView();
            }
            else
            {
                ShowCtrlView();
            }
            GAImportGameRecord.ClickScreen();
        }

        private void ShowCtrlView()
        {
            controlViewRoot.anchoredPosition = new Vector2(controlViewRoot.anchoredPosition.x, 0);
            isControlViewVisible = true;
        }

        private void HideCtrlView()
        {
            // Slides the panel down by its own height minus controlViewMinHeight so that strip
            // stays visible, e.g. with a height of 200 and the default of 20, y becomes -180.
            controlViewRoot.anchoredPosition = new Vector2(controlViewRoot.anchoredPosition.x, -controlViewRoot.sizeDelta.y + controlViewMinHeight);
            isControlViewVisible = false;
        }
        public void PlayRecord(GameRecord record)
        {
            m_player.SetRecord(record);
            // When playHistory is true the history header is added to the player's ignore set,
            // otherwise it is removed, so each call applies the current setting anew.
            if (playHistory)
            {
                m_player.IgnoreHeaders.Add(historyHeader);
            }
            else
            {
                m_player.IgnoreHeaders.Remove(historyHeader);
            }
            // Init follows SetRecord because it reads the new record.
            Init();

            // Exit stays disabled until the room scene reports that it has loaded; Take(1) ends
            // the subscription after the first matching event.
            btnExit.interactable = false;
            global::SceneLoader.Instance.OnSceneLoadFinish.Where(s => s == global::SceneType.RoomScene).Take(1).Subscribe(s =>
            {
                btnExit.interactable = true;
            });

            // Joins the server named in the record header with the record's multiplier and room
            // type, always in chip money.
            Common.AppController.Instance.JoinGameServer(record.Header.GameSign, new GameBase.TGameServerBase() 
            {
                m_ServerName = record.Header.ServerName,
                m_Multiple = (ulong)record.Header.Multiply,
                m_MoneyType = GameBase.TMoneyType.mtChip
            }, record.Header.RoomType, true);
        }

        private void OpenDebug()
        {
            ToggleDebug(true);
            txtDateTime.text = string.Concat(m_player.Record.Header.SaveTime.ToString("yy.MM.dd HH:mm"), "[Debug]");
            GAImportGameRecord.OpenDebugMode();
        }

        public void ClickDebug()
        {
            // Counts clicks that land within one second of the first click in a burst. Clicks at
            // 0, 0.2, 0.4, 0.6 and 0.8 seconds reach a count of 5 and open debug mode. A click a
            // second or more after the start of the burst restarts the count at 1.
            if (Time.unscaledTime - _last_click_debug_time < 1f)
            {
                _click_debug_count++;
                if (_click_debug_count > 4)
                    OpenDebug();
            }
            else
            {
                _last_click_debug_time = Time.unscaledTime;
                _click_debug_count = 1;
            }
        }

        private int _click_debug_count;        //进入调试模式时连续点击计数
        private float _last_click_debug_time;  //进入调试模式时最后点击时间

    }
}
