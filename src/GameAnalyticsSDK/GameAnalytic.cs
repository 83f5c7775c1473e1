namespace GameAnalyticsSDK
{
    public enum GAAdAction
    {
        /// <summary>
        /// Undefined is zero, so a default-initialised value reads as no action.
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// User clicked the ad
        /// </summary>
        Clicked,
        /// <summary>
        /// The ad view has opened. Ie. Interstitial Ad opened
        /// </summary>
        Show,
        /// <summary>
        /// This can happen on show, clicked, request and reward received
        /// </summary>
        /// <remarks>
        /// Ie. Clicked, but ad wasn't loaded yet
        /// </remarks>
        FailedShow,
        /// <summary>
        /// The user should receive a reward
        /// </summary>
        /// <remarks>
        /// Only for rewarded ads
        /// </remarks>
        RewardReceived,
        /// <summary>
        /// The ad request has been sent to network provider
        /// </summary>
        Request,
        /// <summary>
        /// The ad was succesfully loaded
        /// </summary>
        Loaded,
    }

    /// <summary>
    /// Undefined means no error and is the default value zero.
    /// </summary>
    public enum GAAdError
    {
        /// <summary>
        /// No error
        /// </summary>
        Undefined,
        /// <summary>
        /// Unknown error
        /// </summary>
        Unknown,
        /// <summary>
        /// No network connection
        /// </summary>
        Offline,
        /// <summary>
        /// No ad available
        /// </summary>
        NoFill,
        /// <summary>
        /// Unable to open internal webview
        /// </summary>
        InternalError,
        /// <summary>
        /// Server error. Check configuration
        /// </summary>
        InvalidRequest,
        /// <summary>
        /// Not used
        /// </summary>
        UnableToPrecache,
    }

    /// <summary>
    /// Undefined is zero, so an unset ad type is distinguishable from a real one.
    /// </summary>
    public enum GAAdType
    {
        Undefined = 0,
        Video,
        RewardedVideo,
        /// <summary>
        /// Could be an interactive private ad network. Ie. presenting product ads with information and link to ad network and app store
        /// </summary>
        Playable,
        /// <summary>
        /// Static ad. Usually between levels, rounds etc
        /// </summary>
        Interstitial,
        OfferWall,
        Banner,
    }

    /// <summary>
    /// Severities are ordered from least to most serious after Undefined, so numeric comparison
    /// follows severity.
    /// </summary>
    public enum GAErrorSeverity
    {
        Undefined,
        Debug,
        Info,
        Warning,
        Error,
        Critical,
    }


    /// <summary>
    /// Undefined is the default; a progression should normally be reported with Start before
    /// Complete or Fail.
    /// </summary>
    public enum GAProgressionStatus
    {
        Undefined,
        Start,
        Complete,
        Fail,
    }

    /// <summary>
    /// Source adds to a resource balance and Sink removes from it.
    /// </summary>
    public enum GAResourceFlowType
    {
        Undefined,
        Source,
        Sink,
    }
}
