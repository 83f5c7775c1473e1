namespace Components.Prop
{
    /// <summary>
    /// Prop helpers imported with "using static" by the prop views; the views take nothing from it yet.
    /// </summary>
    public static class PropUtil
    {
    }
}
