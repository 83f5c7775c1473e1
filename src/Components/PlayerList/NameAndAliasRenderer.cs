/*
 * Forwards a user's account name and nickname to the UserAndAliasNameView on the same object;
 * RequireComponent makes Unity add that view when this component is attached.
 */
using Components.UI.PlayerInfo;
using UnityEngine;

namespace Components.PlayerList
{
    [RequireComponent(typeof(UserAndAliasNameView))]
    public class NameAndAliasRenderer : RequireComponentWrapper<UserAndAliasNameView>, UI.PlayerList.INameRenderer
    {
        public void Show(Nornerio.Bamboo.Prop.Data.UserPropInfo info)
        {
            Component.Show(info.userName, info.nickName);
        }

        public void Destroy()
        {
        }
    }
}
