/*
 * Drop target that returns a user name set in the inspector or by SetUserName; an empty name means
 * no target.
 */
using UnityEngine;

namespace Components.Prop.View
{
    [RequireComponent(typeof(Collider))]
    public class DropPropZone : MonoBehaviour, IDropPropZone
    {
        [SerializeField] private string _userName;

        public void SetUserName(string userName)
        {
            _userName = userName;
        }

        public string GetUserName()
        {
            return _userName;
        }
    }
}
