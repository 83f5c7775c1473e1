using Components.User;

namespace Components.UI.PlayerList
{
    /// <summary>
    /// Draws a decoration from a user info adapter and cleans it up in Destroy.
    /// </summary>
    public interface IDecorationRenderer
    {
        void Show(IUserInfoAdapter userInfoAdapter);
        void Destroy();
    }
}
