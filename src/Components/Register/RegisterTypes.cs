/*
 * Registration delegates pass text or code data with a callback taking a global DoStatus and a
 * message string, alongside a TRegAction choice.
 */
using UnityEngine.Events;

namespace Components.Register
{
    public delegate void CheckValidDelegate(string text, UnityAction<global::DoStatus, string> action);

    public enum TRegAction
    {
        raNothing = 0,
        raAutoLogin = 1,
    }

    public delegate void TVerifyCodeDelegate(TCodeData data, UnityAction<global::DoStatus, string> action);
}

namespace Components.SceneSwitch
{
    public interface ICleaner
    {
        void Clean();
    }
}
