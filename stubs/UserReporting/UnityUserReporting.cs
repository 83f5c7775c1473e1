// Stand-in for Unity Cloud User Reporting (Unity.Cloud.UserReporting.Plugin): the static entry and the updater
// that the real plug-in runs as a coroutine; the stand-in's client calls back through EngineLoop.Post, so the
// updater has nothing to do and ends at once.
using System.Collections;
using Unity.Cloud.UserReporting.Client;

namespace Unity.Cloud.UserReporting.Plugin
{
    public static class UnityUserReporting
    {
        static UserReportingClient s_Client;

        public static UserReportingClient CurrentClient
        {
            get
            {
                if (s_Client == null)
                {
                    Configure();
                }
                return s_Client;
            }
            private set => s_Client = value;
        }

        public static void Configure() => Configure(new UserReportingClientConfiguration());

        public static void Configure(UserReportingClientConfiguration configuration)
        {
            CurrentClient = new UserReportingClient(configuration);
        }
    }

    public class UnityUserReportingUpdater : IEnumerator
    {
        public object Current => null;

        public bool MoveNext() => false;

        public void Reset()
        {
        }
    }
}
