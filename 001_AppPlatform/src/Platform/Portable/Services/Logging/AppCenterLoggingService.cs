/*
 * Reports errors to App Center Crashes with the current log file attached. Its Level is Error, so
 * the provider sends it only error calls. The path-taking overload does nothing.
 */
using System;
using System.IO;
using App.Platform.Providers;
using Microsoft.AppCenter.Crashes;

namespace App.Platform.Services.LoggingService
{
    public class AppCenterLoggingService : ILoggingService
    {
        public string            LogsFilePath { get; set; }
        public LoggingLevel      Level        => LoggingLevel.Error;

        public void Log(string message, Exception exception, string attachmentText)
        {
            var    fileName     = $"logs_{DateTime.Now:dd-MM-yyyy_HH-mm}.txt";
            string backupFile   = Path.Combine(Xamarin.Essentials.FileSystem.CacheDirectory, fileName);

            // The log is moved to a file named by day-month-year and hour-minute. Errors within
            // one minute reuse that name, and the copy overwrites the earlier file.
            if (File.Exists(LogsFilePath))
            {
                File.Copy(LogsFilePath, backupFile, true);
                File.Delete(LogsFilePath);
            }

            // When a copy exists, its text plus a "DEBUG LINES:" section holding attachmentText is
            // attached, and the copy is then deleted. Otherwise the error is sent alone. Because
            // the log is moved, the next error attaches only lines written after this one.
            if (File.Exists(backupFile))
            {
                ErrorAttachmentLog fileLog = ErrorAttachmentLog.AttachmentWithText($"{File.ReadAllText(backupFile)}\nDEBUG LINES:\n{attachmentText}"
                                                                                  , fileName);
                Crashes.TrackError(exception, null, fileLog);

                File.Delete(backupFile);
            }
            else
            {
                Crashes.TrackError(exception);
            }
        }

        public void Log(string path, string message, string attachmentText = null) { }
    }
}
