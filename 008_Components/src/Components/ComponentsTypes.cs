using System;
using System.Threading.Tasks;

namespace Components
{
    /// <summary>
    /// default(ButtonLayoutType) is OKButtonOnLeft.
    /// </summary>
    public enum ButtonLayoutType
    {
        OKButtonOnLeft = 0,
        OKButtonOnRight = 1,
    }

    public enum ConfirmationBoxButtons
    {
        YesNo = 0,
        YesClose = 1,
        Yes = 2,
    }

    /// <summary>
    /// Dispatch returns a Task, so a caller can await a view update finishing before dispatching
    /// the next model.
    /// </summary>
    public interface IModelingViewController
    {
        Task Dispatch(object viewModel);
        void Init();
        void Dispose();
    }

    public struct RechargeGemModel
    {
        public Action onClick;
    }

    public struct RechargeWuxingModel
    {
        public Action onClick;
    }

    public enum ThemeType
    {
        Default = 0,
        PropStore = 1,
        PropPackage = 2,
    }

    /// <summary>
    /// IgnoreCache is 0, so an unset mode bypasses the cache.
    /// </summary>
    public enum TrustMode
    {
        IgnoreCache = 0,
        TrustCache = 1,
        TrustCacheAndForceRefresh = 2,
        TrustCacheAndForceSilentRefresh = 3,
    }
}
