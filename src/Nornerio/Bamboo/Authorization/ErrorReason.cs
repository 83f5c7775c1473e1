namespace Nornerio.Bamboo.Authorization
{
    /// <summary>
    /// Why the sign-in server refused a token request (the "error" of its reply, see
    /// TokenManager). Unknown covers any reason the client does not know.
    /// </summary>
    public enum ErrorReason
    {
        Unknown = 0,
        InvalidCredential,
        NotProvidedCredential,
        LockedUser,
    }
}
