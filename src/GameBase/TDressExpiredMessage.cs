/*
 * Response for an expired avatar item, carrying a first-expiry flag, the item, a description text
 * and a store id.
 */
using System.Collections.Generic;
using Components;
using Components.Avatar;

using Debug = UnityEngine.Debug;

namespace GameBase
{
    [CommHeader("<sh_Avatar_Overdue_Msg>")]
    public struct TDressExpiredMessage : IResponse
    {
        public AvatarItem avatarItem;
        public bool isFirstExpired;  //是否首次过期
        public string decription;
        public string targetStoreId;

        public void clear()
        {
            avatarItem.Clear();
            isFirstExpired = false;
            decription = "";
            targetStoreId = "";
        }

        public bool getIsValid()
        {
            return !avatarItem.GetIsEmpty();
        }

        /// <summary>
        /// Overload for callers without a receive time; ticks is passed as 0.
        /// </summary>
        public static TDressExpiredMessage Parse(List<string> strList)
        {
            TDressExpiredMessage expiredMessage = new TDressExpiredMessage();
            expiredMessage.Parse(strList, 0);
            return expiredMessage;
        }

        public void Parse(List<string> strList, long ticks)
        {
            // Layout: element 1 is the first-expiry flag, elements 2 and 3 go together to
            // AvatarItem.Parse, 4 is the description and 5 the store id, so the list needs at
            // least six elements.
            isFirstExpired = SysImport.strToBool(strList[1]);
            avatarItem = Components.Avatar.AvatarItem.Parse(strList[2], strList[3]);

            decription = strList[4];
            targetStoreId = strList[5];
        }
    }
}
