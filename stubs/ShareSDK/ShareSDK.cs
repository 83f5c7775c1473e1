// Stand-in for ShareSDK for Unity (cn.sharesdk.unity3d.ShareSDK): sharing and sign-in with third-party platforms.
// Nothing is shared and nobody signs in: every share, authorisation and user-info request is answered on the
// player's thread with ResponseState.Cancel, as when the user backs out; never a signed-in user.
using System.Collections;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        static ShareSDK s_Instance;

        /// <summary>The scene's ShareSDK object; made (and kept across scenes) at the first call when there is none.</summary>
        public static ShareSDK Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    var holder = new GameObject("ShareSDK");
                    DontDestroyOnLoad(holder);
                    s_Instance = holder.AddComponent<ShareSDK>();
                }
                return s_Instance;
            }
        }

        public EventHandler authHandler;
        public EventHandler shareHandler;
        public EventHandler showUserHandler;
        public EventHandler getFriendsHandler;
        public EventHandler followFriendHandler;

        int _reqID;

        void Awake()
        {
            s_Instance = this;
        }

        void OnDestroy()
        {
            if (s_Instance == this)
            {
                s_Instance = null;
            }
        }

        public bool IsClientValid(PlatformType platform) => true;

        public bool IsAuthorized(PlatformType platform) => false;

        public Hashtable GetAuthInfo(PlatformType platform) => new Hashtable();

        public int Authorize(PlatformType platform) => Cancelled(() => authHandler, platform);

        public void CancelAuthorize(PlatformType platform)
        {
        }

        public int GetUserInfo(PlatformType platform) => Cancelled(() => showUserHandler, platform);

        public int ShareContent(PlatformType platform, ShareContent content) => Cancelled(() => shareHandler, platform);

        public int ShowPlatformList(PlatformType[] platforms, ShareContent content, int x, int y) =>
            Cancelled(() => shareHandler, PlatformType.Unknown);

        int Cancelled(System.Func<EventHandler> handler, PlatformType platform)
        {
            int reqID = ++_reqID;
            EngineLoop.Post(() => handler()?.Invoke(reqID, ResponseState.Cancel, platform, null));
            return reqID;
        }
    }
}
