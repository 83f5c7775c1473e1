using System;

namespace Nornerio.Bamboo.Authorization
{
    /// <summary>
    /// The sign-in server answered, but with no token: Error says why, ResponseCode is the HTTP
    /// status it answered with.
    /// </summary>
    public class AuthFailedException : Exception
    {
        public ErrorReason Error { get; }
        public int ResponseCode { get; }

        public AuthFailedException(ErrorReason error, int responseCode, string message = null)
            : base(message ?? $"auth failed: {error} ({responseCode})")
        {
            Error = error;
            ResponseCode = responseCode;
        }
    }
}
