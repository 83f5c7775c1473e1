/*
 * Plays the bird-tile reveal for one round. UpdateModel stores the model and restarts a coroutine
 * that reuses a single offscreen tile and camera to render each tile face, then the tile back,
 * into render textures before showing the panel. The winner gets a start button with a countdown;
 * other players see the reveal at once along with the next-game button. The reveal raises each
 * tile briefly, then flips them one by one, keeping hit tiles raised with a bird animation, shows
 * the fan total, and Close finally hands the stored balance message to the model's callback.
 */
using System.Collections;
using Common.AudioSystem;
using Common.Tools;
using Components.Game;
using Components.Game.View;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace MITEDEX
{
    public class MITEDEXBirdEfxView : Components.ModelingViewInTime<BirdPaiModel>
    {
        /// <summary> 是否关闭界面
        [SerializeField] private bool m_IsCloseView = true;
        /// <summary> 隐藏界面延迟时间
        [SerializeField] private float DelayCloseTime = 2.5f;

        /// <summary> 整个界面 
        [SerializeField] private GameObject m_ViewObj;
        /// <summary> 麻将的图像 
        [SerializeField] private RawImage[] m_TileRawImageArray;
        /// <summary> 麻将的图像对应的渲染图像
        [SerializeField] private RenderTexture[] m_TileRenderTextureArray;
        /// <summary> 渲染图像相机 
        [SerializeField] private Camera zhaNiaoEfxCam;
        /// <summary> 渲染的麻将 
        [SerializeField] private Mahjong.Tile m_Tile;
        /// <summary> 麻将牌正面角度 
        [SerializeField] private Vector3 m_TileFrontAngles = new Vector3(14, -180, 0);
        /// <summary> 麻将牌反面角度 
        [SerializeField] private Vector3 m_TileBackAngles = new Vector3(-11.9f, 0, 0);
        /// <summary> 麻将反面父节点 
        [SerializeField] private Transform m_BackTrans;
        /// <summary> 麻将正面父节点 
        [SerializeField] private Transform m_FrontTrans;
        /// <summary> 翻牌的麻将牌 
        [SerializeField] private RectTransform[] m_TileObjRectTransArray;
        /// <summary> 摇杆动画间隔时间 
        [SerializeField] private float RotateIntervalTime = 0.3f;
        /// <summary> 开始翻牌的按钮 
        [SerializeField] private GameObject m_BtnObj;
        /// <summary> 倒计时时间 
        [SerializeField] private int TimeCountDown = 5;
        /// <summary> 倒计时文本 
        [SerializeField] private Text m_TimeCountDownText;
        /// <summary> 鸟动画数组 
        [SerializeField] private BirdAnimation[] m_BirdAnimationArray;
        /// <summary> 每个番数对应的特效 
        [SerializeField] private GameObject[] m_FanEfxObjArray;
        /// <summary> 番数特效的坐标 
        [SerializeField] private RectTransform m_FanNumRectTrans;
        /// <summary> 番数特效最终Y坐标 
        [SerializeField] private float m_FanTargetPosY = 147.8f;
        /// <summary> 番数特效移动时间 
        [SerializeField] private float m_FanMoveTime = 0.5f;
        /// <summary> 番数文本 
        [SerializeField] private Text m_FanNumText;
        /// <summary> 关闭按钮 
        [SerializeField] private GameObject m_CloseBtn;
        /// <summary> 继续游戏  
        [SerializeField] private NextGameView m_NextGameBtn;

        /// <summary> 扎鸟界面数据 
        private BirdPaiModel m_Model;
        /// <summary> 更新界面 
        protected override void UpdateModel(BirdPaiModel model, ref float timeTaken)
        {
            // Every coroutine reads m_Model, so a newer model replaces the data of any reveal
            // still running.
            m_Model = model;
            RendImages();
        }

        void RendImages()
        {
            // The previous render pass is stopped so two models never drive the shared camera and
            // tile at once.
            if (m_BirdIEnumerator != null) StopCoroutine(m_BirdIEnumerator);
            m_BirdIEnumerator = RendImagesCor();
            StartCoroutine(m_BirdIEnumerator);
        }

        IEnumerator RendImagesCor()
        {
            m_Tile.transform.localEulerAngles = m_TileFrontAngles;
            // One frame is yielded per render so each face is drawn before the tile code changes;
            // model.tiles needs at least as many entries as there are raw images.
            for (int i = 0; i < m_TileRawImageArray.Length; i++)
            {
                m_Tile.Code = m_Model.tiles[i];
                zhaNiaoEfxCam.targetTexture = m_TileRenderTextureArray[i];
                zhaNiaoEfxCam.Render();
                yield return null;
            }
            m_Tile.transform.localEulerAngles = m_TileBackAngles;
            // The extra texture after the face textures holds the back, which Reset gives every
            // image; the texture array therefore needs one element more than the image array.
            zhaNiaoEfxCam.targetTexture = m_TileRenderTextureArray[m_TileRawImageArray.Length];
            zhaNiaoEfxCam.Render();
            yield return null;
            m_ViewObj.SetActive(true);
            Reset();
            if (m_Model.isWinner)
            {
                m_BtnObj.SetActive(true);
                m_NextGameBtn.Close();
                m_TimeCountDownIEnumerator = ShowTimeCountDown();
                StartCoroutine(m_TimeCountDownIEnumerator);
            }
            else
            {
                m_BtnObj.SetActive(false);
                // The next-game click stops the reveal and hides the panel without going through
                // Close, so onReceiveGameBalance is not called on this path.
                m_NextGameBtn.UpdateModel(m_Model.NextGameModel.WrapOnClick(() =>
                {
                    StopAllCoroutines();
                    Reset();
                    m_ViewObj.SetActive(false);
                }));
                yield return StartCoroutine(ShowRotateSelectedBirds());
            }
        }

        IEnumerator m_TimeCountDownIEnumerator;
        /// <summary>
        /// With TimeCountDown 5 the label shows 5, then 4 down to 0 one second apart, and the
        /// reveal starts on its own after five seconds unless OnClickBtn stopped the countdown
        /// first.
        /// </summary>
        IEnumerator ShowTimeCountDown()
        {
            m_TimeCountDownText.gameObject.SetActive(true);
            m_TimeCountDownText.text = TimeCountDown.ToString();
            for (int i = TimeCountDown; i > 0; i--)
            {
                yield return new WaitForSeconds(1f);
                m_TimeCountDownText.text = (i-1).ToString();
            }
            m_TimeCountDownText.gameObject.SetActive(false);
            m_BtnObj.SetActive(false);
            StartCoroutine(ShowRotateSelectedBirds());
        }

        /// <summary> 还原 
        void Reset()
        {
            // Returns every tile to the back parent showing the back texture, hides birds,
            // effects, countdown and close button, and puts the fan label back at its start height
            // for the next tween.
            for (int i = 0; i < m_TileObjRectTransArray.Length; i++)
            {
                NormalizeSetTileObjTrans(i, m_BackTrans);
            }
            for (int i = 0; i < m_TileRawImageArray.Length; i++)
            {
                m_TileRawImageArray[i].texture = m_TileRenderTextureArray[m_TileRenderTextureArray.Length - 1];
            }
            for (int i = 0; i < m_BirdAnimationArray.Length; i++)
            {
                m_BirdAnimationArray[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < m_FanEfxObjArray.Length; i++)
            {
                m_FanEfxObjArray[i].SetActive(false);
            }
            m_TimeCountDownText.gameObject.SetActive(false);
            m_FanNumRectTrans.gameObject.SetActive(false);
            m_CloseBtn.SetActive(false);
            var pos = m_FanNumRectTrans.anchoredPosition3D;
            pos.y = m_FanInitPosY;
            m_FanNumRectTrans.anchoredPosition3D = pos;
        }

        /// <summary> 每个麻将牌对应的坐标 
        [SerializeField] private Vector3[] m_TileObjAnchoredPosArray;
        /// <summary> 移动番数初始Y坐标
        [SerializeField] private float m_FanInitPosY = 21;

        /// <summary> 麻将牌协程 
        IEnumerator m_BirdIEnumerator;

        /// <summary> 依次翻开鸟牌 
        IEnumerator ShowRotateSelectedBirds()
        {
            yield return new WaitForSeconds(0.2f);
            // First pass: each tile is raised alone in turn while still showing its back.
            for (int i = 0; i < m_TileObjRectTransArray.Length; i++)
            {
                ShowOnlyOneTile(i);
                MITEDEXAudioSourceManager.Instance.PlayBirdSfx();
                yield return new WaitForSeconds(RotateIntervalTime);
            }
            // Second pass: each tile gets its face and is raised; the one before it is lowered
            // again unless it was a hit, so hits stay raised. Bird animations share the tile
            // index.
            var isBeforeABird = false;
            for (int i = 0; i < m_TileObjRectTransArray.Length; i++)
            {
                m_TileRawImageArray[i].texture = m_TileRenderTextureArray[i];
                NormalizeSetTileObjTrans(i, m_FrontTrans);
                if (i > 0 && !isBeforeABird) NormalizeSetTileObjTrans(i - 1, m_BackTrans);
                if (IsBird(m_Model.tiles[i]))
                {
                    isBeforeABird = true;
                    m_BirdAnimationArray[i].Show();
                }
                else
                {
                    isBeforeABird = false;
                }
                MITEDEXAudioSourceManager.Instance.PlayBirdSfx();
                yield return new WaitForSeconds(RotateIntervalTime);
            }
            // The last tile has no successor to lower it, so it is lowered here unless it was a
            // hit.
            if (!isBeforeABird) NormalizeSetTileObjTrans(m_TileObjRectTransArray.Length - 1, m_BackTrans);
            ShowFan();
            m_CloseBtn.SetActive(true);
            DelayClose();
        }

        /// <summary> 显示番数 
        void ShowFan()
        {
            MITEDEXAudioSourceManager.Instance.PlayBirdResultSfx();
            m_FanNumRectTrans.gameObject.SetActive(true);
            // Effect choice: a total of 1 uses effect 0, 2 to 5 use effect 1, 6 uses effect 2 and
            // 12 uses effect 3; totals of 7 or more only log an error.
            var fanCount = CountFans();
            m_FanNumText.text = "+" + fanCount + "番";
            // Tweens up from m_FanInitPosY, which Reset restores before each reveal.
            m_FanNumRectTrans.DOLocalMoveY(m_FanTargetPosY, m_FanMoveTime);
            switch (fanCount)
            {
                case 1:
                    m_FanEfxObjArray[0].SetActive(true);
                    break;
                case 2:
                case 3:
                case 4:
                case 5:
                    m_FanEfxObjArray[1].SetActive(true);
                    break;
                case 6:
                    m_FanEfxObjArray[2].SetActive(true);
                    break;
                case 12:
                    m_FanEfxObjArray[3].SetActive(true);
                    break;
                default:
                    PrettyLog.Error("错误：扎鸟无此种番数" + fanCount);
                    break;
            }
        }

        private int CountFans()
        {
            // The hit count is the fan total except in two cases: no hits count as 6 and six hits
            // as 12, so three hits show +3.
            switch (m_Model.hits.Count)
            {
                case 0:
                    return 6;
                case 6:
                    return 12;
                default:
                    return m_Model.hits.Count;
            }
        }

        /// <summary> 延迟X秒后关闭 
        void DelayClose()
        {
            // With m_IsCloseView off the panel stays up, and Close does nothing either.
            if (m_IsCloseView) StartCoroutine(DelayCloseCor());
        }

        /// <summary> 延迟X秒后关闭协程 
        IEnumerator DelayCloseCor()
        {
            yield return new WaitForSeconds(DelayCloseTime);
            Close();
        }

        /// <summary> 关闭界面 
        public void Close()
        {
            if (m_IsCloseView)
            {
                // Also stops any countdown or reveal still running before resetting, then passes
                // the balance message on with the ticks it was received at.
                StopAllCoroutines();
                Reset();
                m_ViewObj.SetActive(false);
                if (m_Model.onReceiveGameBalance != null)
                {
                    m_Model.onReceiveGameBalance(m_Model.balanceMsg, m_Model.receiveTimeTicks);
                }
            }
        }

        /// <summary> 显示指定下标的麻将牌 
        /// <param name="index">下标 
        void ShowOnlyOneTile(int index)
        {
            for (int i = 0; i < m_TileObjRectTransArray.Length; i++)
            {
                if (i == index)
                {
                    NormalizeSetTileObjTrans(i, m_FrontTrans);
                }
                else
                {
                    NormalizeSetTileObjTrans(i, m_BackTrans);
                }
            }
        }

        /// <summary> 初始化设置麻将牌父节点 
        /// <param name="tileObjIndex">孩子节点下标 
        /// <param name="parentTrans">父节点 
        void NormalizeSetTileObjTrans(int tileObjIndex, Transform parentTrans)
        {
            // SetParent keeps the world position, so scale, rotation and anchored position are
            // reset to the stored slot for this index after each move.
            m_TileObjRectTransArray[tileObjIndex].SetParent(parentTrans);
            m_TileObjRectTransArray[tileObjIndex].localScale = Vector3.one;
            m_TileObjRectTransArray[tileObjIndex].localEulerAngles = Vector3.zero;
            m_TileObjRectTransArray[tileObjIndex].anchoredPosition3D = m_TileObjAnchoredPosArray[tileObjIndex];
        }

        /// <summary> 是否是鸟牌 
        bool IsBird(int tileCode)
        {
            // Matches by tile code, so two drawn tiles with the same code both count as hits.
            for (int i = 0; i < m_Model.hits.Count; i++)
            {
                if (tileCode == m_Model.hits[i]) return true;
            }
            return false;
        }

        /// <summary> 按钮回调 
        public void OnClickBtn()
        {
            m_BtnObj.SetActive(false);
            // Stopping the countdown keeps it from starting a second reveal when it runs out.
            if(m_TimeCountDownIEnumerator!=null) StopCoroutine(m_TimeCountDownIEnumerator);
            m_TimeCountDownText.gameObject.SetActive(false);
            StartCoroutine(ShowRotateSelectedBirds());
        }
    }
}
