/*
 * Activates the table object at index 1 when the seat model has five players and the one at index
 * 0 otherwise, turning every other entry off.
 */
using Cheers;
using Components.EditorExtension;
using Components.GameReady.View;
using Components.PlayerInfo;
using GameBase;
using UniRx;
using UnityEngine;

namespace Components.RoomStoredItems
{
    public class TableSwitchView:ModelingViewInTime<PlayerSeatModel>
    {
        [Header("0=方桌；1=圆桌")][SerializeField] GameObject[] tables;
        protected override void UpdateModel(PlayerSeatModel model, ref float timeTaken)
        {
            var activeIdx = model.playerCount == 5?1:0;
            tables.ForEach((g,idx)=> g.SetActive(idx == activeIdx));
        }
    }
}
