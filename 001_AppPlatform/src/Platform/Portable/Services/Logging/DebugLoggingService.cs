/*
 * Appends Debug-level messages to the file named by LogsFilePath, serialising writes with a
 * per-instance lock.
 */
using System;
using System.IO;
using App.Platform.Providers;

namespace App.Platform.Services.LoggingService
{
    public class DebugLoggingService : ILoggingService
    {
        private readonly object _locker = new object();
        
        public string LogsFilePath { get; set; }
        public LoggingLevel Level => LoggingLevel.Debug;

        public void Log(string message, Exception exception = null, string attachmentText = null)
        {
            lock (_locker)
            {
                string text = $"{message}:\n";
                if (exception != null)
                {
                    text += $"{exception.Message}\n{exception.StackTrace}";
                }

                // Each entry is a newline, the local timestamp in brackets, the message followed
                // by ':', and the exception's message and stack trace when given. A
                // ==========LOG_LINE========== separator ends it.
                string fullText = $"\n[{DateTime.Now}]: {text}\n==========LOG_LINE==========";
                // Write failures, including an unset LogsFilePath, are swallowed, so a failed
                // write does not reach the caller.
                try
                {
                    File.AppendAllText(LogsFilePath, fullText);
                }
                catch
                {
                    // ignored
                }
            }
        }

        public void Log(string path, string message, string attachmentText = null)
        {
            lock (_locker)
            {
                string tempPath = $"{path}\n{message}\n==========LOG_LINE==========";
            }
        }
    }
}
