/*
 * Sends the three usage reports of the text letter flow, each a fixed key path with a zero value;
 * FriendsViewCtrler calls Create when a chat friend selection begins.
 */
namespace Components.GlobalScene
{
    public class LetterPropReport
    {
        /// <summary>
        /// The first two key segments are shared, and only the action segment differs between the
        /// reports.
        /// </summary>
        const string metric_type = "send-message";
        const string text_message = "text";
        const string action_create = "create";
        const string action_send = "send";
        const string action_cancel = "cancel";

        public static void Create()
        {
            App.uniReport.Report(
                new[] { metric_type, text_message, action_create },
                0f
            );
        }

        public static void Send()
        {
            App.uniReport.Report(
                new[] { metric_type, text_message, action_send },
                0f
            );
        }

        public static void Cancel()
        {
            App.uniReport.Report(
                new[] { metric_type, text_message, action_cancel },
                0f
            );
        }
    }
}
