namespace Components.Register
{
    /// <summary>
    /// Turns a check's bool into the DoStatus the register items keep, and back.
    /// </summary>
    public static class DoStatusExtension
    {
        public static DoStatus ToDoneOrFail(this bool ok)
        {
            return ok ? DoStatus.Done : DoStatus.Fail;
        }

        public static bool IsDone(this DoStatus status)
        {
            return status == DoStatus.Done;
        }
    }
}
