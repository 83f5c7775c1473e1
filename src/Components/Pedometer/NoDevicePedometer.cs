namespace Components.Pedometer
{
    /// <summary>
    /// Stands in for the phone's step counter, which this build has none of: not supported, not
    /// authorized, and it never reports a step.
    /// </summary>
    public class NoDevicePedometer : IPedometer
    {
        public event StepCallback OnStep { add { } remove { } }

        public bool IsSupported { get { return false; } }

        public bool AuthorizationStatusAuthorized()
        {
            return false;
        }
    }
}
