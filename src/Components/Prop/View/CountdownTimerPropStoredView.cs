using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;
using UnityEngine;

namespace Components.Prop.View
{
    /// <summary>
    /// Shows the room's countdown-timer seed on its views; null resets them.
    /// </summary>
    public class CountdownTimerPropStoredView : MonoBehaviour
    {
        public StoredItemView[] views;

        public void UpdateViews(UserSimpleItemSeed seed)
        {
            foreach (var view in views)
            {
                view.UpdateModel(seed);
            }
        }
    }
}
