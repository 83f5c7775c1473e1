/*
 * One row of the recorded-game list. Refresh stores a Model and draws the logo, game and player
 * names, score, time, like count, button set and row background from it, so it must run before any
 * click handler, which all read m_Model. Clicks log an analytics event and forward to callbacks on
 * the Model. Collecting a record, or sharing one not yet collected, raises the top mask and calls
 * collectCallback. On success it plays a star-fly animation, swaps in the returned header and
 * calls changeAction; on failure it shows a tip, and the mask comes down either way.
 */
using System;
using Nornerio.Bamboo.Prop.Data;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using Common;
using Components;
using Components.User;

using DG.Tweening;

namespace Home
{
    public class GameRecordItemView : MonoBehaviour
    {
        [SerializeField] private Image m_GameLogoImage;
        [SerializeField] private SpriteAtlas m_LogoAtlas;
        [SerializeField] private Text m_GameNameText;
        [SerializeField] private GameObject m_BigWinObj;
        [SerializeField] private Text m_PlayerNameText;
        [SerializeField] private Text m_WinValueText;
        /// <summary>
        /// Index 0 for a big win, 1 for any other non-negative score, 2 for a loss.
        /// </summary>
        [SerializeField] private Color[] m_WinValueColors;
        /// <summary>
        /// Index 0 for a big win, 1 otherwise; used as the best-fit maximum font size.
        /// </summary>
        [SerializeField] private int[] m_WinValueSizes;
        [SerializeField] private Text m_TimeText;
        [SerializeField] private Text m_BrowseCountText;
        [SerializeField] private Image m_PraiseImage;
        /// <summary>
        /// Index 0 shows not liked, index 1 liked.
        /// </summary>
        [SerializeField] private Sprite[] m_PraiseSprites;
        [SerializeField] private Text m_PraiseCountText;
        [SerializeField] private GameObject m_CollectObj;
        [SerializeField] private GameObject m_DeleteObj;
        [SerializeField] private Image m_BgImage;
        /// <summary>
        /// Two colors alternating by row order: even rows take 0 and odd rows take 1.
        /// </summary>
        [SerializeField] private Color[] m_BgColors;
        [SerializeField] private Color m_BgSelectColor;
        //para for praise
        [SerializeField] private GameObject m_ShareBtn;
        [SerializeField] private RectTransform m_StarTrans;
        [SerializeField] private Image m_StarImage;
        [SerializeField] private RectTransform m_StarSourceParentTrans;
        [SerializeField] private RectTransform m_StarTargetParentTrans;

        /// <summary>
        /// Shown while a collect request and its animation run, and hidden again on success or
        /// failure.
        /// </summary>
        [SerializeField] private GameObject m_TopMask;

        private Model m_Model;

        private float m_IconFlyTime = 0.6f;
        /// <summary>
        /// Seconds for the star's grow and fade-in; m_IconFlyTime is the flight to the target.
        /// </summary>
        private float m_ShowIconTime = 0.3f;

        public void Refresh(Model model)
        {
            m_Model = model;
            // The logo is looked up in the atlas by game sign; an unknown sign gives a null
            // sprite.
            m_GameLogoImage.sprite = m_LogoAtlas.GetSprite(model.recordInfo.GameSign);
            ShowGameName();
            ShowPlayerName();
            m_BigWinObj.SetActive(model.recordInfo.IsBigWin);
            ShowWinValue();
            m_TimeText.text = model.recordInfo.SaveTime.ToString("yyyy/MM/dd HH:mm");
            ShowBrowseCount();
            ShowPraiseCount();
            // The delete and collect buttons are mutually exclusive: collect only for records not
            // yet collected.
            m_DeleteObj.SetActive(model.recordType != GameRecordManageView.GameRecordType.NotCollected);
            m_CollectObj.SetActive(model.recordType == GameRecordManageView.GameRecordType.NotCollected);

            if (m_Model.isSelect)
            {
                m_BgImage.color = m_BgSelectColor;
            }
            else
            {
                // E.g. order 4 gives color 0 and order 7 gives color 1.
                m_BgImage.color = m_BgColors[model.order % 2 == 0 ? 0 : 1];
            }
        }

        private void ShowGameName()
        {
            var gameConfig = Configs.GetGameConfig(m_Model.recordInfo.GameSign);
            if (gameConfig != null)
            {
                // Names containing this three-character text have their first three characters
                // dropped.
                if (gameConfig.GameName.Contains("黄金岛"))
                {
                    m_GameNameText.text = gameConfig.GameName.Substring(3);
                }
                else
                {
                    m_GameNameText.text = gameConfig.GameName;
                }
            }
            else
            {
                // With no config, the raw game sign is shown.
                m_GameNameText.text = m_Model.recordInfo.GameSign;
            }
        }

        /// <summary>
        /// Pending alias lookup for this row, disposed on each Refresh so a reused row does not get
        /// a late name from an earlier record.
        /// </summary>
        private IDisposable _updateAliasTask;
        private void ShowPlayerName()
        {
            _updateAliasTask?.Dispose();

            if (m_Model.recordType == GameRecordManageView.GameRecordType.PlayerShare)
            {
                m_PlayerNameText.transform.parent.gameObject.SetActive(true);
                var userName = m_Model.recordInfo.UserName;
                // The plain username shows at once, and the alias lookup may overwrite it later
                // through the same setter.
                SetNameText(userName);
                _updateAliasTask = UserCtrler.UpdateAsAliasAndUsername(userName, SetNameText);
            }
            else
            {
                m_PlayerNameText.transform.parent.gameObject.SetActive(false);
            }
        }

        void SetNameText(string userName)
        {
            m_PlayerNameText.text = userName;
        }

        private void ShowWinValue()
        {
            // Zero counts as a win: 0 shows "+0" in color 1; -50 shows "-50" in color 2; a big win
            // overrides both with index 0.
            var isWin = m_Model.recordInfo.Score >= 0;
            var hasPlus = isWin ? "+" : "";
            m_WinValueText.text = hasPlus + m_Model.recordInfo.Score;
            int valueIndex = m_Model.recordInfo.IsBigWin ? 0 : isWin ? 1 : 2;
            m_WinValueText.color = m_WinValueColors[valueIndex];
            int sizeIndex = m_Model.recordInfo.IsBigWin ? 0 : 1;
            m_WinValueText.resizeTextMaxSize = m_WinValueSizes[sizeIndex];
        }

        private void ShowBrowseCount()
        {
            // The browse count row is always hidden, but its text is still kept current.
            m_BrowseCountText.transform.parent.gameObject.SetActive(false);
            m_BrowseCountText.text = m_Model.browseCount.ToString();
        }

        private void ShowPraiseCount()
        {
            if (m_Model.recordType != GameRecordManageView.GameRecordType.NotCollected)         //自己的有赞
            {
                m_PraiseCountText.transform.parent.gameObject.SetActive(true);
                m_PraiseCountText.text = m_Model.recordInfo.LikeCount.ToString();
                // The sprite reflects whether the current user has starred this record.
                m_PraiseImage.sprite = m_PraiseSprites[m_Model.recordInfo.ILoveIt ? 1 : 0];
            }
            else
            {
                m_PraiseCountText.transform.parent.gameObject.SetActive(false);
            }
        }

        //---------按钮回调---------
        public void OnClickPraise()
        {
            GAImportHome.GameRecord_Praise();
            if (m_Model.praiseCallback != null)
            {
                // Passes the current liked state so the receiver can decide between liking and
                // unliking.
                m_Model.praiseCallback(m_Model.recordType, m_Model.recordInfo.ILoveIt, m_Model.recordInfo);
            }
        }

        public void OnClickShare()
        {
            GAImportHome.GameRecord_Share();
            if (m_Model.recordType == GameRecordManageView.GameRecordType.NotCollected)         //无官方标记视频，要保存到所有游戏视频中
            {
                if (m_Model.collectCallback != null)
                {
                    m_TopMask.SetActive(true);
                    // The receiver reports success and the updated header, which replaces
                    // recordInfo only after the animation.
                    m_Model.collectCallback(m_Model.recordInfo, (isSuccess, newRecordInfo) =>
                    {
                        if (isSuccess)
                        {
                            ShowStarFly(()=>
                            {
                                //显示分享游戏界面
                                if (m_Model.changeAction != null)
                                {
                                    m_Model.recordInfo = newRecordInfo;
                                    // Opens sharing with the now-collected record.
                                    m_Model.changeAction(m_Model.recordType, GameRecordAction.Share, m_Model);
                                }
                                m_TopMask.SetActive(false);
                            });
                        }
                        else
                        {
                            // The failure tip is built from this action word; the mask is hidden
                            // so the row is usable again.
                            ShowExceptionTips("分享");
                            m_TopMask.SetActive(false);
                        }                        
                    });
                }
            }
            else
            {
                if (m_Model.changeAction != null)
                {
                    // Already-collected records go straight to sharing, with no request or
                    // animation.
                    m_Model.changeAction(m_Model.recordType, GameRecordAction.Share, m_Model);
                }
            }
        }

        public void OnClickPlay()
        {
            GAImportHome.GameRecord_Play();
            if (m_Model.replayCallback != null)
            {
                m_Model.replayCallback(m_Model.recordType, m_Model.recordInfo);
            }
        }

        public void OnClickCollect()
        {
            // Player-shared records cannot be collected, so the click does nothing for them.
            if (m_Model.recordType != GameRecordManageView.GameRecordType.PlayerShare)
            {
                GAImportHome.GameRecord_ClickCollectBtn();
                if (m_Model.collectCallback != null)
                {
                    m_TopMask.SetActive(true);
                    m_Model.collectCallback(m_Model.recordInfo, (isSuccess, newRecordInfo) =>
                    {
                        if (isSuccess)
                        {
                            ShowStarFly(()=>
                            {
                                //显示标题游戏界面
                                if (m_Model.changeAction != null)
                                {
                                    m_Model.recordInfo = newRecordInfo;
                                    // Same flow as sharing, but reports the Collect action.
                                    m_Model.changeAction(m_Model.recordType, GameRecordAction.Collect, m_Model);
                                }
                                m_TopMask.SetActive(false);
                            });     
                        }
                        else
                        {
                            ShowExceptionTips("收藏");
                            m_TopMask.SetActive(false);
                        }
                    });
                }
            }
        }

        private void ShowStarFly(Action callback)
        {
            // Resets the star at the source: scale 0.1 and fully transparent, so each run starts
            // from the same state.
            m_StarImage.gameObject.SetActive(true);

            m_StarTrans.SetParent(m_StarSourceParentTrans);
            m_StarTrans.anchoredPosition = Vector2.zero;
            m_StarTrans.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            m_StarImage.color = new Color(m_StarImage.color.r, m_StarImage.color.g, m_StarImage.color.b, 0);

            var showScale = Vector3.one;
            // It grows to full size while fading in over m_ShowIconTime, then holds for 0.1s
            // through a same-size scale tween.
            m_StarTrans.DOScale(showScale, m_ShowIconTime).OnComplete(()=>
            {
                m_StarTrans.DOScale(showScale, 0.1f).OnComplete(()=>
                {
                    // SetParent keeps the world position, so the star flies from where it is to
                    // the target parent's origin.
                    m_StarTrans.SetParent(m_StarTargetParentTrans);
                    m_StarTrans.localScale = Vector3.one;
                    // Snapping rounds positions to whole units during the 0.6s flight, while the
                    // star shrinks to 0.7; the whole run takes about 1.0s.
                    m_StarTrans.DOAnchorPos(Vector2.zero, m_IconFlyTime, true);
                    var endScale = new Vector3(0.7f, 0.7f, 0);
                    m_StarTrans.DOScale(endScale, m_IconFlyTime).OnComplete(() =>
                    {
                        // The star is hidden before the callback so the next run starts from
                        // hidden.
                        m_StarImage.gameObject.SetActive(false);
                        if (callback != null)
                        {
                            callback();
                        }
                    }).SetAutoKill();
                }).SetAutoKill();
            }).SetAutoKill();
            // Runs in parallel with the first scale tween.
            m_StarImage.DOFade(1, m_ShowIconTime).SetAutoKill();
        }

        public void OnClickDelete()
        {
            GAImportHome.GameRecord_ClickDeleteCollectBtn();
            if (m_Model.deleteCallback != null)
            {
                // The whole Model is passed so the receiver can find the row to remove.
                m_Model.deleteCallback(m_Model);
            }
        }

        private void ShowExceptionTips(string str)
        {
            // Appends a fixed suffix to the action word before showing it.
            str = str + "异常";
            MessageBox.ShowMessage(str);
        }

        public class Model
        {
            public Components.GameRecord.GameRecordHeader recordInfo;
            public GameRecordManageView.GameRecordType recordType;
            public int order;                   //列表中的第几条
            public Action<GameRecordManageView.GameRecordType, bool, Components.GameRecord.GameRecordHeader> praiseCallback;           //赞          
            public Action<GameRecordManageView.GameRecordType, Components.GameRecord.GameRecordHeader> replayCallback;      //重播
            public Action<Components.GameRecord.GameRecordHeader, Action<bool, Components.GameRecord.GameRecordHeader>> collectCallback;        //收藏
            public Action<Model> deleteCallback;          //删除
            public Action<GameRecordManageView.GameRecordType, GameRecordAction, Model> changeAction;    //改变
            public int browseCount;          //浏览量(预留)
            public bool isSelect = false;  //是否选中
        }

        /// <summary>
        /// Actions reported through changeAction; this view sends only Share and Collect.
        /// </summary>
        public enum GameRecordAction
        {
            None,
            Share,
            Collect,
            Delete
        }
    }
}
