/*
 * Plays the box-opening show for rewards gained from using a prop. UpdateModel first kills any
 * show still running for this view. If there are rewards, it hides the listed objects, moves the
 * used prop to the use anchor and switches to the reward camera. It then chains a DOTween sequence
 * with this view as its id: the open timeline, one pop timeline per group of up to three rewards,
 * then the close timeline. The sequence's onKill clears the spawned rewards, restores the main
 * camera and calls onShowDone, whether the sequence ends normally or is killed by the next update.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Components.Cam;
using Components.Prop.Extension;
using DG.Tweening;
using Generic;
using Nornerio.Bamboo.Prop.Data;
using UnityEngine;
using UnityEngine.Playables;

namespace Components.Prop.View
{
    public class PropUseSuccView : ModelingViewInTime<PropUseSuccView.Model>
    {
        [Header("开关箱子")]
        public PlayableDirector animOpen;
        public PlayableDirector animClose;
        public Transform anchorPropShow;
        public Transform anchorPropUse;
        public Camera rewardCamera;
        public GameObject[] hideObjs;
        public GameObject goFxCloud;
        public float tFxCloud;

        [Header("弹奖励")]
        public PropAndRewardObjectConfig apprConfig;
        public PlayableDirector animPop;
        public TransformArray[] popAnchors;
        public float openBoxSoundDelay = 0.1f;
        public TextMesh m_RewardsTipsText;
        public Color cHighlight;

        /// <summary>
        /// Rewards per pop: 7 rewards give groups 0–2, 3–5 and 6, so three pops.
        /// </summary>
        private int oncePopCount = 3;
        /// <summary>
        /// Reward objects spawned for the current pop, destroyed by ClearPops before the next group
        /// and when the show ends.
        /// </summary>
        private List<PropAndRewardObject> popNow = new List<PropAndRewardObject>();

        [Serializable]
        public struct Model
        {
            public PropertyReward[] rewards;
            public Action onShowDone;
        }

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            // Killing the previous show runs its onKill, so the previous model's onShowDone fires
            // before this show starts.
            DOTween.Kill(this);
            if (model.rewards.IsNullOrEmpty())
            {
                // With no rewards the show ends at once; onShowDone is invoked without a null
                // check, so it must be set.
                model.onShowDone();
                return;
            }
            ShowWithOpenBox();
            PlayTimeLine(animOpen);
            var sequence = DOTween.Sequence().SetId(this).AppendInterval((float)animOpen.duration);
            for (int i = 0; i < model.rewards.SafeLength(); i += oncePopCount)
            {
                // ShowWithRewardPop is called now, capturing this group's start index; the
                // callback it returns runs when the sequence reaches it.
                sequence.AppendCallback(ShowWithRewardPop(model.rewards, i, oncePopCount)).
                    AppendCallback(() => PlayTimeLine(animPop)).
                    AppendInterval((float)animPop.duration);
            }
            sequence.
                AppendCallback(ShowWithCloseBox).
                AppendCallback(() => PlayTimeLine(animClose)).
                AppendInterval((float)animClose.duration).
                onKill = () =>
                {
                    ClearPops();
                    ShowWhenClose();
                    model.onShowDone();
                };
        }

        private void PlayTimeLine(PlayableDirector playable)
        {
            // Resetting, stopping and evaluating before Play makes each repeated pop start from
            // its first frame.
            playable.time = 0;
            playable.Stop();
            playable.Evaluate();
            playable.Play();
        }

        void ShowWithOpenBox()
        {
            Array.ForEach(hideObjs, obj => obj.SetActive(false));
            PlayOpenBoxSound();
            ShowCloud(true, tFxCloud);
            anchorPropUse.DestroyAllChildren();
            // If a prop is displayed, its first child moves to the use anchor, keeping its world
            // position, then slides to the anchor's origin over 0.3 s. Otherwise a default
            // Property object is created there.
            if (anchorPropShow.childCount > 0)
            {
                var propGo = anchorPropShow.GetChild(0);
                propGo.SetParent(anchorPropUse, true);  //这里这么做 是为了让使用动画播放时 不出现“假象”(道具没有飞出上架区显示区 窗口就已经移动到背包上了)
                propGo.transform.localScale = Vector3.one;
                propGo.DOLocalMove(Vector3.zero, 0.3f);
            }
            else
            {
                apprConfig.CreateProp(new Property(), anchorPropUse, false);
            }
            rewardCamera.gameObject.SetActive(true);
            // The main camera stays off until ShowWhenClose runs in onKill.
            CameraManager.main.gameObject.SetActive(false);
        }

        void ShowWithCloseBox()
        {
            Array.ForEach(hideObjs, obj => obj.SetActive(true));
            ShowCloud(false, tFxCloud);
        }
        
        void ShowWhenClose()
        {
            rewardCamera.gameObject.SetActive(false);
            CameraManager.main.gameObject.SetActive(true);
        }

        void PlayOpenBoxSound()
        {
            // This sequence has no id, so DOTween.Kill(this) at the start of the next show does
            // not cancel a pending sound.
            DOTween.Sequence().AppendInterval(openBoxSoundDelay).AppendCallback(() =>
            {
                GamePropAudioSources.instance().PlayOpenBoxSound();
            });
        }

        void ShowCloud(bool show, float time)
        {
            // Only the pending cloud toggle is killed; it is tagged with the cloud object, so the
            // reward sequence tagged with this id keeps running.
            DOTween.Kill(goFxCloud);
            DOTween.Sequence().SetDelay(time).AppendCallback(() =>
            {
                goFxCloud.SetActive(show);
            }).SetId(goFxCloud);
        }

        TweenCallback ShowWithRewardPop(PropertyReward[] rewards, int start, int step)
        {
            return () =>
            {
                ClearPops();
                // The last group may be short: 7 rewards from start 6 with step 3 give a count of
                // 1.
                var count = Math.Min(step, rewards.Length - start);
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < count; i++)
                {
                    var r = rewards[start + i];
                    // Anchors are chosen by group size, so a group of 2 uses popAnchors[1][0] and
                    // [1][1]; popAnchors needs an entry for each size from 1 to 3.
                    var anchor = popAnchors[count - 1][i];
                    popNow.Add(apprConfig.CreateReward(r, anchor, false));
                    if (i != 0)
                    {
                        sb.Append(" + ");
                    }
                    sb.Append(UIUtils.WrapColor(r.GetName(), cHighlight));
                }
                m_RewardsTipsText.text = sb.ToString();
            };
        }

        void ClearPops()
        {
            popNow.ForEach(p => UnityEngine.Object.Destroy(p.gameObject));
            popNow.Clear();
        }
    }
}
