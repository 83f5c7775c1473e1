/*
 * Animates the single bird tile for the Mo1Niao rule. It takes the tile at TileManager's HeadIndex
 * and gives it the drawn code. The tile lifts, turns, pauses, then flies to the winner's show root
 * while a background panel scales up; the score text appears, and after a hold onClose is called.
 * Every tween sits in one DOTween sequence whose id is this view. Killing that sequence, whether
 * it completes or the next model arrives, runs onKill, which puts the tile back and hides the
 * panel, text and effects. Models with other rule types or null data are ignored completely.
 */
using System;
using Components;
using DG.Tweening;
using GameBase;
using Mahjong;
using UnityEngine;
using MITEDEX;
using MITEDEX.Comm;

namespace Mahjong
{
    [Serializable, EventQueueMessage("", "game")]
    public struct ZhaNiaoViewModel
    {
        /// <summary>
        /// onClose defaults to null; every call site checks it before invoking.
        /// </summary>
        public ZhaNiaoViewModel( bool show, MITEDEXBirdResultData data, Action onClose = null )
        {
            this.show = show;
            this.data = data;
            this.onClose = onClose;
        }
        public bool show;
        public MITEDEXBirdResultData data;
        public Action onClose;
    }
    public class Mo1NiaoView : Components.ModelingViewInTime<ZhaNiaoViewModel>
    {
        [TooltipAttribute("翻牌时间")]
        public float tFanNiao = .3f;
        [TooltipAttribute("翻后停顿")]
        public float tWait = 0.3f;
        [TooltipAttribute("飞牌时间")]
        public float tFly = 0.3f;
        [TooltipAttribute("翻牌偏移")]
        public Vector3 posFanNiaoOffset;
        [TooltipAttribute("翻牌偏移")]
        public Vector3 rotFanNiao;
        [TooltipAttribute("翻牌特效")]
        public GameObject goFanPai;
        [TooltipAttribute("翻牌音效")]
        public AudioClip acFanPai;
        [TooltipAttribute("放大时间")]
        public float tShow = 0.3f;
        [TooltipAttribute("放大倍数")]
        public float scaleShow = 1.1f;
        [TooltipAttribute("展示位置")]
        [ArrayLabel(typeof(WindDirection))]
        public Transform[] tfShowRoot;
        [TooltipAttribute("图片背景")]
        public Transform tfShowUI;
        [TooltipAttribute("番数文字")]
        public TextMesh tmFan;
        [TooltipAttribute("番数特效")]
        public GameObject[] fxFan;
        [TooltipAttribute("停留时间")]
        public float tHold = 2f;
        [TooltipAttribute("扎鸟音效")]
        public AudioClip acBird;
        protected override void UpdateModel( ZhaNiaoViewModel model, ref float timeTaken )
        {
            // This check runs before the Kill below, so a model for another rule leaves a running
            // animation untouched.
            if( model.data == null || model.data.ruleType != BirdRuleType.Mo1Niao )
            {
                return;
            }
            // Kills the previous sequence without completing it, so its onClose is not called but
            // its onKill restores the tile. A hide model (show false) therefore stops and resets
            // the animation.
            DOTween.Kill(this, false);
            if (!model.show)
            {
                return;
            }
            var tiles = TileManager.Instance.GetTiles();
            var idx = TileManager.Instance.HeadIndex;
            // With no tile at the head index, nothing is animated and onClose is called at once,
            // so callers waiting on it are not stuck.
            if (idx >= tiles.Count)
            {
                Debug.LogWarningFormat("no tile when zhaniao. {0}/{1}", idx, TileManager.Instance.GetTiles().Count);
                if (model.onClose != null)
                    model.onClose();
                return;
            }
            var tileNiao = tiles[idx];
            tileNiao.Code = model.data.moTile;
            var tfNiao = tileNiao.transform;
            // Local rotation and world position are saved here and written back in onKill.
            var oldRot = tfNiao.localRotation;
            var oldPos = tfNiao.position;
            // The winner's int value indexes tfShowRoot, which is laid out by WindDirection.
            var tfCenter = tfShowRoot[(int)model.data.winner];
            tfShowUI.gameObject.SetActive(true);
            tfShowUI.position = tfCenter.position;
            tfShowUI.localScale = Vector3.zero;
            goFanPai.transform.position = oldPos;
            goFanPai.SetActive(true);
            App.audioPlayer.PlayOneShot(acFanPai);
            // The effect is picked by model.data.moPoint; if nothing is found there, no effect is
            // shown.
            var fxFan = this.fxFan.SafeGet(model.data.moPoint);
            if( fxFan != null )
            {
                fxFan.SetActive( true );
            }
            // Joined tweens start together with the Append before them. With the defaults (0.3 s
            // lift, 0.3 s wait, 0.3 s fly with 0.3 s scaling, 2 s hold), onClose fires about 2.9 s
            // after the start.
            DOTween.Sequence().SetId(this)
                .Append(tfNiao.DOMove(oldPos + posFanNiaoOffset, tFanNiao))
                .Join(tfNiao.DORotateQuaternion(Quaternion.Euler(rotFanNiao), tFanNiao))
                .AppendInterval( tWait )
                .Append(tfNiao.DOMove(tfCenter.position, tFly))
                .Join(tfNiao.DORotateQuaternion(tfCenter.rotation, tFly))
                .Join(tfNiao.DOScale(scaleShow, tShow))
                .Join(tfShowUI.DOScale(1f, tShow))
                .AppendCallback(() => {
                    // For example, a birdScore of 3 shows "+3番".
                    tmFan.text = string.Format("+{0}番", model.data.birdScore);
                    tmFan.gameObject.SetActive(true);
                    App.audioPlayer.PlayOneShot(acBird);
                })
                .AppendInterval( tHold )
                .AppendCallback(() => {
                    // After this last callback the sequence completes, and it is killed
                    // automatically by default, so onKill resets everything right after onClose.
                    if (model.onClose != null)
                        model.onClose();
                })
                .onKill = () =>
                {
                    goFanPai.SetActive(false);
                    tfShowUI.gameObject.SetActive(false);
                    tmFan.gameObject.SetActive(false);
                    // Puts the tile back at its saved position and scale.
                    tfNiao.position = oldPos;
                    tfNiao.localScale = Vector3.one;
                    tfNiao.localRotation = oldRot;
                    foreach( var fx in this.fxFan )
                    {
                        if( fx != null )
                        {
                            fx.SetActive( false );
                        }
                    }
                };
        }
    }
}
