/*
 * Checks once that the local time can be read. If any exception occurs, it shows a blocking error
 * box whose button force-quits the app, and it returns false; otherwise it returns true.
 */
using System;
using Components.UniReport;
using GameBase.EngineImport;
using Nornerio.Bamboo.UniReport;
using UnityEngine.Events;

namespace Components.EnvironmentCheck {
    public static class TimeZoneCheck {
        public static bool CheckTimeZoneProblem() {
            try {
                // The value is unused. Reading DateTime.Now makes the runtime convert to local
                // time, and that conversion is where an unresolvable zone throws.
                var timeZone = DateTime.Now;
                return true;
            }
            catch (TimeZoneNotFoundException) {
                ShowCriticalError("无法识别当前时区", false);
                return false;
            }
            catch (InvalidTimeZoneException) {
                ShowCriticalError("当前时区格式不合法", false);
                return false;
            }
            catch(Exception e) {
                ShowCriticalError($"{e}", false);
                return false;
            }
        }

        /// <summary>
        /// The callback quits whichever button fired it. All calls in this class pass report as
        /// false, so nothing is logged from here.
        /// </summary>
        private static void ShowCriticalError(string msg, bool report = true) {
            if (report) {
                Components.UniReport.UniReport.Instance.Log(msg, Severity.Critical);
            }
            ConfirmationBox.ShowMessage(
                $"遇到致命问题：\n{msg}",
                (action, _) => {
                    UnityImport.ForceQuit();
                },
                ConfirmationBoxButtons.Yes, "退出");
        }
    }
}
