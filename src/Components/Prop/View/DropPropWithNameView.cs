/*
 * Drop target whose user name is read from the assigned name view at each drop.
 */
using Components.UI.PlayerInfo;
using UnityEngine;

namespace Components.Prop.View
{
    [RequireComponent(typeof(Collider))]
    public class DropPropWithNameView : MonoBehaviour, IDropPropZone
    {
        [SerializeField] private UserAndAliasNameView nameView;

        public string GetUserName()
        {
            return nameView.GetUserName();
        }
    }
}
