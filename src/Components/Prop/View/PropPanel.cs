/*
 * Drives a prop detail panel from a Model that holds the prop plus callbacks for buy, use,
 * recycle, transfer, red packet and reward clicks. UpdateModel ignores models whose effect mode
 * differs from supportPropEffectMode. Otherwise it stores the model and completion callback, fills
 * static text and reward lists once, then refreshes time-dependent text and buttons every second
 * through a looping DOTween sequence keyed on the panel. A second looping sequence keyed on
 * vAutoCloseTip counts down and closes the panel. Closing goes through Close, which kills both
 * sequences, hides the panel, runs the stored completion callback and then the caller's close
 * action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Nornerio.Bamboo.Prop.Data;
using Components.UI;
using UnityEngine.UI;
using Components.Prop.Extension;
using MoreMountains.NiceVibrations;
using Nornerio.Bamboo;
using System.Linq;
using Nornerio.Bamboo.Prop.Data.Stored;
using DG.Tweening;
using Map;
using Components.Attributes;

namespace Components.Prop.View
{
    public class PropPanel : ModelingViewObservable<PropPanel.Model>
    {
        [Serializable]
        public class Model
        {
            /// <summary>
            /// Compared with the panel's supportPropEffectMode in UpdateModel; TaskInfo also hides
            /// the button group and skips the per-second refresh.
            /// </summary>
            public PropEffectMode propEffectMode;
            /// <summary>
            /// When null the panel keeps its current position; when set, UpdateModel moves the
            /// panel there before showing it.
            /// </summary>
            public Vector3? position;
            public bool isShow = true;
            /// <summary>
            /// Only one of the conditions for showing the use button; canHandle, onUse and the
            /// button's interactable state must also hold.
            /// </summary>
            public bool isShowUse = true;
            public Property Prop
            {
                get { return prop; }
            }

            public PropertySeed PropSeed
            {
                // Null whenever prop is not a PropertySeed, which makes SeedValidFrom and
                // SeedValidTo return null.
                get { return prop as PropertySeed; }
            }

            /// <summary>
            /// Builds the start-of-validity text for a seed, chosen by startType. For UD the start
            /// is an epoch value shown as a local date and time. For DD only the time of day of the
            /// UTC value is shown after the purchase-day prefix. Any other type formats the value
            /// as a duration after purchase.
            /// </summary>
            public string SeedValidFrom
            {
                get
                {
                    // A start of long.MinValue or 0 means no start limit, so no text is produced.
                    if (PropSeed == null
                     || PropSeed.seedValidStart == long.MinValue
                     || PropSeed.seedValidStart == 0)
                        return null;

                    if (PropSeed.startType == TimeType.UD)
                    {
                        var time = EpochTime.ToUtcDateTime(PropSeed.seedValidStart);
                        time = time.ToLocalTime();
                        var timeStr = time.ToString("yyyy.MM.dd HH:mm:ss");
                        return "{0}后可用".FormatWith(timeStr);
                    }
                    else if (PropSeed.startType == TimeType.DD)
                    {
                        var nowDay = "购买当天";
                        // The UTC value is formatted directly, without the ToLocalTime step of the
                        // UD branch.
                        var time = EpochTime.ToUtcDateTime(PropSeed.seedValidStart);
                        var timeStr = time.ToString("HH:mm:ss");
                        return "{0}{1}后可用".FormatWith(nowDay, timeStr);
                    }
                    else
                    {
                        var idx = 4; // 這是排版問題，希望 transfer 時間維持在同一行
                        var time = global::TimeUtility.ToTimeString(PropSeed.seedValidStart, idx);
                        return "购买后{0}可用".FormatWith(time);
                    }
                }
            }

            /// <summary>
            /// Mirrors SeedValidFrom for seedValidStop and stopType, but does not treat
            /// long.MinValue or 0 as absent.
            /// </summary>
            public string SeedValidTo
            {
                get
                {
                    if (PropSeed == null)
                        return null;

                    if (PropSeed.stopType == TimeType.UD)
                    {
                        var time = EpochTime.ToUtcDateTime(PropSeed.seedValidStop);
                        time = time.ToLocalTime();
                        var timeStr = time.ToString("yyyy.MM.dd HH:mm:ss");
                        return "{0}前有效".FormatWith(timeStr);
                    }
                    else if (PropSeed.stopType == TimeType.DD)
                    {
                        var nowDay = "购买当天";
                        var time = EpochTime.ToUtcDateTime(PropSeed.seedValidStop);
                        var timeStr = time.ToString("HH:mm:ss");
                        return "{0}{1}前有效".FormatWith(nowDay, timeStr);
                    }
                    else
                    {
                        // long.MaxValue gets the never-expire text instead of a duration.
                        if (PropSeed.seedValidStop == long.MaxValue)
                            return "永不过期";

                        var idx = 4; // 這是排版問題，希望 transfer 時間維持在同一行
                        var time = global::TimeUtility.ToTimeString(PropSeed.seedValidStop, idx);
                        return "购买后{0}内有效".FormatWith(time);
                    }
                }
            }

            /// <summary>
            /// Returns the remaining wait before the prop becomes valid, or null once validFrom is
            /// reached or when there is no start limit. For example, validFrom 1000 and timeNow 400
            /// formats a difference of 600.
            /// </summary>
            public string ValidFrom(long timeNow)
            {
                if (prop == null
                    || prop.validFrom == long.MinValue
                    || prop.validFrom <= timeNow)
                    return null;

                var idx = 4; // 這是排版問題，希望 transfer 時間維持在同一行
                var time = global::TimeUtility.ToTimeString(prop.validFrom - timeNow, idx);
                return "{0}后可用".FormatWith(time);

            }

            /// <summary>
            /// Returns null for no prop or an unlimited validTo, and the formatted remaining time
            /// while validTo is still ahead. Once timeNow has reached validTo it returns the
            /// expired text, so validTo equal to timeNow already counts as expired.
            /// </summary>
            public string ValidTo(long timeNow)
            {
                if (prop == null)
                    return null;

                if (prop.validTo == long.MaxValue)
                    return null;

                if (prop.validTo > timeNow)
                {
                    var idx = 4; // 這是排版問題，希望 transfer 時間維持在同一行
                    var time = global::TimeUtility.ToTimeString(prop.validTo - timeNow, idx);

                    if (time == null)
                        return "";
                    else
                        return time;
                }
                else
                {
                    return "已过期";
                }
            }

            /// <summary>
            /// Yields a gender-only hint when the prop has rewards and none of them matches the
            /// current user's gender. The text is picked by whether that gender is GT_F; null means
            /// no hint.
            /// </summary>
            public string Tip
            {
                get
                {
                    if (prop?.rewards == null || prop.rewards.Length == 0)
                        return null;

                    var gender = Components.User.ExtUserData.SafeGender(App.database.UserInfo);

                    if (prop.rewards.All(reward =>
                     !global::Components.DataCenter.AvatarHelper.IsAvatarRewardMatchGender(reward, gender)))
                    {
                        if (gender != StoredAvatarGenderType.GT_F)
                        {
                            return "男性角色专用";
                        }
                        else
                        {
                            return "女性角色专用";
                        }
                    }
                    return null;
                }
            }

            /// <summary>
            /// Backing field for Prop and PropSeed; the time texts and Tip all read it directly.
            /// </summary>
            public Property prop;

            /// <summary>
            /// Called on each refresh to get the time compared against validFrom and validTo;
            /// UpdatedUi invokes it without a null check, so it must be set.
            /// </summary>
            public Func<long> getCurrentTime;
            public Action<bool> onShowStateClose;
            public Action<PropertySeed> onBuy;
            /// <summary>
            /// The can* delegates are optional; UpdatedUi treats a null delegate as true.
            /// </summary>
            public Func<bool> canHandle;
            public Func<bool> canUse;
            public Action<Property, RewardSelectOption> onUse;
            public Func<bool> canRecycle;
            public Action<Property> onRecycle;
            public Func<bool> canTransfer;
            public Action<Property> onTransfer;
            public Action<Property> onCancelTransfer;
            public Action<Property> onAcceptTransfer;
            public string ownerName;
            public Action<PropertyReward[]> onClickReward;
            public Func<bool> canReceiveRedPacket;
            public Action<Property> onReceiveRedPacket;
            /// <summary>
            /// Optional; while it returns true the auto-close countdown stops decreasing.
            /// </summary>
            public Func<bool> isPauseCountdown;
        }

        /// <summary>
        /// A panel only reacts to models whose propEffectMode equals this value.
        /// </summary>
        public PropEffectMode supportPropEffectMode;

        public FlagView vClose;
        public FlagView vAutoCloseTip;

        [Header("自动关闭界面冷却时间，单位秒")]
        public int autoCloseCountdownTime;

        /// <summary>
        /// {0} receives the seconds text built in ShowAutoCloseTip, such as 3秒.
        /// </summary>
        public string autoCloseTipFormat = "( <color=#FFF929FF>{0}</color> 后自动关闭)";

        public FlagView vName;
        public FlagView vDesc;

        // reward
        [Header("奖励列表")]
        public PropRewardListView rewardList;

        public PropRewardListView selectableRewardList;
        public FlagView vTip; // 專屬資訊，只有特定角色可使用的tips

        // 道具期限
        public FlagView vSeedValidFrom;
        public FlagView vSeedValidTo;
        public FlagView vValidFrom;
        public FlagView vValidTo;

        // Button
        public FlagView vBuy;
        public SeedPriceDetailView vSeedPriceDetail;
        public FlagView vUse;
        public FlagView vRecycle;
        public FlagView vTransfer;

        [AllowNone]
        public FlagView vTransferWinWin;

        [AllowNone] [SerializeField] Animation vTransferAnimation;

        [AllowNone]
        public FlagView vReceiveFrom;
        public FlagView vCancelTransfer;

        [AllowNone]
        public FlagView vAcceptTransfer;
        public FlagView vReceiveRedPacket;

        public GameObject waiting;

        public FlagView vFailTip;

        public Animator animator;

        [AllowNone]
        public GameObject btnGroupView;

        public GameObject rewardSelectTip;
        public GameObject fixedRewardTip;

        [AllowNone]
        public GameObject rewardPreviewTip;

        const string btnTxtReplacement = "置换";
        const string btnTxtAbandon = "丢弃";
        const string Tag = "PropPanel";
        /// <summary>
        /// Completion callback from the latest accepted UpdateModel; Close invokes it before the
        /// close action.
        /// </summary>
        Action _onCompleteAction;
        Model model;
        PropRewardListModel rewardListModel;
        /// <summary>
        /// Built by UpdateRewards from the same rewards as rewardListModel but marked selectable.
        /// Its selectedOption gates the use button and is passed to onUse.
        /// </summary>
        PropRewardListModel selectableRewardListModel;

        // appearance level
        [AllowNone]
        public Image topBgImage;

        [AllowNone]
        public GameObject levelRoot;

        [AllowNone]
        public Image levelTextBgImage;

        [AllowNone]
        public GameObject[] visualLevels;

        [AllowNone] [SerializeField] PropAppearanceLevelConfig _levelConfig;
        /// <summary>
        /// Captured in Awake so UpdateLevel can restore it when a prop has no appearance level.
        /// </summary>
        Color defaultTopBgColor;

        bool _newEffectShowedFlag;
        Sequence _propExpiredSequence;

        void Awake()
        {
            defaultTopBgColor = topBgImage.color;
        }

        public override void UpdateModel(Model model, Action onComplete)
        {
            // The button group is toggled even for models this panel then ignores.
            if (btnGroupView)
            {
                btnGroupView.SetActive(model.propEffectMode != PropEffectMode.TaskInfo);
            }

            // Models for another effect mode complete immediately and leave the stored model and
            // completion callback unchanged.
            if (model.propEffectMode != supportPropEffectMode)
            {
                onComplete?.Invoke();
                return;
            }

            this.model = model;
            this._onCompleteAction = onComplete;

            // Hiding reports false to onShowStateClose, while the close button below reports true.
            if (!model.isShow)
            {
                Close(() => { model.onShowStateClose?.Invoke(false); });
                return;
            }

            if (model.position.HasValue)
            {
                gameObject.transform.position = model.position.Value;
            }

            gameObject.SetActive(true);

            vClose.gameObject.SetActive(true);
            vClose.SetSingleListener(() => { Close(() => { model.onShowStateClose?.Invoke(true); }); });

            // Rewards and level are set once per model; only validity text and button state are
            // refreshed by the loop below.
            UpdateRewards(model.prop);
            UpdateLevel(model.prop.Appearance.Level);

            ShowUI(model);

            if (model.propEffectMode != PropEffectMode.TaskInfo)
            {
                UpdatedUi(model);

                // Killing the previous loop first keeps a single per-second refresh even when
                // UpdateModel runs repeatedly. The loop repeats without end until Close or the
                // next accepted model kills it.
                DOTween.Kill(this, false);
                DOTween.Sequence()
                    .SetId(this)
                    .SetLoops(-1)
                    .AppendInterval(1)
                    .AppendCallback(() => { UpdatedUi(model); });
            }

            // Starts or restarts the auto-close countdown for the new model.
            ShowAutoCloseTip(() => { model.onShowStateClose?.Invoke(false); }, model.isPauseCountdown);

            // Animator play open animation
            animator.SetTrigger("Open");
        }

        /// <summary>
        /// Killing both sequences stops further refreshes and countdown ticks. The stored
        /// completion runs before onClose, so _onCompleteAction must already have been set by
        /// UpdateModel.
        /// </summary>
        void Close(Action onClose)
        {
            animator.SetTrigger("Close");
            KillDotweenAnim();

            this.gameObject.SetActive(false);
            _onCompleteAction();
            onClose();
        }

        void KillDotweenAnim()
        {
            DOTween.Kill(vAutoCloseTip);
            DOTween.Kill(this);
        }


        /// <summary>
        /// Fills the texts that stay fixed while the panel is open: name, description, seed price
        /// and seed validity, the buy button and the former-owner line.
        /// </summary>
        void ShowUI(Model model)
        {
            vName.Show(model.Prop.name);
            vDesc.Show(model.Prop.description);

            vSeedPriceDetail.ShowPriceDetail(model.PropSeed);

            vSeedValidFrom.Show(model.SeedValidFrom);
            vSeedValidTo.Show(model.SeedValidTo);

            // A null PropSeed compares as not equal to 0, so non-seed props also get the 购  买
            // label; only a seed priced 0 gets 领  取.
            vBuy.Show(model.onBuy != null)
                .Show(model.PropSeed?.seedPrice != 0 ? "购  买" : "领  取", false)
                .SetSingleListener(() =>
                {
                    model.onBuy(model.PropSeed);
                    Close(() => { model.onShowStateClose?.Invoke(false); });
                });

            // 轉移
            var un =
                model.prop.formerOwners == null ? null :
                "来自：" + model.prop.formerOwners?.FirstOrDefault();

            if (vReceiveFrom != null)
                vReceiveFrom.Show(un);
        }

        /// <summary>
        /// Runs once on open, then every second from the looping sequence, and again after a
        /// selectable reward is clicked. Each run recomputes validity texts and every action
        /// button's visibility, interactable state and click handler from the model.
        /// </summary>
        void UpdatedUi(Model model)
        {
            if (!model.isShow)
                return;

            vTip.Show(model.Tip);

            var timeNow = model.getCurrentTime();
            // Gates every action button set here except accept-transfer; a missing canHandle
            // counts as true.
            var canHandle = model.canHandle?.Invoke() ?? true;

            // 期限
            vValidFrom.Show(model.ValidFrom(timeNow));
            // A used prop shows the used text instead of its remaining time.
            var str = model.prop.status == PropertyStatus.USED ? "已使用" : model.ValidTo(timeNow);
            vValidTo.Show(str);

            // Use
            if (selectableRewardListModel.datas.SafeLength() > 0 && selectableRewardListModel.selectedOption == null)
            {
                vUse.btn.interactable = false;
            }
            else
            {
                vUse.btn.interactable = model.canUse?.Invoke() ?? true;
            }

            // Visibility also requires the interactable state, so a disabled use button is hidden
            // as well.
            vUse.Show(canHandle && model.onUse != null && model.isShowUse && vUse.btn.interactable)
                .SetSingleListener(() =>
                {
                    model.onUse(model.Prop, selectableRewardListModel.selectedOption);
                    Close(() => { model.onShowStateClose?.Invoke(false); });
                });

            // Recycle
            vRecycle.btn.interactable = model.canRecycle?.Invoke() ?? true;
            // A recycle entry with an empty reward array labels the button as abandon. Rewards
            // present, or a null propRecycle, give the replacement label.
            var isAbandon = model.Prop.propRecycle != null && model.Prop.propRecycle.rewards.Length == 0;

            vRecycle.Show(canHandle && model.onRecycle != null)
                .Show(isAbandon ? btnTxtAbandon : btnTxtReplacement, false)
                .SetSingleListener(() => { model.onRecycle(model.Prop); });

            // 轉移
            bool canTransfer = model.canTransfer?.Invoke() ?? true;
            vTransfer.btn.interactable = canTransfer;
            // vTransferWinWin and vTransferAnimation are optional, so each use is null checked.
            if (vTransferWinWin != null)
                vTransferWinWin.btn.interactable = canTransfer;

            if (vTransferAnimation != null && canTransfer)
            {
                vTransferAnimation.Play("winwinbutton");
            }
            else if (vTransferAnimation != null)
            {
                vTransferAnimation.Stop();
            }

            // The WINWIN show tag decides which of the two transfer buttons appears; both call
            // onTransfer.
            var isWinWin = model.Prop.Appearance.ShowTags != null
                           && model.Prop.Appearance.ShowTags.Contains(PropertyShowTags.WINWIN);

            vTransfer.Show(canHandle && model.onTransfer != null && !isWinWin)
                .SetSingleListener(() =>
                {
                    model.onTransfer(model.Prop);
                    Close(() => { model.onShowStateClose?.Invoke(false); });
                });

            if (vTransferWinWin != null)
            vTransferWinWin.Show(canHandle && model.onTransfer != null && isWinWin)
                .SetSingleListener(() =>
                {
                    // The win-win button adds a medium haptic pulse before transferring.
                    MMVibrationManager.Haptic(HapticTypes.MediumImpact);
                    model.onTransfer(model.Prop);

                    Close(() => { model.onShowStateClose?.Invoke(false); });
                });

            vCancelTransfer.Show(canHandle && model.onCancelTransfer != null)
                .SetSingleListener(() =>
                {
                    model.onCancelTransfer(model.Prop);
                    Close(() => { model.onShowStateClose?.Invoke(false); });
                });

            // Shown only when onAcceptTransfer is set, regardless of canHandle, and labelled with
            // the owner name.
            if (vAcceptTransfer != null)
            vAcceptTransfer.Show(model.onAcceptTransfer != null)
                .Show("来自：" + model.ownerName, false)
                .SetSingleListener(() =>
                {
                    model.onAcceptTransfer(model.Prop);
                    Close(() => { model.onShowStateClose?.Invoke(false); });
                });

            // reward red packet
            vReceiveRedPacket.btn.interactable = model.canReceiveRedPacket?.Invoke() ?? true;
            vReceiveRedPacket.Show(canHandle && model.onReceiveRedPacket != null)
                .SetSingleListener(() =>
                {
                    model.onReceiveRedPacket(model.Prop);
                    Close(() => { model.onShowStateClose?.Invoke(false); });
                });
        }

        /// <summary>
        /// The callback runs immediately, then once per second. It shows the remaining seconds
        /// while above zero and closes once zero is reached, decrementing only while
        /// isPauseCountdown is null or returns false. With 3 seconds it shows 3, 2, 1 and closes on
        /// the fourth tick. Calling it again kills the previous countdown and starts over.
        /// </summary>
        void ShowAutoCloseTip(Action onClose, Func<bool> isPauseCountdown)
        {
            vAutoCloseTip.Show(autoCloseCountdownTime > 0);

            if (autoCloseCountdownTime > 0)
            {
                // Captured by the callback and decremented in place, so each restart begins from
                // the full configured time.
                var duration = (float) autoCloseCountdownTime;
                DOTween.Kill(vAutoCloseTip);

                DOTween.Sequence()
                    .SetId(vAutoCloseTip)
                    .AppendCallback(() =>
                    {
                        if (duration > 0)
                        {
                            vAutoCloseTip.Show(autoCloseTipFormat.FormatWith("{0}秒".FormatWith(duration)), false);
                        }
                        else
                        {
                            // Close kills this sequence by its vAutoCloseTip id, which ends the
                            // loop.
                            Close(onClose);
                        }

                        if (isPauseCountdown == null || !isPauseCountdown())
                        {
                            duration = duration - 1;
                        }
                    })
                    .AppendInterval(1)
                    .SetLoops(-1);
            }
        }

        /// <summary>
        /// Wraps each prop reward as a RewardItem with weight 1 and builds a fixed and a selectable
        /// list model over the same items. It then toggles the hints: the select hint when
        /// selectable data exists, the fixed hint only when both lists have data, and the preview
        /// hint when a reward is previewable.
        /// </summary>
        void UpdateRewards(Property prop)
        {
            if (prop == null)
                return;

            var rewards = new List<RewardItem>();

            rewards.AddRange(prop.rewards.Select(reward => new RewardItem()
            {
                reward = reward,
                weight = 1f
            }));

            rewardListModel = new PropRewardListModel()
            {
                isShow = true,
                isSelectable = false,
                datas = rewards.ToArray(),
                clickItemCall = OnClickReward
            };
            selectableRewardListModel = new PropRewardListModel()
            {
                isShow = true,
                isSelectable = true,
                datas = rewards.ToArray(),
                clickItemCall = OnClickReward
            };

            if (rewardList != null)
            {
                rewardList.UpdateModel(rewardListModel);
            }

            if (selectableRewardList != null)
            {
                selectableRewardList.UpdateModel(selectableRewardListModel);
            }

            if (rewardSelectTip != null)
            {
                rewardSelectTip.SetActive(selectableRewardListModel.datas.SafeLength() > 0);
            }

            if (fixedRewardTip != null)
            {
                fixedRewardTip.SetActive(
                    selectableRewardListModel.datas.SafeLength() > 0 &&
                    rewardListModel.datas.SafeLength() > 0
                );
            }

            if (rewardPreviewTip != null)
            {
                rewardPreviewTip.SetActive(IsContainsPreviewableReward());
            }
        }

        public void UpdateLevel(long apprLevel)
        {
            var config = _levelConfig.GetConfig(apprLevel);

            // A missing config or real level 0 restores the default background and hides the level
            // display. Otherwise the PropPanel color config tints both backgrounds and the first
            // realLevel visualLevels entries are shown.
            if (config == null || config.realLevel == 0)
            {
                // default
                topBgImage.color = defaultTopBgColor;
                levelRoot.SetActive(false);
            }
            else
            {
                var colorConfig =
                    _levelConfig.GetColorConfig(apprLevel, PropAppearanceLevelConfig.LevelConfigType.PropPanel);
                levelRoot.SetActive(true);
                topBgImage.color = colorConfig.bgColor;
                levelTextBgImage.color = colorConfig.bgColor;

                UpdateVisualLevel(config.realLevel);
            }
        }

        /// <summary>
        /// Activates the first level entries and deactivates the rest. For example, level 2 with
        /// five entries turns on indices 0 and 1 and turns off 2 to 4.
        /// </summary>
        void UpdateVisualLevel(int level)
        {
            for (int i = 0; i < visualLevels.Length; i++)
            {
                visualLevels[i].SetActive(i < level);
            }
        }

        /// <summary>
        /// Checks the fixed list first and falls back to the selectable list only when the fixed
        /// list is empty. Selectable entries are judged by the first reward of their option.
        /// </summary>
        bool IsContainsPreviewableReward()
        {
            if (rewardListModel.datas.SafeLength() > 0)
            {
                return rewardListModel.datas.FirstOrDefault(x =>
                           ((RewardItem) x).reward.IsPreviewable()) !=
                       null;
            }
            else if (selectableRewardListModel.datas.SafeLength() > 0)
            {
                return selectableRewardListModel.datas.FirstOrDefault(x =>
                           ((SelectableRewardItem) x).option.rewards[0].IsPreviewable()) !=
                       null;
            }

            return false;
        }

        /// <summary>
        /// Picking a selectable reward stores its option, refreshes the buttons so use can enable,
        /// restarts the auto-close countdown and reports the option's rewards. A fixed reward is
        /// reported as a one-element array.
        /// </summary>
        void OnClickReward(IPropViewItem item)
        {
            if (item is SelectableRewardItem)
            {
                selectableRewardListModel.selectedOption = ((SelectableRewardItem) item).option;
                UpdatedUi(this.model);
                ShowAutoCloseTip(() => { model.onShowStateClose?.Invoke(false); }, model.isPauseCountdown);

                var rewards = selectableRewardListModel.selectedOption.rewards;
                model.onClickReward?.Invoke(rewards);
            }
            else if (item is RewardItem)
            {
                model.onClickReward?.Invoke(new[] {((RewardItem) item).reward});
            }
        }

        /// <summary>
        /// Calls Refresh on whichever reward list views are assigned, without rebuilding their
        /// models.
        /// </summary>
        public void RefreshRewardList()
        {
            if (rewardList != null)
            {
                rewardList.Refresh();
            }

            if (selectableRewardList != null)
            {
                selectableRewardList.Refresh();
            }
        }
    }
}
