using Components.User;

namespace Components.UI.PlayerList
{
    /// <summary>
    /// Shows whether a user entry is selected; Destroy cleans it up.
    /// </summary>
    public interface ISelectionStatusRenderer
    {
        void Show(IUserInfoAdapter info, bool isSelected);
        void Destroy();
    }
}
