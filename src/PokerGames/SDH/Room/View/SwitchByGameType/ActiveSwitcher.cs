/*
 * Switcher for GameObjects. Matched entries are activated. Mismatched entries are deactivated only
 * when the config asks for UnApply.
 */
using UnityEngine;

namespace PokerGames.SDH.Room.View.SwitchByGameType
{
    /// <summary>
    /// SwitchByGameTypeView的用例，输入GameType，输出active=true/false
    /// 可用与在不同游戏中彻底切换物体
    /// </summary>
    public class ActiveSwitcher : Switcher<GameObject>
    {
        protected override void Apply(GameObject obj)
        {
            obj.SetActive(true);
        }

        protected override void UnApply(GameObject obj)
        {
            obj.SetActive(false);
        }

    }
}
