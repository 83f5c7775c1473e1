using Nornerio.Bamboo.Prop.Data;

namespace Components.UI.PlayerList
{
    /// <summary>
    /// Shows a user's name from their prop info; Destroy cleans it up.
    /// </summary>
    public interface INameRenderer
    {
        void Show(UserPropInfo info);
        void Destroy();
    }
}
