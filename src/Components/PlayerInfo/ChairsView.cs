/*
 * Shows only the chair set for the model's player count: set 0 for three players, set 1 for four.
 */
using UnityEngine;

namespace Components.PlayerInfo
{
    public class ChairsView : ModelingViewInTime<PlayerSeatModel>
    {
        [SerializeField]
        private GameObject[] chairsSets;

        protected override void UpdateModel(PlayerSeatModel model, ref float timeTaken)
        {
            // Any count outside the array's range leaves every set hidden.
            int selectIndex = model.playerCount - 3;
            TypeUtility.ForEach(chairsSets, (GameObject go, int index) =>
            {
                go.SetActive(index == selectIndex);
            });
        }
    }
}
