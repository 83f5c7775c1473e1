namespace Components.Pedometer
{
    /// <summary>
    /// Step counter that raises step events and reports whether it is supported and authorized.
    /// </summary>
    public interface IPedometer
    {
        event StepCallback OnStep;

        bool IsSupported { get; }

        bool AuthorizationStatusAuthorized();
    }

    /// <summary>
    /// Receives a step count and a distance.
    /// </summary>
    public delegate void StepCallback(int steps, double distance);
}
