using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace GameBase
{
    /// <summary>
    /// The game's own log, a text file (TextLog.txt under Application.persistentDataPath) that
    /// keeps writing when the Unity console is switched off. A line is written only when its type
    /// is in g_LogType; AppController sets the mask at start.
    /// </summary>
    public static class TextLog
    {
        public static TLogType g_LogType = TLogType.ltAll;

        private const string csFileName = "TextLog.txt";
        private static StreamWriter s_writer;
        private static readonly object s_lock = new object();

        public static bool canWriteLog(TLogType logType)
        {
            return (g_LogType & logType) != 0;
        }

        public static void writeLine(TLogType logType, string text)
        {
            sszWriteLine(logType, text, DateTime.Now.Ticks);
        }

        public static void writeLineWithParams(TLogType logType, string format, params object[] args)
        {
            if (!canWriteLog(logType))
            {
                return;
            }
            writeLine(logType, string.Format(format, args));
        }

        /// <summary>
        /// Writes the line stamped with the given time (ticks of DateTime), e.g. when a message
        /// was received rather than when it is logged.
        /// </summary>
        public static void sszWriteLine(TLogType logType, string text, long ticks)
        {
            if (!canWriteLog(logType))
            {
                return;
            }
            var line = string.Format("[{0:HH:mm:ss.fff}][{1}] {2}", new DateTime(ticks), logType, text);
            lock (s_lock)
            {
                if (s_writer == null)
                {
                    var path = Path.Combine(Application.persistentDataPath, csFileName);
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    s_writer = new StreamWriter(path, true, new UTF8Encoding(false));
                }
                s_writer.WriteLine(line);
                s_writer.Flush();
            }
        }

        public static void Close()
        {
            lock (s_lock)
            {
                if (s_writer != null)
                {
                    s_writer.Dispose();
                    s_writer = null;
                }
            }
        }
    }
}
