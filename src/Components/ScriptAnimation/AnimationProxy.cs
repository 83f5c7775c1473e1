/*
 * Moves objects along a straight line plus a curved offset. Vector3Curve samples three curves to
 * build one vector. DynamicCureAnim adds a linear share of the distance to that curve offset and
 * wraps the result in a DOTween that drives t from 0 to 1. For each path in an Effect,
 * DynamicFlyAnim creates a copy of a prefab that flies from source to destination inside one
 * sequence. It can also play a delayed sound, and it destroys the copies when the sequence is
 * killed. CreateEffect builds a path from every loser to every winner of a settlement.
 */
using System;
using System.Linq;
using UnityEngine;
using Nornerio.Bamboo.Prop.Data;
using DG.Tweening;

namespace Components.ScriptAnimation
{
    /// <summary>
    /// 动态曲线移动效果
    /// </summary>
    [Serializable]
    public class Vector3Curve
    {
        public AnimationCurve x;
        public AnimationCurve y;
        public AnimationCurve z;

        /// <summary>
        /// Each axis curve is sampled at the same t on its own.
        /// </summary>
        public Vector3 Evaluate(float t)
        {
            return new Vector3()
            {
                x = x.Evaluate(t),
                y = y.Evaluate(t),
                z = z.Evaluate(t),
            };
        }
    }

    public static class DynamicCureAnim
    {
        /// <summary>
        /// The value at t is the linear share of delta plus the scaled curve, so it equals delta at
        /// t = 1 only when the curve is 0 there. For example, delta 10, t 0.5, curve 0.2 and scale
        /// 3 give 5 + 0.6 = 5.6.
        /// </summary>
        public static float AbsoluteDelta(float t, float delta, AnimationCurve cure, float cureScale)
        {
            return delta * t + cureScale * cure.Evaluate(t);
        }

        public static Vector3 AbsoluteDelta(float t, Vector3 delta, Vector3Curve cure, Vector3 cureScale)
        {
            return delta * t + ExpandedVector.Mul(cureScale, cure.Evaluate(t));
        }

        public static float ScaleDelta(float t, float delta, AnimationCurve cure)
        {
            // Here the curve scales the whole delta, so t acts only through the curve.
            return delta * cure.Evaluate(t);
        }

        public static Vector3 ScaleDelta(float t, Vector3 delta, Vector3Curve cure)
        {
            return ExpandedVector.Mul(delta, cure.Evaluate(t));
        }

        public static Tweener CreateAbsoluteAnim(Transform tr, Vector3 posTo, Vector3Curve posOffset, Vector3 offsetScale, float time)
        {
            // The start position is captured when the tween is created, not when it begins
            // playing.
            var from = tr.position;
            var delta = posTo - from;
            return DOTween.To((float t) =>
            {
                tr.position = from + DynamicCureAnim.AbsoluteDelta(t, delta, posOffset, offsetScale);
            }, 0.0f, 1.0f, time);
        }

        public static Tweener CreateAbsoluteAnim(Transform fromTrans, Transform toTrans, Vector3Curve posOffset, Vector3 offsetScale, float time)
        {
            // The destination is read again on every update, so the flight follows a moving target
            // while the start stays fixed.
            var initialPos = fromTrans.position;

            return DOTween.To((float t) =>
            {
                fromTrans.position = initialPos + DynamicCureAnim.AbsoluteDelta(t, toTrans.position - initialPos, posOffset, offsetScale);
            }, 0.0f, 1.0f, time);
        }
    }

    public class DynamicFlyAnim : ModelingViewInTime<DynamicFlyAnim.Effect>
    {
        [Serializable]
        public class FlyPath
        {
            /// <summary>
            /// 轨迹起点
            /// </summary>
            public Transform scr;
            /// <summary>
            /// 轨迹终点
            /// </summary>
            public Transform dest;
        }

        [Serializable]
        public class Effect
        {
            /// <summary>
            /// 路径集
            /// </summary>
            public FlyPath[] flyPaths;
        }

        [Serializable]
        public class Config
        {
            /// <summary>
            /// 轨迹动画的提前时间，通常需要在牌局结算后等一会再开始播放，这个字段用来保证播动画的过程中预留一部分时间来突出牌局的结束画面。
            /// </summary>
            public float tFlyDelay;
            /// <summary>
            /// 动画动作耗时
            /// </summary>
            public float tFly;
            /// <summary>
            /// 动画动作的销毁延时
            /// </summary>
            public float tDestroyDelay;
            /// <summary>
            /// 动作预制件
            /// </summary>
            public GameObject prefabFly;
            /// <summary>
            /// 预制件位置偏移曲线
            /// </summary>
            public Vector3Curve flyOffset;
            /// <summary>
            /// 动作偏移曲线归一化坐标向量
            /// </summary>
            public Vector3 flyOffsetScale;
            /// <summary>
            /// 轨迹动画专属音效
            /// </summary>
            public AudioClip audio;
            /// <summary>
            /// 轨迹动画专属音效时间延迟，避免与牌局结束的声音太近。
            /// </summary>
            public float tAudioDelay;
        }

        public Config cfg;

        protected override void UpdateModel(Effect model, ref float timeTaken)
        {
            // Kills tweens tagged with this view, so only one fly effect runs at a time; the
            // killed sequence's onKill removes its copies.
            DG.Tweening.DOTween.Kill(this);
            //杀上一次的轨迹效果
            Fly(cfg, model).SetId(this);
            // Reports the full run through timeTaken. For example, 0.5 + 1 + 0.3 gives 1.8
            // seconds.
            timeTaken = cfg.tFlyDelay + cfg.tFly + cfg.tDestroyDelay;
        }

        public static Sequence Fly(Config cfg, Effect model)
        {
            if (cfg.audio)
            {
                // The sound plays in its own sequence, not joined to seq, so the caller's SetId
                // does not tag it.
                DG.Tweening.DOTween.Sequence().PrependInterval(cfg.tAudioDelay).AppendCallback(() =>
                {
                    App.audioPlayer.PlayOneShot(cfg.audio);
                }
                );
            }
            // The timeline waits tFlyDelay, then runs a tFly interval, and every joined flight
            // plays alongside that interval.
            var seq = DG.Tweening.DOTween.Sequence()
                .AppendInterval(cfg.tFlyDelay)
                .AppendCallback(() => { })
                .AppendInterval(cfg.tFly);
            var toDestroy = new System.Collections.Generic.List<GameObject>();

            foreach (var item in model.flyPaths)
            {
                // Placed under the source with its local values kept, so it appears there at once,
                // even during tFlyDelay.
                var go = UnityEngine.Object.Instantiate(cfg.prefabFly, item.scr, false);
                toDestroy.Add(go);
                // Join aligns each flight with the last appended tFly interval, so all paths start
                // and end together.
                seq.Join(DynamicCureAnim.CreateAbsoluteAnim(go.transform, item.dest, cfg.flyOffset, cfg.flyOffsetScale, cfg.tFly));
            }

            // With DOTween's default auto-kill, onKill fires both on completion and on an early
            // kill, so the copies are destroyed in either case.
            seq.AppendCallback(() => { })//留一帧画面的时间
                .AppendInterval(cfg.tDestroyDelay)//停一会再销毁
                .onKill = () =>
                {
                    toDestroy.ForEach(UnityEngine.Object.Destroy);
                };
            return seq;
        }

        public static Effect CreateEffect(System.Collections.Generic.IEnumerable<Components.PerspectiveBalance.PlayerBalanceSecondModel> models, Func<int, Transform> idxConverter)
        {
            /* 整理出赢家与输家，输家钱减少了为负，赢家钱增加了为正 */
            var losers = models.Where(
                m => m.playerInfoChangesModel.moneyChange < 0
            );
            var winers = models.Where(
                m => m.playerInfoChangesModel.moneyChange > 0
            );
            /* 构造数组 让每一个输家都向每一个赢家飞动 */
            var flyPaths = new System.Collections.Generic.List<FlyPath>();
            // Players with zero change get no path. For example, 2 losers and 3 winners give 6
            // paths, and no losers or no winners give an empty array.
            foreach (var loser in losers)
            {
                foreach (var winer in winers)
                {
                    var path = new FlyPath()
                    {
                        scr = idxConverter((int)loser.seat),
                        dest = idxConverter((int)winer.seat),
                    };
                    flyPaths.Add(path);
                }
            }
            /* 构造出飞动动画的数据模型 */
            return new Effect()
            {
                flyPaths = flyPaths.ToArray()
            };
        }
    }
}
