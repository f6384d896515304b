using System;
using App.Platform.Providers;

namespace App.Platform.Services.LoggingService
{
	/// <summary>
	/// A destination for log messages of one <see cref="LoggingLevel"/>.
	/// </summary>
	public interface ILoggingService
	{
		/// <summary>
		/// The file the application's log lines are kept in.
		/// </summary>
		string LogsFilePath { get; set; }

		LoggingLevel Level { get; }

		void Log(string message, Exception exception, string attachmentText);

		void Log(string path, string message, string attachmentText);
	}
}
