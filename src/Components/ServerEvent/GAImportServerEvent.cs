/*
 * Static helpers that record analytics design events under the "serverEvent" category, and that
 * send errors and log lines to the app's report service.
 */
using System;
using Nornerio.Bamboo;

namespace Components.ServerEvent
{
    public class GAImportServerEvent : GAImportBase
    {
        const string SERVER_EVENT = "serverEvent";

        /// <summary>
        /// Records the subscription result as its text form, "True" or "False".
        /// </summary>
        public static void Subcribe(bool isSucc)
        {
            RecordDesignEvent(SERVER_EVENT, "Open", isSucc.ToString());
        }

        public static void ReceiveMsg(string topic)
        {
            RecordDesignEvent(SERVER_EVENT, "ReceiveMsg", topic);
        }

        public static void TaskListBtnOnClick()
        {
            RecordDesignEvent(SERVER_EVENT, "TaskListBtnOnClick");
        }

        public static void TaskListWindowCloseBtnOnClick()
        {
            RecordDesignEvent(SERVER_EVENT, "TaskListWindowCloseBtnOnClick");
        }

        public static void ShowTaskDetailPanelOnClick()
        {
            RecordDesignEvent(SERVER_EVENT, "ShowTaskDetailPanelOnClick");
        }

        public static void ReportError(Exception exception, string curState, string sseName)
        {
            // Only the exception's type name is reported, not its message or stack trace.
            ReportError(exception.GetType().Name, curState, sseName);
        }

        public static void ReportError(string error, string curState, string sseName)
        {
            // The report is a path of category, "Error", error text, current state and stream
            // name, sent with a value of 0.
            App.uniReport.Report(new[] { SERVER_EVENT, "Error", error, curState, sseName }, 0f);
        }

        public static void LogError(string error)
        {
            // Prefixes "serverEvent " so these lines can be told apart in the log.
            App.uniReport.Log("serverEvent " + error, Nornerio.Bamboo.UniReport.Severity.Error);
        }
    }
}
