/*
 * Plays the bird draw. Each bird in the model is handled in turn: drawn from the back of the wall,
 * optionally flown to its wind, and left as a hit or miss marker. onFinish runs after the last
 * bird.
 */
using System.Collections;
using Components;
using CSMJ.Messages;
using DG.Tweening;
using Mahjong;
using UnityEngine;

namespace CSMJ.Room
{
    /// <summary>
    /// 新扎鸟
    /// </summary>
    public class ZhaNiaoView : ModelingViewInTime<ZhaNiaoModel>
    {

        public CSMJBirdManager _birdManager;
        //代理显示结果函数
        System.Action onFinish;

        protected override void UpdateModel(ZhaNiaoModel model, ref float timeTaken)
        {
            // Stored before the birds start: with no bird to wait for, they finish at once and call
            // it.
            onFinish = model.onFinish;
            timeTaken = recvBirdPai(model);
        }

        /// <summary>
        /// Reports 0 either way, so completion is signalled only through onFinish. A reset drops
        /// the pending onFinish, stops running birds, and clears all markers and the first-bird
        /// delay.
        /// </summary>
        public float recvBirdPai(ZhaNiaoModel msg)
        {
            if (msg.reset)
            {
                onFinish = null;
                base.StopAllCoroutines();
                _birdManager.Clear();
                return 0f;
            }

            StartCoroutine(PlayBirdCo(msg));
            return 0f;
        }

        private IEnumerator PlayBirdCo(ZhaNiaoModel msg)
        {
            foreach (ZhaNiaoModel.SingleModel single in msg.Birds)
            {
                yield return PlaySingleBird(single, msg.skipFlow, !msg.isHistory);
            }

            if (onFinish != null)
                onFinish();
        }

        private IEnumerator PlaySingleBird(ZhaNiaoModel.SingleModel msg, bool skipFlow, bool showResult)
        {
            var bird = TileManager.Instance.DrawSingleFromBack(false);
            // With skipFlow set, or with no tile left to draw, the flight is skipped but the
            // marker is still spawned.
            if (bird != null && !skipFlow)
            {
                bird.Code = msg.tileCode;
                yield return _birdManager.FlyBird(bird, msg.wind);
            }

            // 显示中鸟不中鸟
            _birdManager.SpawnBird(msg.wind, msg.birdType, msg.tileCode);

            // Outside history playback, Winner and Loser birds play a sound. Every bird then
            // pauses for singleBirdDuration, 1.5 seconds by default, before the next.
            if (showResult)
            {
                if (msg.birdType == BirdType.Winner
                || msg.birdType == BirdType.Loser)
                {
                    MahjongAudioSourceManagerGeneric<CSMJAudioSourceManager>.Instance.PlayBirdSfx();
                }

                // 每个鸟之间停顿
                yield return new WaitForSeconds(_birdManager.singleBirdDuration);
            }
        }
    }
}
