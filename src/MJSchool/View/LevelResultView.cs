/*
 * Shows the end-of-level result panel. A queued LevelResultModel drives LevelResultView, which
 * marks the answers in the tile pool, shows a success or fail screen, plays a matching sound and,
 * on success, hides the panel after a delay. Hiding the panel by any route calls Continue, which
 * cancels a pending timed hide and runs the model's onContinue callback.
 */
using System;
using GameBase.EngineImport;
using Mahjong;
using MJSchool.UI;
using MJSchool.World;
using UnityEngine;

namespace MJSchool.View
{
    [Serializable]
    [GameBase.EventQueueMessage("LevelResultModel", "game.mjschool.view")]
    public class LevelResultModel
    {
        public float timeElapsed;
        
        public int levelScore;
        public int totalScore;
        public int correctNum;
        public int wrongNum;
        public int missNum;
        public int[] answers;
        public Action onContinue;
        
        
        /// <summary>
        /// A level counts as passed only with no wrong and no missed answers; the correct count
        /// plays no part here.
        /// </summary>
        public bool isSuccess => wrongNum == 0 && missNum == 0;
        public int totalIncorrectNum => wrongNum + missNum;
    }
    
    public class LevelResultView : Components.ModelingViewInTime<LevelResultModel>
    {
        [SerializeField] private SelectPool _pool;
        [SerializeField] private LevelResultScreen _ui;
        
        public float successWaitTime = 2f;
        /// <summary>
        /// With the default of -1 a failed level never hides itself, because UpdateModel only
        /// schedules a hide for a positive wait.
        /// </summary>
        public float failedWaitTime = -1f;
        
        private Coroutine _waitCo;
        private Action _onContinue;
        
        [TestModel]
        public LevelResultModel testModel;

        private void Awake()
        {
            // The panel stays hidden until the first model arrives.
            _ui.gameObject.SetActive(false);
        }

        protected override void UpdateModel(LevelResultModel model, ref float timeTaken)
        {
            _onContinue = model.onContinue;
            _pool.CheckAnswer(model.answers);

            var waitTime = 0f;
            if (model.isSuccess)
            {
                _ui.SetSuccess(model.levelScore, model.timeElapsed);
                waitTime = successWaitTime;
            }
            else
            {
                _ui.SetFail(model.levelScore, model.timeElapsed);
                // The fail screen becomes interactable only after a delay, so the player sees the
                // result before dismissing it.
                StartCoroutine(
                    PureCoroutine.Delay(()=>_ui.interactable = true, successWaitTime));
                waitTime = failedWaitTime;
            }

            // Set before Show so that any later hide, timed or by the player, reaches Continue.
            _ui.onHidden = Continue;
            _ui.Show();
            

            if (MahjongAudioSourceManagerGeneric<MJSchoolAudioSourceManager>.Instance != null)
            {
                if (model.isSuccess)
                {
                    MahjongAudioSourceManagerGeneric<MJSchoolAudioSourceManager>.Instance.PlayAnswerRight();
                }
                else
                {
                    MahjongAudioSourceManagerGeneric<MJSchoolAudioSourceManager>.Instance.PlayAnswerWrong();
                }
            }

            
            if (waitTime > 0f)
            {
                _waitCo = StartCoroutine(
                    PureCoroutine.Delay(() =>
                        {
                            _ui.Hide();
                        },
                        waitTime));
            }
        }

        private void Continue()
        {
            // A player can dismiss the panel before the timed hide fires; stopping it here keeps
            // that Hide from running after the callback has already run.
            if (_waitCo != null)
            {
                StopCoroutine(_waitCo);
                _waitCo = null;
            }
            _onContinue?.Invoke();
        }

        
    }
}
