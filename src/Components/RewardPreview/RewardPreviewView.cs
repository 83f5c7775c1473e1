/*
 * Shows a 3D preview of one reward. For a shown model with a previewable reward, it activates
 * itself and creates a world part beside the Canvas once. It then positions the panels by source,
 * wires the arrows, sets the title and level colour, and replaces the preview object built by
 * previewConfig. Drag rotation and the scale range are hooked to that object's adjustNode. Any
 * other model closes the view instead: the preview is destroyed, the view and world part are
 * hidden, the store panel position is reset and onClose is called.
 */
using Nornerio.Bamboo.Prop.Data;
using Components.Prop;
using DG.Tweening;
using System;
using System.Threading.Tasks;
using Components.Prop.Extension;
using Components.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Components.RewardPreview
{
    public class RewardPreviewView : ModelingView<RewardPreviewView.Model>
    {
        [SerializeField] RewardPreviewConfig previewConfig;
        [SerializeField] GameObject previewWorldPartPrefab;
        [SerializeField] DragRotate dragRotate;
        [SerializeField] ScaleAdjuster scaleAdjuster;
        [SerializeField] FlagView leftBtn;
        [SerializeField] FlagView rightBtn;
        [SerializeField] string storePositionName;
        [SerializeField] string propPackagePositionName;
        [SerializeField] PositionSetter previewPositionSetter;
        [SerializeField] PositionSetter storePropPanelPositionSetter;
        [SerializeField] Text smallTitle;
        [SerializeField] Image titleImg;
        [SerializeField] PropAppearanceLevelConfig levelConfig;

        Quaternion oldAvatarRotation;
        Quaternion oldTableRotation;

        /// <summary>
        /// The model is kept so that Close can invoke the current onClose.
        /// </summary>
        Model model;
        /// <summary>
        /// Captured in Awake so UpdateLevel can restore the title colour for level 0 or an
        /// unconfigured level.
        /// </summary>
        Color defaultTitleColor;
        /// <summary>
        /// Created on first show, reused afterwards, and only deactivated on Close.
        /// </summary>
        GameObject previewWorldPart;
        PreviewBuilder currentPreviewObj;

        void Awake()
        {
            defaultTitleColor = titleImg.color;
        }

        public override Task UpdateView(Model model)
        {
            // The model is stored before the early-close checks, so Close calls this model's
            // onClose.
            this.model = model;
            if (!model.isShow || model.reward == null)
            {
                Close();
                return Task.CompletedTask;
            }

            if (!model.reward.IsPreviewable())
            {
                Close();
                return Task.CompletedTask;
            }

            gameObject.SetActive(true);

            if (!previewWorldPart)
            {
                previewWorldPart = Instantiate(previewWorldPartPrefab);
                // The parent is the Canvas's parent, so the 3D part sits outside the UI canvas
                // hierarchy.
                previewWorldPart.transform.SetParent(gameObject.GetComponentInParent<Canvas>().transform.parent);
            }

            previewWorldPart.SetActive(true);

            // A Store source uses the store position, and every other source uses the package
            // position, for both setters.
            var positionName = model.source == PropEffectMode.Store ? storePositionName : propPackagePositionName;
            previewPositionSetter.Apply(positionName);
            storePropPanelPositionSetter.Apply(positionName);

            // When a callback is null, no listener is set on that button here.
            if (model.onLeftBtnClick != null)
            {
                leftBtn.SetSingleListener(() =>
                {
                    model.onLeftBtnClick();
                    // ✅ 记录切换操作 - 点击左箭头（向左切换）
                    GAImportProp.Preview_Turn();
                });
            }

            if (model.onRightBtnClick != null)
            {
                rightBtn.SetSingleListener(() =>
                {
                    model.onRightBtnClick();
                    // ✅ 记录切换操作 - 点击右箭头（向右切换）
                    GAImportProp.Preview_Turn();
                });
            }

            leftBtn.gameObject.SetActive(!model.isFirstItem);
            rightBtn.gameObject.SetActive(!model.isLastItem);

            smallTitle.text = model.reward.GetName();
            UpdateLevel(model.prop.Appearance.Level);

            // DestroyImmediate removes the old preview before the new one is created under the
            // same world part.
            if (currentPreviewObj)
                DestroyImmediate(currentPreviewObj.gameObject);

            var rewardConfig = previewConfig.GetConfig(model.reward);
            currentPreviewObj = previewConfig.CreatePreview(model.reward, previewWorldPart.transform);

            // The scale is uniform. Example: an initScale of 1.5 gives (1.5, 1.5, 1.5), and the
            // scale adjuster is then limited to the config's scaleRange.
            currentPreviewObj.adjustNode.localScale = rewardConfig.initScale * Vector3.one;
            dragRotate.target = currentPreviewObj.adjustNode;
            scaleAdjuster.target = currentPreviewObj.adjustNode;
            scaleAdjuster.scaleRange = rewardConfig.scaleRange;
            
            GAImportProp.Preview_Show(model.source, rewardConfig.type);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Level 0 or a missing Preview colour config falls back to the colour captured in Awake.
        /// </summary>
        void UpdateLevel(long level)
        {
            var c = levelConfig.GetColorConfig(level, PropAppearanceLevelConfig.LevelConfigType.Preview);
            if (level == 0 || c == null)
            {
                titleImg.color = defaultTitleColor;
            }
            else
            {
                titleImg.color = c.bgColor;
            }
        }

        public void Close()
        {
            if (currentPreviewObj)
                DestroyImmediate(currentPreviewObj.gameObject);

            gameObject.SetActive(false);
            if (previewWorldPart)
            {
                previewWorldPart.SetActive(false);
            }
            
            // The store prop panel is moved back to the package position, so that a store-sourced
            // preview does not leave it displaced.
            storePropPanelPositionSetter.Apply(propPackagePositionName);
            model.onClose?.Invoke();
        }

        public class Model
        {
            public bool isShow;
            public PropertyReward reward;
            public Property prop;
            public bool isFirstItem;
            public bool isLastItem;
            public PropEffectMode source;
            public UnityAction onLeftBtnClick;
            public UnityAction onRightBtnClick;
            public Action onClose;
        }
    }
}
