using Common;

namespace PokerGames.SDH.Room.View.SwitchByGameType
{
    /// <summary>
    /// 挂在 SwitchByGameTypeView 上、随 GameType 切换显示的组件。
    /// </summary>
    public interface ISwitcher
    {
        void Switch(GameType gameType);
    }
}
