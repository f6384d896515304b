using System;
using System.Runtime.CompilerServices;

namespace App.Platform.Providers
{
	/// <summary>
	/// The application's log: hands each message to the logging services registered for its level.
	/// </summary>
	public interface ILoggingServiceProvider
	{
		void Debug(string message, Exception exception = null, string attachmentText = null, [CallerFilePath] string sourceFilePath = "",
			[CallerMemberName] string memberName = "");

		void Error(string message, Exception exception, string attachmentText = null, [CallerFilePath] string sourceFilePath = "",
			[CallerMemberName] string memberName = "");
	}
}
