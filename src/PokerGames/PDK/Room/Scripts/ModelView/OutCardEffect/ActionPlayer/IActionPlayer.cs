/*
 * Generic over T, so each effect kind sets its own model type for Play.
 */
namespace PokerGames.PDK.Room.Scripts.ModelView.OutCardEffect.ActionPlayer
{
    /// <summary>
    /// 出牌特效物体上播放一段效果的组件，OutCardEffect 按物体找到它并交给它本次的数据。
    /// </summary>
    public interface IActionPlayer<T>
    {
        void Play(T model);
    }
}
