namespace Components.UI.PlayerList
{
    /// <summary>
    /// Direction items are laid out in; Normal, Primary and Three name which of the scene's lists a model is for.
    /// </summary>
    public enum PlayerListLayoutType
    {
        Vertical, Horizontal,

        // The list instances the controllers name: each view takes only the models of its own.
        Normal, Primary, Three,
    }
}
