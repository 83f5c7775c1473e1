/*
 * Plays a reward reveal for a used prop, one reward at a time. UpdateModel completes at once when
 * the model's effect mode is not the one this view is set to show. Otherwise it starts a coroutine
 * on AppController that collects and filters the prop's rewards, waits, then activates this
 * object. For each reward, the coroutine builds its object, sets the texts, fires the animator
 * trigger and optionally plays a sound. It then hands the reward to a player panel's receive
 * effect or reports it directly through onGetReward. At the end it hides the object and calls
 * onComplete.
 */
using System;
using System.Collections;
using System.Linq;
using Common;
using Common.GameModel.View;
using Components.Attributes;
using Components.Prop.Extension;
using Components.UI;
using Components.UserStoreInfo;
using Generic;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Components.Prop.View
{
    public class PropRewardEffectView : ModelingViewObservable<PropRewardEffectView.Model>
    {
        /// <summary>
        /// Seconds the coroutine waits before activating this object and showing the first reward.
        /// </summary>
        [SerializeField]
        private float delayDuration = 0.4f;
        /// <summary>
        /// Only models whose propEffectMode equals this value are played; any other mode just calls
        /// onComplete.
        /// </summary>
        [SerializeField]
        PropEffectMode showEffectMode;
        /// <summary>
        /// Total seconds spent on each reward; the part after trigerReceiveDuration is waited at
        /// the end, e.g. 2.5 − 2 = 0.5 s.
        /// </summary>
        [SerializeField]
        private float propRewardEffDuration = 2.5f;

        [SerializeField]
        private Animator animator;
        [SerializeField]
        private Transform rewardAnchor;
        [SerializeField]
        private PropAndRewardObjectConfig apprConfig;

        [FormerlySerializedAs("rewardName")]
        [SerializeField]
        private FlagView rewardDescMain;
        [SerializeField]
        private FlagView rewardDescSub;
        [SerializeField]
        [AllowNone]
        private Text txtUserName;
        /// <summary>
        /// Seconds from the animator trigger to the hand-off; if it is larger than
        /// propRewardEffDuration the remaining wait is negative and WaitForSeconds adds no delay.
        /// </summary>
        [SerializeField]
        private float trigerReceiveDuration = 2f;
        /// <summary>
        /// Parent the reward object is moved under before the receive effect takes it, so it leaves
        /// rewardAnchor.
        /// </summary>
        [SerializeField]
        private Transform flyRewardAnchor;

        /// <summary>
        /// Set in Awake, which runs at the latest when the coroutine activates this object, so it
        /// is ready before SetTrigger uses it.
        /// </summary>
        private int playKeyHash;

        /// <summary>
        /// Looked up on every access and may be null, so the caller checks it before playing sound.
        /// </summary>
        PropAudioSourceMgr audioMgr
        {
            get
            {
                return PropAudioSourceMgr.FindInstance;
            }
        }

        private void Awake()
        {
            playKeyHash = Animator.StringToHash("play");
        }

        public override void UpdateModel(Model model, Action onComplete)
        {
            // A mode mismatch still calls onComplete, so a caller chaining several views is not
            // left waiting.
            if (model.propEffectMode != showEffectMode)
            {
                if(onComplete!= null)
                    onComplete();
                return;
            }
            if(txtUserName != null)
            {
                txtUserName.text = model.userName;
            }
            // The coroutine runs on AppController because this object may be inactive here, and
            // Unity cannot start a coroutine on an inactive object; the coroutine activates it
            // later.
            AppController.Instance.StartCoroutine(PlayPropRewardEffect(model, onComplete));
        }


        /// <summary>
        /// Drops seed-container rewards when isExcludeSeedRewardType is set, and drops direct-store
        /// rewards that have at least one game-right seed when isExcludeGameRightType is set; all
        /// other rewards are kept.
        /// </summary>
        Func<PropertyReward, bool> GetRewardFilter(Model model)
        {
             return reward =>
            {
                //排除掉子道具的抽奖项
                if (model.isExcludeSeedRewardType && reward.type == PropertyRewardType.SeedContainer)
                {
                    return false;
                }
                if (model.isExcludeGameRightType)
                {
                    if (ExtendStoredItemHub.IsDirectStore(reward))
                    {
                        var gameRightSeed = ExtendStoredItemHub.GetGameRightSeeds(reward).FirstOrDefault();
                        if (gameRightSeed != null)
                        {
                            return false;
                        }
                    }
                }
                return true;
            };
        }

        IEnumerator PlayPropRewardEffect(Model model, Action onComplete)
        {
            // Recycle rewards ignore optionName; otherwise the rewards for the chosen option are
            // used.
            var propRealRewards = model.useRecycleReward ? model.prop.GetPropRecycleRealRewards() : model.prop.GetPropRealRewards(model.optionName);
            propRealRewards = propRealRewards.Where(GetRewardFilter(model)).ToList();
            yield return new WaitForSeconds(delayDuration);

            gameObject.SetActive(true);
            foreach (var pr in propRealRewards)
            {
                // Only one reward is on screen at a time, and the previous object is destroyed
                // here unless it was already moved to flyRewardAnchor.
                rewardAnchor.DestroyAllChildren();
                var reward = apprConfig.CreateReward(pr, rewardAnchor, false);
                if (model.updateRewardLayer)
                {
                    reward.gameObject.SetLayerRecursively(rewardAnchor.gameObject.layer);
                }
                // In window mode the main text names the prop and the sub text names the reward;
                // in other modes the main text names the reward and the sub text is hidden.
                if (model.propEffectMode == PropEffectMode.Window)
                {
                    // 弹窗显示的文字稍有不一样
                    this.rewardDescMain.Show(string.Format("恭喜获得\"{0}\"道具的奖励", model.prop.name));
                    if(rewardDescSub!=null)
                    {
                        rewardDescSub.Show((true)).Show((pr.GetName()));
                    }
                }
                else
                {
                    rewardDescMain.Show((string.Format("恭喜获得\"{0}\"", pr.GetName())));
                    if(rewardDescSub!=null)
                    {
                        rewardDescSub.Show(false);
                    }
                }
                animator.SetTrigger(playKeyHash);           //播放特效animation
                if(audioMgr != null && model.isPlayGetRewardSound)
                {
                    audioMgr.PlayGetReward();
                }
                yield return new WaitForSeconds(trigerReceiveDuration);
                var playerView = PlayerViewHub.Instance;
                // viewIdx defaults to −1, which skips the receive effect and reports the reward
                // directly after the full duration.
                if (playerView != null && model.viewIdx >= 0)
                {
                    var receiveEffect = playerView.GetPanel(model.viewIdx).receiveEffect;
                    if (receiveEffect != null)
                    {
                        // Reparenting keeps the object out of the next DestroyAllChildren on
                        // rewardAnchor, and onGetReward then fires from the receive effect's
                        // callback instead of from this loop.
                        reward.transform.SetParent(flyRewardAnchor);
                        receiveEffect.Receive(reward.gameObject.transform, () => model.onGetReward?.Invoke(pr));
                        yield return new WaitForSeconds(propRewardEffDuration - trigerReceiveDuration);
                        // Skips the direct report below, so each reward is reported only once.
                        continue;
                    }
                }
                yield return new WaitForSeconds(propRewardEffDuration - trigerReceiveDuration);
                model.onGetReward?.Invoke(pr);
            }
            // With an empty filtered list the object is shown after the delay, then hidden at
            // once, and onComplete is still called.
            gameObject.SetActive(false);
            onComplete?.Invoke();
        }

        [Serializable]
        public class Model
        {
            public PropEffectMode propEffectMode;
            public string userName;
            public Property prop;
            public bool useRecycleReward = false;
            public Action<PropertyReward> onGetReward;
            public int viewIdx = -1;
            public bool updateRewardLayer;
            public string optionName;
            /// <summary>
            /// 意为是否过滤掉子道具的抽奖项(得到道具时会抽出一个子道具 由于只抽一次 因此子道具无法再响应 便过滤掉)
            /// </summary>
            public bool isExcludeSeedRewardType = true;
            /// <summary>
            /// 是否过滤掉gamerights类型
            /// </summary>
            public bool isExcludeGameRightType = true;
            /// <summary>
            /// 播放获取奖励的音效
            /// </summary>
            public bool isPlayGetRewardSound = true;

        }
    }
}
