namespace Components.UI.PlayerList
{
    /// <summary>
    /// Disable turns selection off; Single allows one pick at a time.
    /// </summary>
    public enum SelectionMethod
    {
        Disable, Single, Multiple,

        // The name the friend list uses: toggling any number of entries.
        Toggle = Multiple,
    }
}
