/*
 * Fills one showcase cell with a name, a price with an optional currency icon, a click handler, a
 * spawned item and a color theme. UpdateView can be called again on the same cell: it replaces the
 * listeners, destroys the previously spawned item before creating a new one, and falls back to the
 * colors captured in Awake when no color config is given. It completes synchronously.
 */
using Components.Prop;
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Prop.SeedShowcase
{
    public class ShowcaseSingleView : MonoBehaviour
    {
        public enum PriceImageType
        {
            /// <summary>
            /// None hides the icon; the other values index priceTypeIconConfigs, so that array
            /// needs one sprite per non-None value in this order.
            /// </summary>
            None = -1,
            Wuxing,
            Gem,
            Money
        }
        [SerializeField]
        private Button button;
        [SerializeField]
        private Text textName;
        [SerializeField]
        private Text textPrice;
        [SerializeField]
        private Transform rootItemPrefab;
        private Transform _itemPrefab;
        [SerializeField]
        private RectTransform rectTransform;
        [SerializeField]
        private Image bgImage;
        [SerializeField]
        private Image frameImage;

        private Color defaultBgColor;
        private Color defaultFrameColor;
        [SerializeField]
        private Sprite[] priceTypeIconConfigs;
        [SerializeField]
        private Image priceTypeImg;

        /// <summary>
        /// Captured before any UpdateView so that a null color config can restore the prefab's own
        /// colors.
        /// </summary>
        void Awake()
        {
            defaultBgColor = bgImage.color;
            defaultFrameColor = frameImage.color;
        }

        public Task UpdateView(string itemName, string price, PriceImageType priceType, Action onClick,
            Func<Transform, Transform> createItem, PropAppearanceLevelConfig.ColorConfig colorConfigData = null)
        {
            textName.text = itemName;
            ConfigPriceImage(price, priceType);
            // Clearing first keeps a reused cell from firing the handlers of earlier items.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                onClick();
                Debug.Log("Click Single View");
            });

            if (_itemPrefab != null)
            {
                Destroy(_itemPrefab.gameObject);
                _itemPrefab = null;
            }
            // The factory receives rootItemPrefab and its result is tracked so that the next
            // update can destroy it; with no factory the cell stays empty.
            _itemPrefab = createItem?.Invoke(rootItemPrefab);

            UpdateLevel(colorConfigData);
            return Task.CompletedTask;
        }

        public Rect GetRect()
        {
            return rectTransform.rect;
        }

        public Vector3 GetLocalPosition()
        {
            return rectTransform.localPosition;
        }

        public void SetRootItemVisible(bool visible)
        {
            rootItemPrefab.gameObject.SetActive(visible);
        }

        private void UpdateLevel(PropAppearanceLevelConfig.ColorConfig colorConfigData)
        {
            if (colorConfigData == null)
            {
                bgImage.color = defaultBgColor;
                frameImage.color = defaultFrameColor;
            }
            else
            {
                bgImage.color = colorConfigData.bgColor;
                frameImage.color = colorConfigData.frameColor;
            }
        }

        void ConfigPriceImage(string price, PriceImageType priceType)
        {
            priceTypeImg.gameObject.SetActive(priceType != PriceImageType.None);
            if (priceType >= PriceImageType.Wuxing)
            {
                priceTypeImg.sprite = priceTypeIconConfigs[(int)priceType];
            }
            textPrice.text = price;
        }
    }
}
