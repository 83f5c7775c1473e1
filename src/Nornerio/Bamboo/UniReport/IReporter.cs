namespace Nornerio.Bamboo.UniReport
{
    using System.Collections.Generic;

    public interface IReporter
    {
        void Report(IEnumerable<string> hierarchyMetric, float value);

        void Log(string log, Severity severity);

        void UserFeedback(UserFeadback feadback);
    }

    public enum Severity
    {
        /// <summary>
        /// Zero value, so an unset severity reads as Undefined, ordered below Debug.
        /// </summary>
        Undefined,
        Debug,
        Info,
        Warning,
        Error,
        Critical,

        /// <summary>
        /// Reported without being an error; a reporter writing streams by name keeps it apart.
        /// </summary>
        IMPORTANT,
    }
}
