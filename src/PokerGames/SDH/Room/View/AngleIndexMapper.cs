/*
 * Remaps a seat position to the index of the scene element placed at that seat's angle. It does
 * this by matching the angles from PlayerSeatsConfig against the angles configured for the
 * elements.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace PokerGames.SDH.Room.View
{
    using Components;
    using Components.Extensions;
    using Components.PlayerInfo;
    using Components.Utils;

    public class AngleIndexMapper : ModelingView<PlayerSeatModel>
    {
        [SerializeField]
        [Header("场景元素是按什么角度摆放的？")]
        private int[] itemAngles;

        [SerializeField] 
        private PlayerSeatsConfig SeatsConfig;

        /// <summary>
        /// 原本index是id，经过这里重映射会得到真实摆放客户端位置的index
        /// </summary>
        private int[] runtimeIndexes;

        public override Task UpdateView(PlayerSeatModel model)
        {
            var angles = SeatsConfig.GetAngleSeats(model);
            // For each position i, finds which element has the angle angles[i], or -1 if no
            // element has it or angles is shorter. For example, itemAngles {0,90,180,270} with
            // angles {180,0} gives {2,0,-1,-1}.
            runtimeIndexes = new int[itemAngles.Length];
            for (int i = 0; i < runtimeIndexes.Length; i++)
            {
                runtimeIndexes[i] = i < angles.Length ? Array.IndexOf(itemAngles, angles[i]) : -1;
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Before the first UpdateView, runtimeIndexes is null and the index is returned unchanged.
        /// </summary>
        public int this[int index] => runtimeIndexes?[index] ?? beforeInitDlg(index);
        Func<int, int> beforeInitDlg = i => i;
    }
}
