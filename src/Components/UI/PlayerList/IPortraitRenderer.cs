using Nornerio.Bamboo.Prop.Data;

namespace Components.UI.PlayerList
{
    /// <summary>
    /// Show may be called again for new info.
    /// </summary>
    public interface IPortraitRenderer
    {
        /// <summary>
        /// 渲染头像
        /// </summary>
        void Show(UserPropInfo info);
        
        /// <summary>
        /// 清理
        /// </summary>
        void Destroy();
    }
}
