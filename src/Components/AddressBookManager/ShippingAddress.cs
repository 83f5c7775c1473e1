/*
 * Serializable shipping address record; each new instance gets a fresh hyphenated GUID string as
 * its id, and ToString returns the object as LitJson JSON.
 */
using System;
using LitJson;

namespace Components.AddressBookManager
{
    [Serializable]
    public class ShippingAddress
    {
        public string id;

        public string name;

        public string phoneNumber;

        public string place;

        public ShippingAddress() { id = Guid.NewGuid().ToString("D"); }

        public override string ToString()
        {
            return JsonMapper.ToJson(this);
        }
    }
}
