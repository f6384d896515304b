/*
 * Routes log calls to the registered logging services by level and owns the log file they share.
 * On construction it points every service at logs.txt in the cache directory. It also rotates the
 * previous run's file into logs_backup.txt, so GetLogsBackup returns the last session's log. Each
 * message is prefixed with the caller's file name and member name. It then goes only to the
 * services whose Level equals the call's level.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using App.Platform.Services.LoggingService;
using Xamarin.Essentials;

namespace App.Platform.Providers
{
    public class LoggingServiceProvider : ILoggingServiceProvider
    {
        private readonly IEnumerable<ILoggingService> _loggers;
        private readonly object                       _locker = new object();

        private string LogsFilePath { get; }

        private string LogsBackupFilePath { get; }

        public LoggingServiceProvider(IEnumerable<ILoggingService> loggers)
        {
            LogsFilePath        = Path.Combine(FileSystem.CacheDirectory, "logs.txt");
            LogsBackupFilePath  = Path.Combine(FileSystem.CacheDirectory, "logs_backup.txt");
            
            _loggers = loggers;
            foreach (ILoggingService loggingService in _loggers)
            {
                loggingService.LogsFilePath = LogsFilePath;
            }

            BackupLogs();
        }

        private void BackupLogs()
        {
            lock (_locker)
            {
                if (File.Exists(LogsFilePath))
                {
                    // The old backup is deleted, then the current log is copied over and removed,
                    // so only one previous session is kept. Nothing changes when no current log
                    // exists.
                    File.Delete(LogsBackupFilePath);
                    File.Copy(LogsFilePath, LogsBackupFilePath, true);
                    File.Delete(LogsFilePath);
                }
            }
        }

        public void Debug(string message, Exception exception = null, string attachmentText = null, [CallerFilePath] string sourceFilePath = "",
                          [CallerMemberName] string memberName = "")
        {
            // The caller details captured here are passed on explicitly; otherwise Log would fill
            // them with this file and the name Debug.
            Log(message, LoggingLevel.Debug, exception, attachmentText, sourceFilePath, memberName);
        }

        /// <summary>
        /// A call with two string arguments binds to this overload rather than the Exception one.
        /// Only Debug-level services receive it, through their path-taking Log overload.
        /// </summary>
        public void Debug(string path, string message, string attachmentText = null, [CallerFilePath] string sourceFilePath = "",
                          [CallerMemberName] string memberName = "")
        {
            path = $"{Path.GetFileName(sourceFilePath)}::{memberName}::{path}";
            foreach (ILoggingService loggingService in _loggers.Where(x => x.Level == LoggingLevel.Debug))
            {
                loggingService.Log(path, message, attachmentText);
            }
        }

        public void Error(string message, Exception exception, string attachmentText = null, [CallerFilePath] string sourceFilePath = "",
                          [CallerMemberName] string memberName = "")
        {
            Log(message, LoggingLevel.Error, exception, attachmentText, sourceFilePath, memberName);
        }

        private void Log(string message, LoggingLevel level, Exception exception, string attachmentText,
                         [CallerFilePath] string sourceFilePath = "", [CallerMemberName] string memberName = "")
        {
            // For example, sourceFilePath ".../Pages/HomePage.cs", memberName "OnAppearing" and
            // message "loaded" produce "HomePage.cs::OnAppearing::loaded".
            message = $"{Path.GetFileName(sourceFilePath)}::{memberName}::{message}";
            foreach (ILoggingService loggingService in _loggers.Where(x => x.Level == level))
            {
                loggingService.Log(message, exception, attachmentText);
            }
        }

        public string GetLogsBackup()
        {
            string temp = string.Empty;
            // Returns an empty string when no backup exists or reading it fails.
            try
            {
                lock (_locker)
                {
                    if (File.Exists(LogsBackupFilePath))
                    {
                        temp = File.ReadAllText(LogsBackupFilePath);
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }

            return temp;
        }

        /// <summary>
        /// Removes only the current session's log; the backup stays.
        /// </summary>
        public void ClearLogs() { File.Delete(LogsFilePath); }
    }
}
