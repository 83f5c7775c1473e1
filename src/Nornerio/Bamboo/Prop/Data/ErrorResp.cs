/*
 * Error reply with a reason, message, tip and sensitive-word list, each field tagged with its key;
 * the reason tag also carries ErrorReason.noError.
 */
using Nornerio.Bamboo.Parsers;
using System;
using System.Diagnostics.CodeAnalysis;
using Nornerio.Bamboo.Pull;
using Robertluo;

namespace Nornerio.Bamboo.Prop.Data
{
    [Serializable]
    public class ErrorResp
    {
        [CommField("reason", ErrorReason.noError)]
        public ErrorReason errorReason;
        [CommField("error-msg")] public string errorMsg;
        [CommField("error-tip")] public string errorTip;
        [CommField("sensitive/words")] public string[] sensitiveWords;
    }
}
