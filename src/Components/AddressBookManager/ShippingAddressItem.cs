/*
 * Displays one address row: its name, phone and place, an animated marker for the default address
 * and another for selection. Show rebinds the edit and select buttons on every call. The select
 * handler passes this item along with its address, so the caller can mark the item through
 * SetSelected.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Components.UIAnimation;

namespace Components.AddressBookManager
{
    public class ShippingAddressItem : MonoBehaviour
    {
        [SerializeField]
        private Text nameText;

        [SerializeField]
        private Text phoneNumberText;

        [SerializeField]
        private Text placeText;

        [SerializeField]
        private Button selectButton;

        [SerializeField]
        private Button editButton;

        [SerializeField]
        private UIAnimationInOutPlaylist selectedUIAnim;

        [SerializeField]
        private UIAnimationInOutPlaylist setDefaultUIAnim;

        /// <summary>
        /// Handlers are cleared before binding, so reusing the item for another address replaces
        /// the earlier callbacks instead of adding to them.
        /// </summary>
        public void Show(ShippingAddress address, bool isDefault, Action<ShippingAddress> onEdit, Action<ShippingAddressItem, ShippingAddress> onSelect)
        {
            gameObject.SetActive(true);

            nameText.text = address.name;
            phoneNumberText.text = address.phoneNumber;
            placeText.text = address.place;
            SetDefault(isDefault);

            editButton.onClick.RemoveAllListeners();
            editButton.onClick.AddListener(() => onEdit(address));

            selectButton.onClick.RemoveAllListeners();
            selectButton.onClick.AddListener(() => onSelect(this, address));
        }

        private void SetDefault(bool isDefault)
        {
            if (isDefault) { setDefaultUIAnim.PlayIn(); }
            else { setDefaultUIAnim.PlayOut(); }
        }

        public void SetSelected(bool isSelected)
        {
            if (isSelected) { selectedUIAnim.PlayIn(); }
            else { selectedUIAnim.PlayOut(); }
        }

        public void Hide() { gameObject.SetActive(false); }
    }
}
