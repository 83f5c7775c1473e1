using Nornerio.Bamboo.Prop.Data;

namespace Components.User
{
    /// <summary>
    /// 玩家信息Adaper，目的是让PlayerListLayout等组件兼容多种类型的玩家信息
    /// </summary>
    public interface IUserInfoAdapter
    {
        /// <summary>
        /// Exposes prop info and the latest activity, so list components can accept different user
        /// info types.
        /// </summary>
        UserPropInfo PropInfo { get; }
        UserActivity LatestActivity { get; }
    }
}
