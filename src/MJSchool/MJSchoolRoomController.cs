/*
 * Runs one school session by exchanging models with the view through two event queues. PrepareGame
 * builds fresh MJSchoolRoomData and questions, then sends a BeginModel whose callback is
 * StartGame. NextLevel advances the level, sends the tiles, and starts a countdown; tile taps, the
 * submit button and the countdown's expiry all end in SubmitAnswer. SubmitAnswer scores the level
 * and hands NextLevel back as the continue callback. After the last level it shows the final
 * result, which offers a replay or a quit. All per-game progress lives in the shared _data object.
 */
using GameBase;
using UnityEngine;
using Common;
using System;
using MJSchool.View;
using System.Collections.Generic;
using System.Linq;

namespace MJSchool
{
	public class MJSchoolRoomController
	{

		/// <summary>
		/// Outgoing models go here, while this controller itself is registered on the receive
		/// queue.
		/// </summary>
		private IWritableEventQueue _sendQueue;
		private IReadableEventQueue _recvQueue;
		/// <summary>
		/// Replaced with a new instance on every PrepareGame, including replays.
		/// </summary>
		private MJSchoolRoomData _data;
		private GameType _gameType;
		/// <summary>
		/// Counts submitted levels and is never reset by PrepareGame, so the total sent on quit
		/// includes replayed games.
		/// </summary>
		private int _playedLevelCount;
		/// <summary>
		/// Set by OnReplay; on a replay the first question skips the wait screen.
		/// </summary>
		private bool IsReplay;
        private bool m_IsSameDayEnterGame;//是否同一天进入游戏
		public MJSchoolRoomController (IReadableEventQueue recvQueue, IWritableEventQueue sendQueue)
		{
			_gameType = MJSchoolData.GameType;
			_sendQueue = sendQueue;
			_recvQueue = recvQueue;
			_recvQueue.Register (this);
		}

		/// <summary>
		/// Unregisters from the receive queue when the object is finalized, so the queue no longer
		/// refers to it.
		/// </summary>
		~MJSchoolRoomController ()
		{
			if (_recvQueue != null) {
				_recvQueue.Unregister (this);
			}
		}

		private void SendModel<T> (T model)
		{
			_sendQueue.PushMsg (model);
		}

		public void PrepareGame ()
		{
			// InitConfig must come first because Restart and the BeginModel fields read the new
			// _data.
			InitConfig ();
			_data.Restart ();
			SendModel (new BeginModel () {
				TotalQuestionCount = _data.modeConfig.TotalQuestionCount,
				QuestionCountDownTime = _data.modeConfig.QuestionCountDownTime,
				startGameCallback = StartGame
			});
		}

		private void InitConfig ()
		{
			_data = new MJSchoolRoomData (MJSchoolData.GameType, MJSchoolData.GameMode);
		}

		/// <summary>
		/// Archive updates run only for a logged-in user with a non-empty name. StartGame then
		/// resets the score display and enters level 1.
		/// </summary>
		public void StartGame ()
		{
			GAImportSchool.GameCount (_gameType, _data.mode);
            var userLoginInfo = AppController.Instance.getUserLoginInfo();
            if (!string.IsNullOrEmpty(userLoginInfo.userName))
            {
                // The date check must run before SaveDayBestResultTemp, which reads the flag it
                // sets.
                IsSameDayEnterGame(userLoginInfo.userName);
                SaveDayBestResultTemp();                                          //判断每天第一次进入游戏
                PlayerArchiveHelper.instance().EnterGame(userLoginInfo.userName, "MJSCHOOL");
                // A missing value reads as -1. A count only goes down when at least one play is
                // left, for example from 3 to 2, and the time of that change is stored.
                int CanPlayTime = PlayerArchiveHelper.instance().GetGameValue<int>(userLoginInfo.userName, "MJSCHOOL", "MJSchoolCanPlayTime", -1);
                if (CanPlayTime > 0)//至少有一次玩的机会，就扣掉一次，从第二天开始才开始扣掉次数
                {
                    PlayerArchiveHelper.instance().SetGameValue<int>(userLoginInfo.userName, "MJSCHOOL", "MJSchoolCanPlayTime", CanPlayTime - 1);
                    PlayerArchiveHelper.instance().SetGameValue<long>(userLoginInfo.userName, "MJSCHOOL", "LastUpdatePlayCountTime", DateTime.Now.Ticks);
                }
            }
			SendModel (new TotalScoreModel () {
				isFirstShow = true,
				totalScore = 0
			});
			// Restart left currentLevel at 0, so this call opens level 1.
			NextLevel ();
		}

        /// <summary>
        /// Compares the calendar date of the stored last-entry ticks with today. Zero ticks fall on
        /// the year 1, so that case counts as not the same day.
        /// </summary>
        private void IsSameDayEnterGame(string userName)                //是否当前天进入游戏
        {
            long LastEnterGameTime = PlayerArchiveHelper.instance().GetLastEnterGameTime(userName, "MJSCHOOL");
            if (LastEnterGameTime == 0)
            {
                m_IsSameDayEnterGame = false;
            }
            DateTime dateTime = new DateTime(LastEnterGameTime);
            m_IsSameDayEnterGame= dateTime.Date == DateTime.Now.Date;
        }

        /// <summary>
        /// On the first entry of a day, this writes zeroed best results for both Normal and Devil
        /// mode. It then sets the flag so that later calls do nothing.
        /// </summary>
        private void SaveDayBestResultTemp()      //一天第一次进入游戏，所有难度的最佳记录都为0
        {
            if (!m_IsSameDayEnterGame)
            {
                SaveModeDayBestResultTemp(Mode.Normal);
                SaveModeDayBestResultTemp(Mode.Devil);
                m_IsSameDayEnterGame = true;
            }
        }

        private void SaveModeDayBestResultTemp(Mode mode)
        {
            BestResult modeBestResultTemp = new BestResult();
            {
                modeBestResultTemp.Score = 0;
                // The honor name is looked up for a score of 0 under that mode's thresholds.
                modeBestResultTemp.HonorName = GetHonorName(0, _data.GetModeConfig(mode));
                modeBestResultTemp.RightQuestionCount = 0;
                modeBestResultTemp.TotalQuestionCount = _data.GetModeConfig(mode).TotalQuestionCount;
                modeBestResultTemp.CostTime = "0";
            };
            MJSchoolData.SetBestResult(mode, modeBestResultTemp);
            return;
        }

		/// <summary>
		/// Levels run from 1 to TotalQuestionCount. With 10 questions, the eleventh call shows the
		/// final result instead.
		/// </summary>
		public void NextLevel ()
		{
            _data.currentLevel++;
            if (_data.currentLevel <= _data.modeConfig.TotalQuestionCount)
            {
                PrepareLevel();
                BeginLevel();
            }
            else
            {
                ShowFinalResult();
            }
		}

        public void PrepareLevel()
        {
            _data.ResetLevelData();
            var level = _data.CurLevelQuestion;
            // If a level has no question, it is skipped by advancing again.
            if (level == null)
            {
                NextLevel();
                return;
            }
			SendModel (new PrepareLevelModel () {
				level = _data.currentLevel,
                totalLevelNum = _data.modeConfig.TotalQuestionCount,

				poolStartCode = level.startCode,
				poolEndCode = level.endCode,
				poolExcludedCodes = null,

				handCodes = _data.mode == Mode.Devil ? level.shuffled : level.handCodes,
				answerCount = level.answers.Length,

				onTileSelected = OnSelectTile
			});
			// Only level 1 goes through the wait screen, and it starts answering from there. Later
			// levels start answering in BeginLevel.
			if (_data.isFirstLevel) {
				if (!IsReplay) {
					SendModel (new FirstQuestionWaitModel () {
						waitTime = _data.config.FirstQuestionWaitTime,
						beginLevelCallback = BeginAnswer
					});
				} else {
					BeginAnswer ();
				}
			}
        }

        private void OnSelectTile(int code, bool isSelected)
        {
            if (isSelected)
            {
                _data.SelectCode(code);
            }
            else
            {
                _data.UnselectCode(code);
            }
			// The submit button is enabled only while at least one tile is selected.
			SendModel (new SubmitAnswerModel () {
				isThisQuestionOver = false,
				isInteractable = _data.HasSelectedCode,
				submitAnswerCallback = SubmitAnswer
			});
        }

        public void BeginLevel()
        {
            if (!_data.isFirstLevel)
            {
                BeginAnswer();
            }
        }

        private void BeginAnswer()
        {
			// The start time is recorded when the view actually starts the countdown. Timer expiry
			// submits whatever is selected at that moment.
			SendModel (new AnswerCountDownModel () {
				countDownTime = _data.modeConfig.QuestionCountDownTime,
				isThisQuestionOver = false,
				countDownOverCallback = SubmitAnswer,
				onStartCountDown = () => {
					_data.levelStartTime = Time.time;
				}
			});
			SendModel (new SubmitAnswerModel () {
				isThisQuestionOver = false,
				isInteractable = false,
				submitAnswerCallback = SubmitAnswer
			});
			// Passing true also clears the stored first-play flag, so the helper answers appear
			// once per user.
			if (_data.IsFirstPlay (true)) {
				SendModel (new NewbieHelpModel () {
					answers = _data.CurLevelQuestion.answers
				});
			}
        }

        public void SubmitAnswer()
        {
            _playedLevelCount++;

            // The end time must be set before levelTimeElapsed is read, since that value is end
            // minus start.
            _data.levelEndTime = Time.time;
            _data.totalTimeElapsed += _data.levelTimeElapsed;
			GAImportSchool.LevelTime (_gameType, _data.mode, _data.currentLevel, _data.levelTimeElapsed);
			SendModel (new AnswerCountDownModel () {
				isThisQuestionOver = true
			});
			SendModel (new SubmitAnswerModel () {
				isThisQuestionOver = true
			});

			// 校验玩家打出的牌是否是正确的答案
            var selectedCodes = _data.selectedCodes.ToArray ();
			var answers = _data.CurLevelQuestion.answers;
			int correct;
			int wrong;
			int miss;
			// A question counts as correct only with no wrong and no missed tiles; extra correct
			// picks cannot offset errors.
			bool isCorrect = _data.ValidateLevelAnswers (
				submit: selectedCodes,
				expected: answers,
				correct: out correct,
				wrong: out wrong,
				miss: out miss
			);

            // 一道题目答对了
            if (isCorrect)
            {
                _data.CorrectCount++;
            }

            // 计算该题目的得分
            var levelScore = _data.ComputeLevelScore(wrong, miss);

			_data.totalScore += levelScore;

			SendModel (new LevelResultModel () {
                timeElapsed = _data.levelTimeElapsed,
                levelScore = levelScore,
                totalScore = _data.totalScore,
                answers = answers,
				correctNum = correct,
				wrongNum = wrong,
				missNum = miss,
				onContinue = NextLevel
			});
			SendModel (new TotalScoreModel () {
				totalScore = _data.totalScore
			});
        }

        public void ShowFinalResult()
        {
			GAImportSchool.GameTime (_gameType, _data.mode, _data.totalTimeElapsed);
			GAImportSchool.CorrectCount (_gameType, _data.mode, _data.CorrectCount);

			SendModel (new BeginModel () {
				isGameOver = true
			});
			SendModel (new ResultModel () {
                userName = GetUserName(),
                mode = MJSchoolData.GameMode,

                inviteAddPlayTime = _data.config.InviteAddPlayTime,
                openDevilAddPlayTime = _data.config.OpenDeviladdPlayTime,
                CanPlayTimePerDay = _data.config.CanPlayTimePerDay,
                MaxCanPlayTimePerDay = _data.config.MaxCanPlayTimePerDay,

                totalScore = _data.totalScore,
                honorName = GetHonorName(_data.totalScore, _data.modeConfig),
                rightCount = _data.CorrectCount,
                totalQuestionCount = _data.modeConfig.TotalQuestionCount,
                totalCostTime = _data.totalTimeElapsed.ToString("F2"),
                
                gotoDevilNeedScore = GetGotoDevilNeedScore(),

                replayCallback = OnReplay,
                isSameDayEnterGame = m_IsSameDayEnterGame,
                returnCallback = Quit
            });
        }

        /// <summary>
        /// Falls back to an empty name if the login lookup throws or returns no name.
        /// </summary>
        private string GetUserName()
        {
           string userName =  string.Empty;
            try
            {
                var loginInfo = AppController.Instance.getUserLoginInfo();
                if (!string.IsNullOrEmpty(loginInfo.userName))
                {
                    userName = loginInfo.userName;
                }
            }
            catch (Exception e)
            {
                userName = string.Empty;
            }
            return userName;
        }

        /// <summary>
        /// The first entry in array order whose threshold the score reaches wins. For example,
        /// thresholds [80, 50, 0] and a score of 60 give the second name. If no entry matches, a
        /// fixed fallback name is returned.
        /// </summary>
        private string GetHonorName(int totalScore, ModeConfig modeConfig)
        {
            for (int i = 0; i < modeConfig.HonorNameConfigs.Length; ++i)
            {
                if (totalScore >= modeConfig.HonorNameConfigs[i].Score)
                {
                    return modeConfig.HonorNameConfigs[i].HonorName;
                }
            }
            return "常胜将军";
        }

        /// <summary>
        /// Returns the required score from the first Devil entry, or 0 if there is none.
        /// </summary>
        private int GetGotoDevilNeedScore()
        {
            for (int i = 0;i < _data.config.ModelOpenScores.Length;i++)
            {
                if (_data.config.ModelOpenScores[i].mode == Mode.Devil)
                {
                    return _data.config.ModelOpenScores[i].needPreModeScore;
                }
            }
            return 0;
        }

        private void OnReplay()
        {
            // The three views are reset before PrepareGame rebuilds the data and regenerates the
            // questions.
            SendModel(new BeginModel() { needReset = true });
            SendModel(new TotalScoreModel() { needReset = true });
            SendModel(new PrepareLevelModel() { needReset = true });
			IsReplay = true;
            PrepareGame();
        }

		public void Quit ()
		{
			GAImportSchool.LevelCountBeforeQuit (_gameType, _data.mode, _playedLevelCount);
			// The latest result is saved for the next scene to read before the server scene is
			// loaded.
			MJSchoolData.LatestScore = new BestResult () {
				Score = _data.totalScore,
				CostTime = _data.totalTimeElapsed.ToString ("F2"),
				HonorName = GetHonorName (_data.totalScore, _data.modeConfig),
				RightQuestionCount = _data.CorrectCount,
				TotalQuestionCount = _data.modeConfig.TotalQuestionCount
			};
			AppController.Instance.LoadServerScene (false);
		}
	}

	/// <summary>
	/// Holds the state of one game: mode, config, generated questions, level index, selections,
	/// timing and score.
	/// </summary>
	public class MJSchoolRoomData
	{
		public Mode mode;
		public int currentLevel;
		public int totalScore;

		public float totalTimeElapsed;
		public float levelStartTime;
		public float levelEndTime;
		/// <summary>
		/// This is valid only after both the start and the end time are set for the current level.
		/// </summary>
		public float levelTimeElapsed { get { return levelEndTime - levelStartTime; } }
		public int levelTimeScore;

		public int CorrectCount;
        public List<int> selectedCodes = new List<int>();
		private QuestionGenerator _qgen;
		private Question[] _questions;
		public bool isFirstLevel { get { return currentLevel == 1; } }

        public MJSchoolRoomData(GameType gameType, Mode mode)
        {
            this.mode = mode;

            LoadSchoolConfig(gameType);

            _qgen = GetQuestionGenerator(gameType);
        }

		public SchoolConfig config { get; private set; }
		/// <summary>
		/// The config is fetched only once per instance, and the config singleton is released right
		/// after it is fetched.
		/// </summary>
		private void LoadSchoolConfig(GameType gameType)
		{
			if (config == null) {
				config = MJSchoolConfig.Instance.GetConfig (gameType);
				MJSchoolConfig.Release ();
			}
		}

		public ModeConfig modeConfig { get { return config[mode]; } }
        public ModeConfig GetModeConfig(Mode mode)
        {
            return config[mode];
        }

		private QuestionGenerator GetQuestionGenerator (GameType gameType)
		{
			switch (gameType)
			{
				case GameType.CSMJ:
					// Only CSMJ games get the generator that also makes jiang-only questions. All
					// others use the base rule.
					return new CSMJQuestionGen();
				default:
					return new QuestionGenerator(new Mahjong.AI.MahjongRule());
			}
		}

        public void Restart()
        {
			// Each restart generates a new question set from the mode's count and per-question
			// configs.
			_questions = _qgen.Generate (modeConfig.TotalQuestionCount, modeConfig.QuestionConfigs);
			currentLevel = 0;
            totalScore = 0;
            totalTimeElapsed = 0;
            CorrectCount = 0;
        }

        public void ResetLevelData()
        {
            levelTimeScore = 0;
            selectedCodes.Clear();
        }

        public Question CurLevelQuestion
        {
            get
            {
                // Level 1 maps to index 0. Any level outside the array logs an error and yields
                // null.
                var i = currentLevel - 1;
                if (i < 0 || i >= _questions.Length)
                {
					PrettyLog.Error ("No question for level {0}", currentLevel);
					return null;
                }
                return _questions [i];
            }
        }

		public void SelectCode (int code)
		{
			selectedCodes.Add (code);
		}

		public void UnselectCode (int code)
		{
			// Removes only one occurrence of the code.
			selectedCodes.Remove (code);
		}

		public bool HasSelectedCode
		{
			get { return selectedCodes.Count > 0; }
		}

		public int[] GetLevelAnswers ()
		{
			return new int[] { 1, 3, 5, 7, 9 };
		}

		/// <summary>
		/// Matches the answers as a multiset. For example, submitting [3,3,5] against [3,5,7] gives
		/// 2 correct, 1 wrong (the second 3) and 1 missed (the 7), so the result is false.
		/// </summary>
		public bool ValidateLevelAnswers (IEnumerable<int> submit, IEnumerable<int> expected, out int correct, out int wrong, out int miss)
		{
			var inp = submit.ToList ();
			var exp = expected.ToList ();
			correct = 0;
			wrong = 0;
			for (int i = 0; i < inp.Count; ++i) {
				var j = exp.IndexOf (inp [i]);
				if (j < 0) {
					wrong++;
				} else {
					correct++;
					exp.Remove (inp [i]);
				}
			}

			miss = exp.Count;

			return wrong + miss <= 0;
		}

        public int ComputeLevelScore(int wrongNum, int missNum)
        {
            if (wrongNum + missNum > 0) return 0;
            var i = currentLevel - 1;
            if (i < 0 || i >= modeConfig.QuestionConfigs.Length) return 0;
            // The score is the question's score times the seconds left, rounded up. For example, a
            // score of 2 with a 10-second countdown and 6.3 seconds used gives 2 × 3.7 = 7.4,
            // which becomes 8.
            return Mathf.CeilToInt(modeConfig.QuestionConfigs[i].score * (modeConfig.QuestionCountDownTime - levelTimeElapsed));
        }

		/// <summary>
		/// With no logged-in user this always returns true. A user with no stored flag also counts
		/// as playing for the first time.
		/// </summary>
		public bool IsFirstPlay (bool markAsPlayed)
		{
			var loginInfo = AppController.Instance.getUserLoginInfo ();
			var result = true;
			if (!string.IsNullOrEmpty (loginInfo.userName)) {
				result = PlayerArchiveHelper.instance ().GetGameValue<bool> (loginInfo.userName, "MJSCHOOL", "MJSchoolIsFirstPlay", true);
				if (markAsPlayed) {
					PlayerArchiveHelper.instance ().SetGameValue<bool> (loginInfo.userName, "MJSCHOOL", "MJSchoolIsFirstPlay", false);
				}
			}
			return result;
		}
	}
}
