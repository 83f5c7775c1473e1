/*
 * Passes a model's game type to every ISwitcher component on the same GameObject. Each switcher
 * then applies its own configured entries for that type.
 */
using System.Threading.Tasks;
using Common;
using Components;

namespace PokerGames.SDH.Room.View.SwitchByGameType
{
    /// <summary>
    /// 通过挂载不同的component可以实现以GameType为Key的SerializedField切换
    /// 例如通过挂载不同的ISwitcher组件来在代码级别实现不同GameType下的差异化显示
    /// </summary>
    public class SwitchByGameTypeView : ModelingView<SwitchByGameTypeModel>
    {
        private ISwitcher[] _switchers;

        /// <summary>
        /// The lookup runs once and is then cached, so switchers added after the first update are
        /// not seen.
        /// </summary>
        private ISwitcher[] Switchers => _switchers ?? (_switchers = GetComponents<ISwitcher>());

        public override Task UpdateView(SwitchByGameTypeModel model)
        {
            foreach (var switcher in Switchers)
            {
                switcher?.Switch(model.GameType);
            }

            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// The only input the switchers receive.
    /// </summary>
    public class SwitchByGameTypeModel
    {
        public GameType GameType;
    }
}
