namespace Components.UI.PlayerList
{
    /// <summary>
    /// Direction items are laid out in.
    /// </summary>
    public enum PlayerListLayoutType
    {
        Vertical, Horizontal, Normal, Primary, Three
    }
}
