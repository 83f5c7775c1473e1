/*
 * Shared UI and cache option types: confirmation button sets, recharge click models, themes, and a
 * TrustMode choice whose default 0 is IgnoreCache.
 */
using System;
using System.Threading.Tasks;

namespace Components
{
    public enum ConfirmationBoxButtons
    {
        YesNo = 0,
        YesClose = 1,
        Yes = 2,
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

    public enum TrustMode
    {
        IgnoreCache = 0,
        TrustCache = 1,
        TrustCacheAndForceRefresh = 2,
        TrustCacheAndForceSilentRefresh = 3,
    }
}
