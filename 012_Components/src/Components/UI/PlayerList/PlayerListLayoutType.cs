namespace Components.UI.PlayerList
{
    /// <summary>
    /// Direction items are laid out in.
    /// </summary>
    public enum PlayerListLayoutType
    {
        Vertical, Horizontal,

        // The list instances the controllers name: each view takes only the models of its own.
        Normal, Primary, Three,
    }
}
