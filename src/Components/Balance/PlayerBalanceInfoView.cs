using System.Collections;
using Components.PlayerInfo;
using UnityEngine;

namespace Components.Balance
{
    /// <summary>
    /// The part of a first balance screen that shows one player's balance. Show runs as a
    /// coroutine and ends when the view has finished playing; Reset puts the view back for the
    /// next round.
    /// </summary>
    public abstract class PlayerBalanceInfoView : MonoBehaviour
    {
        public abstract IEnumerator Show(PlayerBalance balanceInfo, PlayerInfoModel playerInfo);

        public abstract void Reset();
    }
}
