/*
 * Stores each user's shipping address book as JSON in the player archive under one fixed key, with
 * per-user read, write and clear methods that log errors instead of throwing.
 */
using Common;
using LitJson;

namespace Components.AddressBookManager
{
	public static class ShippingAddressStoreHelper
	{
		/// <summary>
		/// Process-wide selection shared by callers; nothing in this class reads or writes it.
		/// </summary>
		public static ShippingAddress SelectedAddress;

		private const string addressBookStoreKey = "Components.AddressBookManager.AddressBook";

		public static ShippingAddressBook GetShippingAddressesBook(string userName)
		{
			var addrBook = new ShippingAddressBook();
			try {
				var userInfo = PlayerArchiveHelper.instance();
				var bookStoreString = userInfo.GetGlobalValue<string>(userName, addressBookStoreKey, string.Empty);
				addrBook = JsonMapper.ToObject<ShippingAddressBook>(bookStoreString);

				// A null parse result or any exception yields a new book, so callers never receive
				// null.
				if (addrBook == null)	
					addrBook = new ShippingAddressBook();
			}
			catch (System.Exception exp) {
				DebugWrapper.LogErrorFormat("#AddressBookManager#GetShippingAddressesBook Error! exp:{0}", exp);
				addrBook = new ShippingAddressBook();
			}
			return addrBook;
		}

		public static void StoreShippingAddressesBook(string userName, ShippingAddressBook addressesBook)
		{
			try {
				var userInfo = PlayerArchiveHelper.instance();
				var bookStoreStr = JsonMapper.ToJson(addressesBook);
				userInfo.SetGlobalValue<string>(userName, addressBookStoreKey, bookStoreStr);
			}
			catch {
				DebugWrapper.LogError("#AddressBookManager#StoreShippingAddressesBook Error!");
			}
		}

		public static void CleanShippingAddressesBook(string userName)
		{
			try {
				var userInfo = PlayerArchiveHelper.instance();
				// Clearing writes an empty string rather than removing the key.
				userInfo.SetGlobalValue<string>(userName, addressBookStoreKey, string.Empty);
			}
			catch {
				DebugWrapper.LogError("#AddressBookManager#CleanShippingAddressesBook Error!");
			}
		}
	}
}
