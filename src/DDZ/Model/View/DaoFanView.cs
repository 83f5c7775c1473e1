/*
 * Drives the DaoFan phase: the local player's action button and each seat's DaoFan marker.
 * UpdateSelfOp shows the button labelled with the first offered type. UpdatePlayerInfo pushes each
 * seat's entry into its DaoFanInfo. Only when that entry's type changed does it raise a speech
 * bubble through the model's onUpdateBubble and play the matching voice. Clicking the button runs
 * the latest non-null onRequest callback.
 */
using System;
using Components;
using DDZ.Comm;
using DDZ.View;
using DG.Tweening;
using GameBase;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace DDZ.Model.View
{
    public class DaoFanView : ModelingViewInTime<DaoFanModel>
    {
        [SerializeField]
        private Text _txtButtonLabel;
        [SerializeField]
        private GameObject _goButton;
        [SerializeField]
        private DaoFanInfo[] _infos;

        /// <summary>
        /// Replaced only when a model brings a non-null onRequest, so a model without one keeps the
        /// previous callback.
        /// </summary>
        private Action _requestCallback;

        [TestModel("")]
        [SerializeField]
        private DaoFanModel testModel;

        private void Start()
        {
            UpdateModel(new DaoFanModel());
        }

        protected override void UpdateModel(DaoFanModel model, ref float timeTaken)
        {
            UpdateSelfOp(model);
            UpdatePlayerInfo(model);

            if (model.onRequest != null)
            {
                _requestCallback = model.onRequest;
            }
        }

        private void UpdateSelfOp(DaoFanModel model)
        {
            bool activeButton = false;
            DaoFanType type = DaoFanType.Disabled;
            // Only the first entry of opType is read. A null or empty array, or a first entry of
            // Disabled or below, hides the button.
            if (model.opType != null && model.opType.Length > 0)
            {
                type = model.opType[0];
                activeButton = type > DaoFanType.Disabled;
            }
            
            _goButton.gameObject.SetActive(activeButton);
            if (activeButton)
            {
                _txtButtonLabel.text = GetDaoFanTypeName(type);
            }
        }

        private void UpdatePlayerInfo(DaoFanModel model)
        {
            // A model with no entries clears every seat widget, which also resets their cached
            // types.
            if (model.infos == null || model.infos.Length == 0)
            {
                foreach (var info in _infos)
                {
                    info.Clear();
                }

                return;
            }
            foreach (var info in model.infos)
            {
                // Entries with a negative seat are skipped; any other seat indexes _infos
                // directly.
                if ((int) info.seat < 0)
                    continue;
                if (_infos[(int) info.seat].UpdateInfo(info.type, info.multiplier))
                {
                    //有变化时，检查是否需要冒泡
                    string typeName = GetDaoFanTypeName(info.type);
                    if (string.IsNullOrEmpty(typeName) == false)
                    {
                        //是这个玩家说的话
                        int index = (int) info.seat;
                        // For example, a Fan entry for seat 2 with dealerSeat 0 shows its bubble
                        // and plays its voice at index 0.
                        if (info.type == DaoFanType.Fan)
                        {
                            //是反的话就是庄家说的话
                            index = (int) model.dealerSeat;
                        }
                        // onUpdateBubble is called here without a null check, so a model whose
                        // entries change type must carry it.
                        model.onUpdateBubble(index, typeName); //添加

                        //根据操作播放对应op
                        switch (info.type)
                        {
                            case DaoFanType.Dao:
                                DDZAudioSourceMgr.Instance.PlayDao(((GameBase.TSeatType)index));
                                break;
                            case DaoFanType.Fan:
                                DDZAudioSourceMgr.Instance.PlayFan(((GameBase.TSeatType)index));
                                break;
                            case DaoFanType.Gen:
                                DDZAudioSourceMgr.Instance.PlayGen(((GameBase.TSeatType)index));
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 用于显示气泡的
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private string GetDaoFanTypeName(DaoFanType type)
        {
            // Returns an empty string for Disabled and any other type, which stops the bubble and
            // voice in UpdatePlayerInfo.
            switch (type)
            {
                case DaoFanType.Dao:
                    return "倒";
                case DaoFanType.Gen:
                    return "跟";
                case DaoFanType.Fan:
                    return "反";
            }

            return "";
        }

        public void OnOpButtonClick()
        {
            //向服务器发送，自己的倒反情况
            if (_requestCallback != null)
            {
                _requestCallback();
            }
        }
    }
}
