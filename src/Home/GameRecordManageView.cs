/*
 * Drives the game-record (replay) screen, which has three tabs of records: not collected,
 * collected and shared by players. Selecting a tab restyles the tab buttons, shows or hides that
 * tab's controls, and asks the host through Model.getDataCallback for the records behind a
 * cancellable wait. The answer is turned into item models, newest first, that are cached per tab
 * and shown in a recycling scroll list. Item actions (praise, collect, share, delete) come back
 * through ChangeView and the praise and delete helpers, which keep each cached list's order field
 * equal to the item's list index. Clear-all and single deletes share one confirm dialog whose
 * confirm listener is replaced each time it opens.
 */
using UnityEngine;
using Components;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using Components.UI;
using Components.GameRecord;
using Components.Notification;
using cn.sharesdk.unity3d;
using Components.Clojure;
using UniRx;

namespace Home
{
    public class GameRecordManageView : Components.ModelingViewInTime<GameRecordManageView.Model>
    {
        /// <summary>
        /// Host-supplied callbacks; the view does no data or network work itself. Most are
        /// null-checked before use, so a host may leave them unset.
        /// </summary>
        public class Model
        {
            public Action<GameRecordType, Action<GameRecordType, List<GameRecordHeader>>> getDataCallback;
            public Action<Action<bool>> deleteAllNotCollected;
            public Action<GameRecordType, GameRecordHeader> replayCallback;
            public Action<PlatformType, GameRecordHeader, Action<bool>> shareCallback;
            public Action<bool, GameRecordHeader, Action<bool,bool>> praiseCallback;
            public Action<GameRecordHeader, Action<bool, GameRecordHeader>> collectCallback;
            public Action<GameRecordType, GameRecordHeader, Action<bool>> deleteCallback;
            public Action<string, Action<bool>> searchCallback;
            public Action<GameRecordHeader, Action<bool>> shareFriendCallback;
            public Action<GameRecordHeader, Action<bool>> onClickShare;
            public Action shareCancelCallback;
        }

        [SerializeField]
        protected GameObject m_ItemPrefab;
        [SerializeField]
        protected Image[] m_TabBtnImages;
        [SerializeField]
        protected TextVerticalGradientColor[] m_TabBtnTexts;
        [SerializeField]
        protected Sprite[] m_TabBtnSprites;
        [SerializeField]
        protected Color[] m_TabBtnColors;
        [SerializeField]
        protected Text m_PlayerNameText;
        [SerializeField]
        protected Text m_BrowseText;
        [SerializeField]
        protected Text m_PraiseText;
        [SerializeField]
        protected Text m_CollectOrDeleteText;
        [SerializeField]
        protected GameObject m_ClearAllBtnObj;
        [SerializeField]
        protected ContactCustomerServiceView m_ServiceView;
        [SerializeField]
        protected GameObject m_RecordCodeInputObj;
        [SerializeField]
        protected GameObject m_TopMask;
        [SerializeField]
        protected GameObject m_ShareTitile;
        [SerializeField]
        protected Components.Share.ShareSelectView m_ShareSelectView;

        /// <summary>
        /// Each value doubles as an index into the tab button arrays (m_TabBtnImages,
        /// m_TabBtnTexts), so the arrays must list tabs in this order.
        /// </summary>
        public enum GameRecordType
        {
            NotCollected = 0,
            Collected = 1,
            PlayerShare = 2,
        }
             
        /// <summary>
        /// Marker that wraps a record code pasted into the search box; the end-edit handler removes
        /// it along with a trailing '#'.
        /// </summary>
        const string MRecordCodeBeginStr = "#NORNERIO#home.replay.play#";
        protected Model m_Model;
        GameRecordType m_CurSelectType;

        [SerializeField]
        ScrollRect m_SrollRect;
        [SerializeField]
        Scrollbar m_Scrollbar;
        [SerializeField]
        RectTransform m_GridRectTrans;
        /// <summary>
        /// Guards InitScrollView so the scroll list and input listeners are set up only once, even
        /// though UpdateModel runs on every model update.
        /// </summary>
        bool m_IsInitScrollView = false;
        [SerializeField]
        Vector2 m_CellSize;
        /// <summary>
        /// Anchored Y the grid is reset to by Show, which puts the list back at its top after each
        /// refresh.
        /// </summary>
        [SerializeField]
        float m_GridInitPosY = 372.2f;

        /// <summary>
        /// One cached item-model list per tab. MakeItemViewModel refills them, and ChangeView
        /// removes entries from them by each model's order.
        /// </summary>
        List<GameRecordItemView.Model> m_NotCollectModelList = new List<GameRecordItemView.Model>();
        List<GameRecordItemView.Model> m_CollectModelList = new List<GameRecordItemView.Model>();
        List<GameRecordItemView.Model> m_PlayerShareModelList = new List<GameRecordItemView.Model>();

        /// <summary>
        /// Recycling list that reuses a few item views for the current tab's models.
        /// </summary>
        Components.UI.TrickScrollList<GameRecordItemView, GameRecordItemView.Model> m_ItemViewList;
        [SerializeField]
        int CacheCount = 8;//最大缓存数;
        [SerializeField]
        InputField m_SearchInput;
        /// <summary>
        /// Passed unchanged as the argument to whichever chat-URL source
        /// OnClickContactCustomerService uses.
        /// </summary>
        const string MChatGuideUrl = "http://pay.gameportal.example/?platform=mobile";

        //DeleteAskDlg
        [SerializeField]
        GameObject m_DeleteAskDlgObj;
        [SerializeField]
        Button m_DeleteAskDlgCancelBtn;
        [SerializeField]
        Button m_DeleteAskDlgConfirmBtn;
        [SerializeField]
        Text m_DeleteAskDlgTipsText;

        /// <summary>
        /// Creates the scroll list with a factory that clones m_ItemPrefab and a binder that calls
        /// Refresh on a reused view, then hooks the search input. Runs once per component.
        /// </summary>
        private void InitScrollView()
        {
            if(m_IsInitScrollView)
            {
                return;
            }
            m_ItemViewList = new TrickScrollList<GameRecordItemView, GameRecordItemView.Model> ();          
            m_ItemViewList.Init(m_SrollRect, () =>
                {
                    return CreateResultItemView(m_ItemPrefab);
                }, (v, m) =>
                {
                    v.Refresh(m);
                }, m_CellSize, CacheCount);
        
            // Starts with no data so nothing shows before the first tab's records arrive.
            m_ItemViewList.RefreshData(null);
            m_ItemPrefab.SetActive(false);

            m_IsInitScrollView = true;

            // Any edit resets the text colour, undoing the red that OnClickSearch sets after a
            // failed search.
            m_SearchInput.onValueChanged.AddListener((str) =>
                {
                    m_SearchInput.textComponent.color = Color.white;
                });
            m_SearchInput.onEndEdit.AddListener((str) =>
                {
                    // Takes the text after the marker's length, up to but not including a trailing
                    // '#'. With marker length L and input marker + "ABC#" (length L+4), extractLen
                    // is 3 and the box keeps "ABC". Input that does not end with '#', or that has
                    // nothing between marker and '#', is left as typed.
                    if(str.Contains(MRecordCodeBeginStr))
                    {
                        int reduceLen = MRecordCodeBeginStr.Length; // skip-it
                        int extractLen = str.Length - MRecordCodeBeginStr.Length - 1; // skip-it and skip-postfix
                        if(extractLen > 0 && str.EndsWith("#"))
                        {
                            m_SearchInput.text = str.Substring(reduceLen, extractLen);
                        }
                    }
                });
        }

        /// <summary>
        /// Used only as the scroll list's view factory; the prefab must carry a GameRecordItemView
        /// component.
        /// </summary>
        GameRecordItemView CreateResultItemView(GameObject prefab)
        {
            GameObject itemObj = GameObject.Instantiate(prefab);
            GameRecordItemView result = itemObj.GetComponent<GameRecordItemView>();

            return result;
        }


        /// <summary>
        /// Each new model resets the screen: the top mask is hidden, one-time setup runs, and the
        /// not-collected tab is selected, which starts a data request.
        /// </summary>
        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            m_Model = model;

            m_TopMask.SetActive(false);

            InitScrollView();

            gameObject.SetActive(true);
            SetTabBtnSelect(GameRecordType.NotCollected);
        }

        /// <summary>
        /// Sprite index 0 and colours 0/1 mark the selected tab; sprite 1 and colours 2/3 mark the
        /// others. Each text also needs a Shadow component, whose colour follows the top or bottom
        /// tint.
        /// </summary>
        void SetTabBtnSelect(GameRecordType type, SelectItemInfo selectRecord = null)
        { 
            for (int i = 0; i < m_TabBtnImages.Length; i++)
            {
                m_TabBtnImages[i].sprite = m_TabBtnSprites[i == (int)type ? 0 : 1];
                if (i == (int)type)
                {
                    m_TabBtnTexts[i].colorTop = m_TabBtnColors[0];
                    m_TabBtnTexts[i].colorBottom = m_TabBtnColors[1];
                    m_TabBtnTexts[i].GetComponent<Shadow>().effectColor = m_TabBtnColors[1];
                }
                else
                {
                    m_TabBtnTexts[i].colorTop = m_TabBtnColors[2];
                    m_TabBtnTexts[i].colorBottom = m_TabBtnColors[3];
                    m_TabBtnTexts[i].GetComponent<Shadow>().effectColor = m_TabBtnColors[2];
                }
            }

            // The data request starts before m_CurSelectType changes. The request callbacks use
            // their own type argument, not this field.
            ShowWhichTab(type, selectRecord);

            m_CurSelectType = type;
        }

        /// <summary>
        /// Not-collected shows clear-all and labels the item button as collect. Player-share shows
        /// the record-code input and player name. Praise counts show on every tab except
        /// not-collected, and the browse row is always hidden.
        /// </summary>
        void ShowWhichTab(GameRecordType type, SelectItemInfo selectRecord)
        {
            m_ClearAllBtnObj.SetActive(type == GameRecordType.NotCollected);
            m_RecordCodeInputObj.SetActive(type == GameRecordType.PlayerShare);
            m_PlayerNameText.transform.parent.gameObject.SetActive(type == GameRecordType.PlayerShare);
            m_CollectOrDeleteText.text = type == GameRecordType.NotCollected ? "收藏" : "删除";
            m_BrowseText.transform.parent.gameObject.SetActive(false);
            m_PraiseText.transform.parent.gameObject.SetActive(type != GameRecordType.NotCollected);

            _UpdateRecordType(type, selectRecord);
        }

        /// <summary>
        /// Wraps a record that the next list build should pin to the top and mark as selected.
        /// </summary>
        protected class SelectItemInfo
        {
            public GameRecordHeader record;
        }

        /// <summary>
        /// Does nothing when getDataCallback is unset. Otherwise it shows a cancellable wait and
        /// asks for the records. Cancelling sets isCanceled and empties the list, so a response
        /// arriving later is dropped instead of replacing the empty view.
        /// </summary>
        private void _UpdateRecordType(GameRecordType type, SelectItemInfo selectRecord)
        {
            if (m_Model.getDataCallback != null)
            {
                CancellableWaiting.CreateInstance("正在获取数据,请稍候...");
                bool isCanceled = false;

                m_Model.getDataCallback(type, (recordType, dataList) =>
                    {
                        if(!isCanceled)
                        {
                            CancellableWaiting.ClearInstance();
                            List<GameRecordItemView.Model> itemModelList = null;
                            // Results are filed under the requested type captured here, not under
                            // the recordType the callback reports.
                            switch (type)
                            {
                                case GameRecordType.NotCollected:
                                    itemModelList = MakeItemViewModel(type, ref m_NotCollectModelList, dataList, selectRecord);
                                    break;
                                case GameRecordType.Collected:
                                    itemModelList = MakeItemViewModel(type, ref m_CollectModelList, dataList, selectRecord);
                                    break;
                                case GameRecordType.PlayerShare:
                                    itemModelList = MakeItemViewModel(type, ref m_PlayerShareModelList, dataList, selectRecord);
                                    break;
                            }
                            Show(itemModelList);
                        }
                    });
                CancellableWaiting.SetCancelCallback(() =>
                    {
                        isCanceled = true;
                        Show(null);
                    });
            }
        }

        /// <summary>
        /// Refills the tab's cached list in place (creating it if null), so the field passed by ref
        /// stays the list ChangeView edits later. Item praise and delete go through this view's
        /// wrappers, while collect and replay go straight to the host callbacks.
        /// </summary>
        List<GameRecordItemView.Model> MakeItemViewModel(GameRecordType type, ref List<GameRecordItemView.Model> itemModelList, List<GameRecordHeader> dataList, SelectItemInfo selectRecord)
        {
            if (itemModelList == null)
            {
                itemModelList = new List<GameRecordItemView.Model>();
            }
            else
            {
                itemModelList.Clear();
            }
            for (int i = 0; i < dataList.Count; i++)
            {
                var itemModel = new GameRecordItemView.Model();
                itemModel.collectCallback = m_Model.collectCallback;
                itemModel.praiseCallback = Praise;
                itemModel.deleteCallback = DeleteGameRecord;
                itemModel.recordInfo = dataList[i];
                itemModel.recordType = type;
                itemModel.replayCallback = m_Model.replayCallback;
                itemModel.changeAction = ChangeView;

                itemModelList.Add(itemModel);
            }
            SortItemViewModels(itemModelList, selectRecord);
            // Numbers models after sorting, so order equals list index. ChangeView relies on this
            // to remove items with RemoveAt.
            for (int i = 0; i < itemModelList.Count; i++)
            {
                itemModelList[i].order = i;
            }

            return itemModelList;
        }

        /// <summary>
        /// Wraps the host praise call so the local count and flag can be updated from the isPraised
        /// value the host returns.
        /// </summary>
        void Praise(GameRecordType recordType, bool isCancel, GameRecordHeader record)
        {
            if (m_Model.praiseCallback != null)
            {
                m_Model.praiseCallback(isCancel, record, (isSuccess, isPraised) =>
                    {
                        ChangePraiseState(recordType, record.ID, isPraised);
                    });
            }
        }

        /// <summary>
        /// Only the collected and player-share lists are updated; those are the tabs where praise
        /// counts are shown.
        /// </summary>
        void ChangePraiseState(GameRecordType recordType, string recordId, bool isPraised)
        {
            if (recordType == GameRecordType.Collected)
            {
                UpdatePraiseDataAndShow(ref m_CollectModelList, recordId, isPraised);
            }
            else if (recordType == GameRecordType.PlayerShare)
            {
                UpdatePraiseDataAndShow(ref m_PlayerShareModelList, recordId, isPraised);
            }
        }

        void UpdatePraiseDataAndShow(ref List<GameRecordItemView.Model> itemModelList, string recordId, bool isPraised)
        {

            // The host's result moves the like count by one. A count of 5 with isPraised true
            // becomes 6; with false it becomes 4.
            int isSelectRecordPraise = isPraised ? 1 : -1;
            for (int i = 0; i < itemModelList.Count; i++)
            {
                if (itemModelList[i].recordInfo.ID.Equals(recordId))
                {
                    itemModelList[i].recordInfo.LikeCount += isSelectRecordPraise;
                    itemModelList[i].recordInfo.ILoveIt = isPraised;
                    // Redraws with the list that holds the record. The loop keeps going, so every
                    // entry with the same ID is adjusted.
                    m_ItemViewList.RefreshData(itemModelList);
                }
            }
        }

        /// <summary>
        /// Sorts newest SaveTime first by negating the comparison. If a selected record is given
        /// and found, it is moved to index 0 with isSelect set. Records are matched by ID.
        /// </summary>
        void SortItemViewModels(List<GameRecordItemView.Model> itemModelList, SelectItemInfo selectRecord)
        {
            itemModelList.Sort((x, y) =>
                {
                    return -x.recordInfo.SaveTime.CompareTo(y.recordInfo.SaveTime);
                });

            if (selectRecord != null)
            {
                for (int i = 0; i < itemModelList.Count; i++)
                {
                    if (itemModelList[i].recordInfo.ID == selectRecord.record.ID)
                    {
                        var model = itemModelList[i];
                        itemModelList.RemoveAt(i);
                        model.isSelect = true;
                        itemModelList.Insert(0, model);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A null list clears the view. The grid is also put back at its initial Y, which scrolls
        /// to the top.
        /// </summary>
        void Show(List<GameRecordItemView.Model> itemModelList)
        {
            m_ItemViewList.RefreshData(itemModelList);

            Vector2 anchorPos = m_GridRectTrans.anchoredPosition;
            m_GridRectTrans.anchoredPosition = new Vector2(anchorPos.x, m_GridInitPosY);
        }

        /// <summary>
        /// Applies an item's action to the cached lists without asking the host again. Share on a
        /// not-collected item switches to the collected tab with that record pinned first, then
        /// opens sharing. Collect or delete removes the item by order and shifts later orders down
        /// so they still match indices. With orders 0,1,2, removing order 1 leaves orders 0,1.
        /// </summary>
        void ChangeView(GameRecordType type,GameRecordItemView.GameRecordAction actionType, GameRecordItemView.Model itemModel)
        {
            if (type == GameRecordType.NotCollected)
            {
                if (actionType == GameRecordItemView.GameRecordAction.Share)
                {
                    // The collected tab is reloaded from the host with this record pinned and
                    // selected before the share selector opens.
                    SetTabBtnSelect(GameRecordType.Collected, new SelectItemInfo(){record = itemModel.recordInfo});
                    OnClickShare(itemModel.recordInfo);
                }
                else if (actionType == GameRecordItemView.GameRecordAction.Collect)
                {
                    m_NotCollectModelList.RemoveAt(itemModel.order);
                    if (m_NotCollectModelList.Count > itemModel.order)
                    {
                        for (int i = itemModel.order; i < m_NotCollectModelList.Count; i++)
                        {
                            --m_NotCollectModelList[i].order;
                        }
                    }
                    m_ItemViewList.RefreshData(m_NotCollectModelList);
                }
            }
            else if (type == GameRecordType.Collected)
            {
                if (actionType == GameRecordItemView.GameRecordAction.Delete)
                {
                    m_CollectModelList.RemoveAt(itemModel.order);
                    if (m_CollectModelList.Count > itemModel.order)
                    {
                        for (int i = itemModel.order; i < m_CollectModelList.Count; i++)
                        {
                            --m_CollectModelList[i].order;
                        }
                    }
                    m_ItemViewList.RefreshData(m_CollectModelList);
                }
                else if (actionType == GameRecordItemView.GameRecordAction.Share)
                {
                    OnClickShare(itemModel.recordInfo);
                }
            }
            else
            {
                if (actionType == GameRecordItemView.GameRecordAction.Share)
                {
                    OnClickShare(itemModel.recordInfo);
                }
                else if (actionType == GameRecordItemView.GameRecordAction.Delete)
                {
                    m_PlayerShareModelList.RemoveAt(itemModel.order);
                    if (m_PlayerShareModelList.Count > itemModel.order)
                    {
                        for (int i = itemModel.order; i < m_PlayerShareModelList.Count; i++)
                        {
                            --m_PlayerShareModelList[i].order;
                        }
                    }
                    m_ItemViewList.RefreshData(m_PlayerShareModelList);
                }

            }
        }


        /// <summary>
        /// Logs the click, then ignores empty input. On a failed search the error message is
        /// written into the box in red; the next edit restores white.
        /// </summary>
        public void OnClickSearch()
        {
            GAImportHome.GameRecord_ClickSearch();
            if (string.IsNullOrEmpty(m_SearchInput.text))
            { 
                return;
            }
            if (m_Model.searchCallback != null)
            {
                m_Model.searchCallback(m_SearchInput.text, isSuccess =>
                    {
                        if (!isSuccess)
                        {
                            m_SearchInput.text = "口令码有误，请输入正确的口令码";
                            m_SearchInput.textComponent.color = Color.red;
                        }
                    });
            }
        }

        /// <summary>
        /// Tells the host about the share, passing the friend-result handler, then opens the share
        /// selector for this record. It offers platform shares, a cancel path and an in-game friend
        /// share.
        /// </summary>
        void OnClickShare(GameRecordHeader record)
        {
            m_Model.onClickShare(record, ShareFriendResultCallBack);

            var model = new Components.Share.ShareSelectViewModel();
            model.isCacheData = true;
            model.recordData = record;
            model.onDataSelect = OnClickShareSelect;
            model.onCancel = OnCancelShare;
            model.isShowGameinFriendBtn = true;
            model.onShareToGameinFriend = OnClickShareGameinFriend;

            m_ShareSelectView.UpdateModel(model);
        }

        /// <summary>
        /// The selector is closed after the host replies, whether or not the share succeeded.
        /// </summary>
        void OnClickShareSelect(PlatformType platform, GameRecordHeader record)
        {
            if (m_Model.shareCallback != null)
            {
                m_Model.shareCallback(platform, record, isSuccess =>
                    {
                        m_ShareSelectView.UpdateModel(new Components.Share.ShareSelectViewModel(){ close = true});
                    });
            }
        }

        /// <summary>
        /// Friend shares close the selector only on success, through ShareFriendResultCallBack.
        /// </summary>
        void OnClickShareGameinFriend(GameRecordHeader record)
        {
            if (m_Model.shareFriendCallback != null)
            {
                m_Model.shareFriendCallback(record, ShareFriendResultCallBack);
            }

        }

        void ShareFriendResultCallBack(bool isSuccess)
        {
            if (isSuccess)
            {
                m_ShareSelectView.UpdateModel(new Components.Share.ShareSelectViewModel(){ close = true});
            }
        }

        void OnCancelShare()
        {
            if (m_Model.shareCancelCallback != null)
            {
                m_Model.shareCancelCallback();
            }
        }

        public void OnClickNotCollectedTab()
        {
            SetTabBtnSelect(GameRecordType.NotCollected);
        }

        public void OnClickCollectedTab()
        {
            SetTabBtnSelect(GameRecordType.Collected);
        }

        public void OnClickPlayerShareTab()
        {
            SetTabBtnSelect(GameRecordType.PlayerShare);
        }

        public void OnClickGetPlayerRecord()
        {
        }

        /// <summary>
        /// Closes the customer service view and hides this screen without clearing cached lists;
        /// the next UpdateModel reloads the not-collected tab.
        /// </summary>
        public void OnClickReturn()
        { 
            m_TopMask.SetActive(false);
            m_ServiceView.Close();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Logs the click, then gets the chat URL from the Clojure helper when that feature is
        /// enabled, or from the QA web client otherwise. The URL is opened in the browser; any
        /// error shows a server-error message.
        /// </summary>
        public void OnClickContactCustomerService()
        {
            GAImportHome.GameRecord_ContactCustomerService();

            IObservable<string> urlObs;
            if (FeatureConfig.CanRunClojure)
            {
                urlObs = ClojureHelper.RequireAndInvokeClojure ("nornerio.live-service", "chat-url", MChatGuideUrl) as IObservable<string>;
            }
            else
            {
                urlObs = Components.QA.QAWebComm.GetChatUrl(MChatGuideUrl);
            }
            // AddTo(this) ties the subscription to this component, so it is disposed when the
            // GameObject is destroyed.
            urlObs.Subscribe(
                Application.OpenURL,
                (System.Exception err) => {
                    MessageBox.ShowMessage("服务器异常，请稍后再试！");
                }).AddTo(this);
        }

        /// <summary>
        /// Asks for confirmation before deleting one record; the confirm button then runs
        /// Delete_Confirm with this item's model.
        /// </summary>
        private void DeleteGameRecord(GameRecordItemView.Model itemModel)
        {
            ShowDeleteAskDlgDeleteCollete("确定删除该局录像？", (model) =>
                {
                    Delete_Confirm(model);
                },itemModel);
        }

        /// <summary>
        /// ShowDeleteAskDlg clears confirm listeners first, so this confirm action is the only one
        /// attached.
        /// </summary>
        private void ShowDeleteAskDlgDeleteCollete(string tips, Action<GameRecordItemView.Model> confirmCallback,GameRecordItemView.Model itemModel)
        {
            ShowDeleteAskDlg(tips);

            m_DeleteAskDlgConfirmBtn.onClick.AddListener(() =>
                {
                    if (confirmCallback != null)
                    {
                        confirmCallback(itemModel);
                    }
                });
        }

        /// <summary>
        /// Logs the confirmation and asks the host to delete. On success it closes the dialog and
        /// replays the removal through ChangeView for the item's own tab. On failure the dialog
        /// stays open and a message is shown.
        /// </summary>
        private void Delete_Confirm(GameRecordItemView.Model itemModel)
        {
            GAImportHome.GameRecord_ConfirmDeleteCollect();

            if (m_Model.deleteCallback != null)
            {
                m_Model.deleteCallback(itemModel.recordType, itemModel.recordInfo, isSuccess =>
                    {
                        if (isSuccess)
                        {
                            m_DeleteAskDlgObj.SetActive(false);

                            ChangeView(itemModel.recordType, GameRecordItemView.GameRecordAction.Delete, itemModel);
                        }
                        else
                        {
                            MessageBox.ShowMessage("删除异常");
                        }
                    });
            }
        }

        /// <summary>
        /// Does nothing when the not-collected list is empty, so no dialog is shown with nothing to
        /// clear.
        /// </summary>
        public void OnClickClearAllNotCollect()
        {
            if (m_NotCollectModelList.Count < 1)
            { 
                return;
            }
            GAImportHome.GameRecord_ClickClearNotCollectBtn();

            ShowDeleteAskDlgDeleteAll("确定清空临时牌局录像？",()=>
                {
                    ConfirmDeleteAllNotCollect();
                });
        }

        /// <summary>
        /// On success the dialog closes and the cached not-collected list is emptied. The visible
        /// list is cleared only if that tab is still selected, since another tab may be showing.
        /// </summary>
        private void ConfirmDeleteAllNotCollect()
        {
            GAImportHome.GameRecord_ConfirmClearNotCollect();
            if (m_Model.deleteAllNotCollected != null)
            {
                m_Model.deleteAllNotCollected(isSuccess =>
                    {
                        if (isSuccess)
                        {
                            m_DeleteAskDlgObj.SetActive(false);
                            m_NotCollectModelList.Clear();
                            if (m_CurSelectType == GameRecordType.NotCollected)
                            {
                                m_ItemViewList.RefreshData(null);
                            }
                        }
                        else
                        {
                            MessageBox.ShowMessage("清空所有未收藏记录失败");
                        }
                    });
            }
        }
        /// <summary>
        /// Same pattern as the single-delete dialog, with a confirm action that takes no item.
        /// </summary>
        private void ShowDeleteAskDlgDeleteAll(string tips, Action confirmCallback)
        {
            ShowDeleteAskDlg(tips);
            
            m_DeleteAskDlgConfirmBtn.onClick.AddListener(() =>
                {
                    if (confirmCallback != null)
                    {
                        confirmCallback();
                    }
                });
        }
       

        /// <summary>
        /// Opens the shared dialog with the given text. Cancel is rebound to just hide it. Confirm
        /// listeners are removed so each caller attaches exactly one action afterwards.
        /// </summary>
        private void ShowDeleteAskDlg(string tips)
        {
            m_DeleteAskDlgObj.SetActive(true);
            m_DeleteAskDlgTipsText.text = tips;

            m_DeleteAskDlgCancelBtn.onClick.RemoveAllListeners();
            m_DeleteAskDlgCancelBtn.onClick.AddListener(() =>
                {
                    m_DeleteAskDlgObj.SetActive(false);
                });

            m_DeleteAskDlgConfirmBtn.onClick.RemoveAllListeners();
        }




    }

}
