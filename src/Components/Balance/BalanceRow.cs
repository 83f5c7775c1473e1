using Components.PlayerInfo;
using UnityEngine;

namespace Components.Balance
{
    /// <summary>
    /// One player's row of a results panel. The game-specific parts of the row are extensions
    /// (components on the row or its children): SetInfo hands the player's info and the game's
    /// own balance context to each of them.
    /// </summary>
    public class BalanceRow : MonoBehaviour
    {
        public interface IExtension
        {
            void SetInfo(PlayerInfoViewModel playerInfo, object context);
        }

        public void SetInfo(PlayerInfoViewModel playerInfo, object context)
        {
            foreach (var extension in GetComponentsInChildren<IExtension>(true))
            {
                extension.SetInfo(playerInfo, context);
            }
        }
    }
}
