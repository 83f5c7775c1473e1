/*
 * Keeps a user's shipping addresses together with the id of the default one, which AddAddress
 * keeps at the front of the list. AddAddress and RemoveAddress each update the list and
 * defaultAddressId together, so the two never have to be changed separately. The whole book
 * serializes to JSON through LitJson.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace Components.AddressBookManager
{
    [Serializable]
    public class ShippingAddressBook
    {
        public List<ShippingAddress> addresses;

        public string defaultAddressId;

        private const int AddressBookMaxSize = 3;

        public ShippingAddressBook()
        {
            addresses = new List<ShippingAddress>();
            defaultAddressId = Guid.Empty.ToString("D");
        }

        /// <summary>
        /// The book counts as full only when the count equals AddressBookMaxSize (3); AddAddress
        /// does not consult this.
        /// </summary>
        public bool IsFull() { return addresses.Count == AddressBookMaxSize; }

        public bool IsDefaultAddress(ShippingAddress addr) { return addr.id.Equals(defaultAddressId); }

        public void AddAddress(ShippingAddress addr, bool isDefault)
        {
            // Contains compares references, because ShippingAddress does not override Equals, so
            // saving an edited instance that is already in the list does not add a second copy.
            if (!addresses.Contains(addr)) { addresses.Add(addr); }
            if (isDefault) { defaultAddressId = addr.id; }
            else if (IsDefaultAddress(addr)) { defaultAddressId = Guid.Empty.ToString("D"); }
            // OrderBy is stable, so only the default address moves to the front. For example, with
            // [A, B, C], making C the default gives [C, A, B].
            addresses = addresses.OrderBy(x => IsDefaultAddress(x) ? 0 : 1).ToList();
        }

        public void RemoveAddress(ShippingAddress addr)
        {
            addresses.Remove(addr);
            // When the removed address was the default, the book is left with no default; no other
            // address is promoted.
            if (addr.id.Equals(defaultAddressId)) { defaultAddressId = Guid.Empty.ToString("D"); }
        }

        public override string ToString()
        {
            return JsonMapper.ToJson(this);
        }
    }
}
