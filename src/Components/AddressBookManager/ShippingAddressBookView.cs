/*
 * Runs the address-picking flow for one user. It loads that user's book, then shows either the
 * editor or the list selector, and each Show method first hides the other view. Every save or
 * delete made in the editor is written to storage through SaveAddressBook before control moves on.
 * The flow ends in AfterSelectAddress, which hides the view, stores the result in
 * ShippingAddressStoreHelper.SelectedAddress and passes it to the caller's callback. If the user
 * cancels, the result is null.
 */
using System;
using UnityEngine;

namespace Components.AddressBookManager
{
    public class ShippingAddressBookView : ModelingViewInTime<ShippingAddressBookView.Model>
    {
        [SerializeField]
        private ShippingAddressEditor addressEditor;

        [SerializeField]
        private ShippingAddressListSelector addressSelector;

        [Serializable]
        public class Model
        {
            public string userName;
            public Action<ShippingAddress> getShippingAddressCallBack;
        }

        private string userName;

        private Action<ShippingAddress> getAddressCallback;

        private ShippingAddressBook addressBook;

        /// <summary>
        /// Reloads the book from storage on every call. An empty book goes straight to the add
        /// editor in use-directly mode, so the first address the user saves is also the one
        /// returned.
        /// </summary>
        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            userName = model.userName;
            getAddressCallback = model.getShippingAddressCallBack;

            addressBook = ShippingAddressStoreHelper.GetShippingAddressesBook(userName);
            gameObject.SetActive(true);

            if (addressBook.addresses.Count == 0)
            {
                ShowAddAddressEditor(true);
                return;
            }
            ShowAddressSelector();
        }

        /// <summary>
        /// isUseAddressDirectly decides where the editor leads: true ends the whole flow with the
        /// saved address, or with null on close, while false returns to the selector. The delete
        /// button is hidden because a new address has nothing to delete.
        /// </summary>
        private void ShowAddAddressEditor(bool isUseAddressDirectly)
        {
            CloseShippingAddressListSelector();
            addressEditor.UpdateModel(
                new ShippingAddressEditor.Model
                {
                    isShow = true,
                    isAddNewAddress = true,
                    isUseAddressDirectly = isUseAddressDirectly,
                    hideDeleteButton = true,
                    OnSave = (ShippingAddress addr, bool isDefaultAddr) =>
                    {
                        // The book is saved before either branch runs, so the new address is
                        // stored even when the flow ends immediately.
                        addressBook.AddAddress(addr, isDefaultAddr);
                        SaveAddressBook();
                        if (isUseAddressDirectly)
                        {
                            AfterSelectAddress(addr);
                        }
                        else
                        {
                            ShowAddressSelector();
                        }
                    },
                    OnClose = () =>
                    {
                        if (isUseAddressDirectly)
                        {
                            AfterSelectAddress(null);
                        }
                        else
                        {
                            ShowAddressSelector();
                        }
                    }
                });
        }

        /// <summary>
        /// The default flag is read from the book so the editor's toggle starts in the right state.
        /// isUseAddressDirectly is left false, so saving always returns to the selector. When only
        /// one address remains, the delete button is hidden, so this editor never empties the book.
        /// </summary>
        private void ShowEditAddressEditor(ShippingAddress addressToEdit)
        {
            CloseShippingAddressListSelector();
            addressEditor.UpdateModel(
                new ShippingAddressEditor.Model
                {
                    isShow = true,
                    isAddNewAddress = false,
                    address = addressToEdit,
                    isDefaultAddress = addressBook.IsDefaultAddress(addressToEdit),
                    OnSave = (ShippingAddress addr, bool isDefaultAddr) =>
                    {
                        addressBook.AddAddress(addr, isDefaultAddr);
                        SaveAddressBook();
                        ShowAddressSelector();
                    },
                    hideDeleteButton = addressBook.addresses.Count == 1,
                    OnDelete = (ShippingAddress addr) =>
                    {
                        addressBook.RemoveAddress(addr);
                        SaveAddressBook();
                        ShowAddressSelector();
                    },
                    OnClose = ShowAddressSelector
                });
        }

        /// <summary>
        /// onConfirm and onClose end the flow, with the chosen address or with null. onEditAddress
        /// and onAddAddress switch to the editor, which returns here on save or close.
        /// </summary>
        private void ShowAddressSelector()
        {
            CloseShippingAddressEditor();
            addressSelector.UpdateModel(
                new ShippingAddressListSelector.Model
                {
                    isShow = true,
                    addressBook = addressBook,
                    onEditAddress = ShowEditAddressEditor,
                    onConfirm = (ShippingAddress addr) =>
                    {
                        AfterSelectAddress(addr);
                    },
                    onAddAddress = () =>
                    {
                        ShowAddAddressEditor(false);
                    },
                    onClose = () =>
                    {
                        AfterSelectAddress(null);
                    }
                });
        }

        /// <summary>
        /// The view is hidden before the result is published, so a callback that reopens the view
        /// through UpdateModel stays open.
        /// </summary>
        private void AfterSelectAddress(ShippingAddress addr)
        {
            Close();
            ShippingAddressStoreHelper.SelectedAddress = addr;
            getAddressCallback.Invoke(addr);
        }

        private void CloseShippingAddressEditor()
        {
            addressEditor.UpdateModel(new ShippingAddressEditor.Model
            {
                isShow = false
            });
        }

        private void CloseShippingAddressListSelector()
        {
            addressSelector.UpdateModel(new ShippingAddressListSelector.Model
            {
                isShow = false
            });
        }

        private void Close()
        {
            gameObject.SetActive(false);
        }

        private void SaveSelectedAddressIndex(ShippingAddress address) { }
        
        /// <summary>
        /// Writes the whole book under the current userName.
        /// </summary>
        private void SaveAddressBook() { ShippingAddressStoreHelper.StoreShippingAddressesBook(userName, addressBook); }
    }
}
