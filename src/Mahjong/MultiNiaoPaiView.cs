/*
 * Shows several bird tiles as one DOTween sequence returned to the caller. A panel step lays out
 * and resets one pooled NiaoPaiView per tile. When the winner is South, a flash step lights each
 * tile back in turn. A reveal step then turns each tile face up, dimming misses and marking hits,
 * and a final step shows the score and an effect. The Make* methods build every callback up front,
 * each closed over data and an index, but the callbacks read niaoPaiList when they run, so the
 * panel callback must come first. Killing the sequence runs Reset.
 */
using System;
using System.Collections.Generic;
using Components;
using Components.Audio;
using Components.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using MITEDEX;

namespace Mahjong
{
    public class MultiNiaoPaiView : MonoBehaviour
    {
        /// <summary>
        /// Pool of tile views. Its Update reuses or creates views to match the tile count.
        /// </summary>
        ListView<NiaoPaiView> niaoPaiList = new ListView<NiaoPaiView>();
        
        [Header("线性布局"), TooltipAttribute("鸟牌偏移")]
        public Vector2 offsetBird = new Vector2(200, 0);
        [TooltipAttribute("文字偏移")]
        public Vector2 offsetText = new Vector2(0, -200);

        [Header("环形布局"), TooltipAttribute("使用环形布局的最小个数")]
        public int minToUseCircle = 5;
        [TooltipAttribute("使用固定角度的最大个数")]
        public int maxToFixAngle = 4;
        [TooltipAttribute("固定角度")]
        public float angleMaxBird = 60;
        [TooltipAttribute("鸟牌x半径")]
        public float radiusXBird = 400;
        [TooltipAttribute("鸟牌y半径")]
        public float radiusYBird = 500;
        [TooltipAttribute("鸟牌偏移")]
        public Vector2 offsetAll = new Vector2(0, -50);

        [TooltipAttribute("灰暗牌背")]
        public Material mBackDark;
        [TooltipAttribute("灰暗牌面")]
        public Material mFaceDark;
        [TooltipAttribute("鸟牌背景")]
        public GameObject goNiaoBG;
        [TooltipAttribute("鸟牌预设")]
        public NiaoPaiView prefNiaoPai;
        [TooltipAttribute("鸟牌音效")]
        public AudioClip acNiaoPai;
        [TooltipAttribute("扎中音效")]
        public AudioClip acNiaoPaiHit;
        [TooltipAttribute("鸟牌番数")]
        public Text txtFanShu;
        [TooltipAttribute("番数特效")]
        public GameObject[] fxFan;
        [TooltipAttribute("番数音效")]
        public AudioClip acFan;

        [Header("自定义布局"), TooltipAttribute("位置坐标")]
        public Vector2Array[] customPosList;

        /// <summary>
        /// Puts tiles in a row centered on index mid = (count - 1) / 2. For count 3, the factors
        /// passed to WithMulX are -1, 0 and 1. offsetText is added to each tile position, and
        /// txtFanShu is placed at offsetText too.
        /// </summary>
        Vector2[] CalLinearPos(int count)
        {
            var posList = new Vector2[count];
            var mid = (count - 1f) / 2f;
            for (int i = 0; i < count; i++)
            {
                posList[i] = offsetBird.WithMulX(i - mid) + offsetText;
            }
            return posList;
        }
        Vector2[] CalCirclePos(int count)
        {
            var posList = new Vector2[count];
            var mid = (count - 1) / 2f;
            // The fixed angle only applies when count is at most maxToFixAngle. With the defaults
            // (5 and 4) this method is only reached for 5 or more tiles, so 360/count is used.
            var angle = count <= maxToFixAngle ? angleMaxBird : 360f / count;
            for (int i = 0; i < count; i++)
            {
                // Angles are spread around 90°, straight up, and decrease with i. For example,
                // count 6 gives angle 60 and mid 2.5, so tile 0 sits at 240°: (cos·400, sin·500) +
                // offsetAll ≈ (-200, -483).
                float theta = 90 - angle * (i - mid);
                theta *= Mathf.Deg2Rad;
                posList[i] = new Vector2(Mathf.Cos(theta) * radiusXBird, Mathf.Sin(theta) * radiusYBird) + offsetAll;
            }
            return posList;
        }

        public Sequence ShowNiaoPai( MITEDEXBirdResultData data, float interval )
        {
            // The flash step, and the gaps between reveals, only happen when data.winner is South.
            var isZhuazhongZhuang = data.winner == WindDirection.South;
            var tileCount = data.tiles.Count;

            var seq = DOTween.Sequence();

            seq.AppendCallback( MakeShowNiaoPanel( data ) );

            if (isZhuazhongZhuang)
            {
                seq.AppendInterval(interval);
                // The loop runs once past the last tile, so the final callback only dims the last
                // lit tile.
                for (int i = 0; i <= tileCount; i++)
                {
                    int j = i;
                    if (j > 0)
                    {
                        seq.AppendInterval(interval);
                    }
                    seq.AppendCallback(MakeFlashSingleNiao(data, j));
                }
            }
            seq.AppendInterval( interval );
            // A working copy of the hits. Each match removes one entry, so duplicate ids use up
            // hits one by one: tiles [5, 5] with hits [5] mark only the first 5.
            var hits = new List<int>( data.hits );
            bool hasFirstHit = false;
            // Also runs once past the last tile, to turn the last tile's background gray. Without
            // the South flash step there are no gaps, so all tiles reveal at the same moment.
            for (int i = 0; i <= tileCount; i++)
            {
                int j = i;
                if( j > 0 && isZhuazhongZhuang )
                {
                    seq.AppendInterval( interval );
                }
                var hit = false;
                if( j < data.tiles.Count )
                {
                    var id = data.tiles[j];
                    if( hits.Contains( id ) )
                    {
                        hit = true;
                        hits.Remove( id );
                    }
                }
                // firstHit is true for the first hit only, so the hit sound plays once per show.
                seq.AppendCallback( MakeShowSingleNiao( data, j, hit, hit && !hasFirstHit ) );
                if( hit )
                {
                    hasFirstHit = true;
                }
            }
            seq.AppendInterval( interval );
            seq.AppendCallback( MakeShowFan( data ) );
            seq.onKill = Reset;

            return seq;
        }

        DG.Tweening.TweenCallback MakeShowNiaoPanel( MITEDEXBirdResultData data )
        {
            Vector2[] posList;
            // The prefab's face material is read when ShowNiaoPai is called. It is put back on
            // every view so faces dimmed by an earlier show look normal again.
            var mFaceOld = prefNiaoPai.tile.GetMaterial( Tile.MaterialSlots.Face );
            var tileCount = data.tiles.Count;
            if( tileCount < minToUseCircle )
            {
                posList = CalLinearPos( tileCount );
                ( ( RectTransform )txtFanShu.transform ).anchoredPosition = offsetText;
            }
            else
            {
                // From minToUseCircle tiles up, a custom position list for this tile count is used
                // if one is configured; if not, the ellipse is used. The score text goes to the
                // center.
                posList = customPosList.SafeGetWithDefault( tileCount, new Vector2Array() ).array;
                if( posList.IsNullOrEmpty() )
                {
                    posList = CalCirclePos( tileCount );
                }
                ( ( RectTransform )txtFanShu.transform ).anchoredPosition = Vector2.zero;
            }
            return () =>
            {
                niaoPaiList.Update( ( view, idx ) =>
                {
                    ( ( RectTransform )view.transform ).anchoredPosition = posList[ idx ];
                    // Positions are worked out when ShowNiaoPai builds the sequence; the callback
                    // only applies them when it runs.
                    view.tile.Code = data.tiles[ idx ];
                    // Each view starts at zero rotation with a dark back and a gray background.
                    // The reveal step later turns the tile 180° on Y.
                    view.tile.transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 0 ) );
                    view.tile.SetMaterial( mFaceOld, Tile.MaterialSlots.Face | Tile.MaterialSlots.FaceBorder );
                    view.tile.SetMaterial( mBackDark, Tile.MaterialSlots.Back );
                    view.imgBg.color = Color.gray;
                    view.hitFx.SetActive( false );
                }, tileCount, () => {
                    // New views are copies of the prefab under the prefab's parent.
                    return Instantiate( prefNiaoPai, prefNiaoPai.transform.parent, false );
                });

                txtFanShu.gameObject.SetActive( false );
                goNiaoBG.SetActive( true );
            };
        }
        DG.Tweening.TweenCallback MakeFlashSingleNiao( MITEDEXBirdResultData data, int idx )
        {
            // The prefab's normal back material is used to light the current tile.
            Material mBackOld = prefNiaoPai.tile.GetMaterial( Tile.MaterialSlots.Back );
            return () =>
            {
                // Lights the current tile's back and dims the previous one. For idx equal to the
                // tile count, only the dimming happens.
                if( idx < data.tiles.Count )
                {
                    var view = niaoPaiList.list[idx];
                    view.tile.SetMaterial( mBackOld, Tile.MaterialSlots.Back );
                    view.imgBg.color = Color.white;
                    App.audioPlayer.PlayOneShot(acNiaoPai);
                }
                if (idx > 0)
                {
                    var view = niaoPaiList.list[idx - 1];
                    view.tile.SetMaterial(mBackDark, Tile.MaterialSlots.Back);
                    view.imgBg.color = Color.gray;
                }
            };
        }
        DG.Tweening.TweenCallback MakeShowSingleNiao( MITEDEXBirdResultData data, int idx, bool hit, bool firstHit )
        {
            return () =>
            {
                if( idx < data.tiles.Count )
                {
                    // Turns the tile face up. A hit turns on its effect; a miss gets the dark face
                    // material.
                    var view = niaoPaiList.list[idx];
                    view.tile.transform.localRotation = Quaternion.Euler( new Vector3( 0, 180, 0 ) );
                    if( hit )
                    {
                        view.hitFx.SetActive( true );
                        if( firstHit )
                        {
                            App.audioPlayer.PlayOneShot(acNiaoPaiHit);
                        }
                    }
                    else
                    {
                        view.tile.SetMaterial( mFaceDark, Tile.MaterialSlots.Face | Tile.MaterialSlots.FaceBorder );
                    }
                    view.imgBg.color = Color.white;
                    App.audioPlayer.PlayOneShot( acNiaoPai );
                }
                if( idx > 0 )
                {
                    var view = niaoPaiList.list[idx - 1];
                    view.imgBg.color = Color.gray;
                }
            };
        }
        DG.Tweening.TweenCallback MakeShowFan( MITEDEXBirdResultData data )
        {
            return () =>
            {
                txtFanShu.text = string.Format( "+{0}番", data.birdScore );
                txtFanShu.gameObject.SetActive( true );
                var tileCount = data.tiles.Count;
                var hitCount = data.hits.Count;
                // When every tile is a hit and there are at least 5 tiles, effect 10 is used
                // instead of the hit count. For example, 6 of 6 hits uses fxFan[10], while 4 of 4
                // uses fxFan[4].
                if( tileCount >= 5 && hitCount == tileCount )
                {
                    hitCount = 10;
                }
                var fxFan = this.fxFan.SafeGet( hitCount );
                if( fxFan != null )
                {
                    fxFan.SetActive( true );
                }
                App.audioPlayer.PlayOneShot(acFan);
            };
        }
        /// <summary>
        /// Runs when the sequence is killed. It hides the background panel and every score effect.
        /// </summary>
        void Reset()
        {
            goNiaoBG.SetActive( false );
            foreach( var fx in this.fxFan )
            {
                if( fx != null )
                {
                    fx.SetActive( false );
                }
            }
        }
    }
}
