/*
 * Shows an address picker that is rebuilt from its Model on each update. It fills a fixed set of
 * item widgets and reports the user's actions through the model's callbacks. The first address is
 * preselected, and confirm hands back whichever item was selected last.
 */
using System;
using System.Collections.Generic;
using Components;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Components.AddressBookManager
{
	public class ShippingAddressListSelector : ModelingViewInTime<ShippingAddressListSelector.Model>
	{
		[SerializeField]
		string selectAddressTitle = "选择收货地址";

		[SerializeField]
		Text title;

		[SerializeField]
		List<ShippingAddressItem> addressItems;

		[SerializeField]
		Button confirmButton;

		[SerializeField]
		Button addButton;

		[SerializeField]
		Button closeButton;

		private ShippingAddress selectedAddress;

		protected override void UpdateModel(
			Model model,
			ref float timeTaken)
		{
			this.gameObject.SetActive(model.isShow);
			if (!model.isShow)
				return;

			title.text = selectAddressTitle;

			// Selection is cleared first, so confirm sends null when the book has no addresses.
			selectedAddress = null;
			ShowAddressItem(model);
			addButton.gameObject.SetActive(!model.addressBook.IsFull());
			// Listeners are removed before adding, so repeated updates don't stack handlers bound
			// to older models.
			addButton.onClick.RemoveAllListeners();
			addButton.onClick.AddListener(() => {
				model.onAddAddress();
			});

			closeButton.onClick.RemoveAllListeners();
			closeButton.onClick.AddListener(() => {
				model.onClose();
			});

			confirmButton.onClick.RemoveAllListeners();
			confirmButton.onClick.AddListener(() => {
				model.onConfirm(selectedAddress);
			});
		}

		private void ShowAddressItem(Model model)
		{
			ShippingAddressBook book = model.addressBook;
			List<ShippingAddress> addresses = book.addresses;
			// Only as many addresses as there are item widgets are shown; extra addresses are not
			// listed and unused widgets are hidden.
			for (int i = 0; i < addressItems.Count; i++) {
				if (i < addresses.Count) {
					ShippingAddress address = addresses[i];
					bool isDefault = book.IsDefaultAddress(address);
					addressItems[i].Show(address, isDefault, model.onEditAddress, OnSelect);
				} else {
					addressItems[i].Hide();
				}
			}

			if (addresses.Count > 0)
			{
				OnSelect(addressItems[0], addresses[0]);
			}
		}

		private void OnSelect(ShippingAddressItem item, ShippingAddress addr)
		{
			selectedAddress = addr;
			// Marks only the clicked item as selected and clears every other item.
			addressItems.ForEach((x) =>
			{
				x.SetSelected(x == item);
			});
		}

		[Serializable]
		public class Model
		{
			public bool isShow;
			public ShippingAddressBook addressBook;
			public Action<ShippingAddress> onEditAddress;
			public Action<ShippingAddress> onConfirm;
			public Action onAddAddress;
			public Action onClose;
		}
	}
}
