/*
 * Shows one form for adding or editing a shipping address and reports the outcome through the
 * callbacks in its Model. UpdateModel either hides the form, or fills it and rebinds every button
 * and input listener to the new model. The save button runs ValidateInput and, on success, passes
 * the filled address and its default flag to Model.OnSave. Fields that are null-checked may be
 * absent from the layout, while the title, phone field, save button and close button are always
 * used. An invalid-input tip animates in when a save fails and animates out on the next edit or
 * show.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Components.UIAnimation;
using Components.Attributes;

namespace Components.AddressBookManager
{
    public class ShippingAddressEditor : ModelingViewInTime<ShippingAddressEditor.Model>
    {
        [Serializable]
        public class Model
        {
            public bool isShow;
            public bool isAddNewAddress;
            public bool isUseAddressDirectly;
            public ShippingAddress address;
            public bool isDefaultAddress;
            public bool hideDeleteButton;
            public Action<ShippingAddress> OnDelete;
            public Action<ShippingAddress, bool> OnSave;
            public Action OnClose;
        }

        [SerializeField]
        private Text title;

        [AllowNone]
        [SerializeField]
        private InputField nameInputField;

        [SerializeField]
        private InputField phoneNumberInputField;

        [AllowNone]
        [SerializeField]
        private InputField placeInputField;

        [AllowNone]
        [SerializeField]
        private Toggle isDefaultToggle;

        [AllowNone]
        [SerializeField]
        private Button deleteButton;

        [SerializeField]
        private Button saveButton;

        [SerializeField]
        private string addNewAddressTitle = "新建收货地址";

        [SerializeField]
        private string editAddressTitle = "编辑收货地址";

        [SerializeField]
        private Button closeButton;

        [AllowNone]
        [SerializeField]
        private Text invalidInputTip;

        [AllowNone]
        [SerializeField]
        private UIAnimationInOutPlaylist invalidInputTipUIAnim;

        [AllowNone]
        [SerializeField]
        private Text saveButtonText;

        [SerializeField]
        private string saveAddressTitle = "保存";

        [SerializeField]
        private string useAddressDirectlyTitle = "保存并使用";
        
        [AllowNone]
        [SerializeField]
        private GameObject defaultSetting;

        /// <summary>
        /// A hidden editor returns at once, leaving the fields and listeners from the previous
        /// model in place.
        /// </summary>
        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            gameObject.SetActive(model.isShow);

            if (!model.isShow) { return; }

            if (invalidInputTipUIAnim != null) { invalidInputTipUIAnim.PlayOut(); }

            // Add mode clears every field and unchecks the toggle. Edit mode copies the address's
            // current values, so model.address must be set whenever isAddNewAddress is false.
            if (model.isAddNewAddress)
            {
                title.text = addNewAddressTitle;
                if (nameInputField != null) { nameInputField.text = string.Empty; }
                phoneNumberInputField.text = string.Empty;
                if (placeInputField != null) { placeInputField.text = string.Empty; }
                if (isDefaultToggle != null) { isDefaultToggle.isOn = false; }
            }
            else
            {
                title.text = editAddressTitle;
                if (nameInputField != null) { nameInputField.text = model.address.name; }
                phoneNumberInputField.text = model.address.phoneNumber;
                if (placeInputField != null) { placeInputField.text = model.address.place; }
                if (isDefaultToggle != null) { isDefaultToggle.isOn = model.isDefaultAddress; }
            }

            if (deleteButton != null)
            {
                deleteButton.gameObject.SetActive(!model.hideDeleteButton);
                // Listeners are removed before new ones are added, so repeated UpdateModel calls
                // do not stack handlers, and each lambda acts on the model it was bound with.
                deleteButton.onClick.RemoveAllListeners();
                deleteButton.onClick.AddListener(() => { model.OnDelete(model.address); });
            }

            // The default-setting row is hidden when the address is already the default, so its
            // toggle stays on and saving keeps the address as default.
            if (defaultSetting != null) { defaultSetting.SetActive(!model.isDefaultAddress); }

            if (saveButtonText != null) { saveButtonText.text = model.isUseAddressDirectly ? useAddressDirectlyTitle : saveAddressTitle; }

            saveButton.onClick.RemoveAllListeners();
            saveButton.onClick.AddListener(() => { OnSave(model); });

            closeButton.onClick.RemoveAllListeners();
            closeButton.onClick.AddListener(() => { model.OnClose(); });

            SetInputFieldsEventHandle();
        }

        /// <summary>
        /// After this runs, any edit in an existing input field hides the invalid-input tip.
        /// </summary>
        private void SetInputFieldsEventHandle()
        {
            foreach (var input in new[] { nameInputField, phoneNumberInputField, placeInputField })
            {
                if (input == null) { continue; }
                input.onValueChanged.RemoveAllListeners();
                input.onValueChanged.AddListener(OnValueChanged);
            }
        }

        private void OnValueChanged(string text) { if (invalidInputTipUIAnim != null) { invalidInputTipUIAnim.PlayOut(); } }

        /// <summary>
        /// Checks run in order (name, phone empty, phone length, place) and stop at the first
        /// failure, writing that failure's message to the tip text if the tip exists.
        /// </summary>
        private bool ValidateInput()
        {
            if (nameInputField != null && nameInputField.text.Equals(string.Empty))
            {
                if (invalidInputTip != null) { invalidInputTip.text = "收货人不能为空！"; }
                return false;
            }
            if (phoneNumberInputField.text.Equals(string.Empty))
            {
                if (invalidInputTip != null) { invalidInputTip.text = "手机号码不能为空！"; }
                return false;
            }
            // Only the character count is checked, so any 11-character entry passes and a
            // 10-character one fails.
            if (phoneNumberInputField.text.Length != 11)
            {
                if (invalidInputTip != null) { invalidInputTip.text = "手机号码必须为11位！"; }
                return false;
            }
            if (placeInputField != null && placeInputField.text.Equals(string.Empty))
            {
                if (invalidInputTip != null) { invalidInputTip.text = "详细地址不能为空！"; }
                return false;
            }
            return true;
        }

        private void OnSave(Model model)
        {
            if (ValidateInput())
            {
                if (invalidInputTipUIAnim != null) { invalidInputTipUIAnim.PlayOut(); }

                // Add mode builds a new address with a fresh id. Edit mode writes into
                // model.address itself, so the object the caller passed in is already changed
                // before OnSave runs.
                var addr = model.isAddNewAddress ? new ShippingAddress() : model.address;
                if (nameInputField != null) { addr.name = nameInputField.text; }
                addr.phoneNumber = phoneNumberInputField.text;
                if (placeInputField != null) { addr.place = placeInputField.text; }

                // Without a toggle in the layout, the address keeps the default state it was
                // opened with.
                model.OnSave(addr, isDefaultToggle != null ? isDefaultToggle.isOn : model.isDefaultAddress);
            }
            else if (invalidInputTipUIAnim != null) { invalidInputTipUIAnim.PlayIn(); }
        }
    }
}
