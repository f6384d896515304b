// Stand-in for Microsoft.AppCenter (Analytics, Crashes): events and errors are kept in memory and written to the debug output.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Microsoft.AppCenter.Analytics
{
	public static class Analytics
	{
		public static ConcurrentQueue<(string Name, IDictionary<string, string> Properties)> Events { get; } = new ConcurrentQueue<(string, IDictionary<string, string>)>();

		public static void TrackEvent(string name, IDictionary<string, string> properties = null)
		{
			Events.Enqueue((name, properties));
			System.Diagnostics.Debug.WriteLine($"[analytics] {name}");
		}
	}
}

namespace Microsoft.AppCenter.Crashes
{
	public class ErrorAttachmentLog
	{
		public string Text { get; private set; }
		public string FileName { get; private set; }

		public static ErrorAttachmentLog AttachmentWithText(string text, string fileName) => new ErrorAttachmentLog { Text = text, FileName = fileName };
	}

	public static class Crashes
	{
		public static ConcurrentQueue<(Exception Error, ErrorAttachmentLog[] Attachments)> Errors { get; } = new ConcurrentQueue<(Exception, ErrorAttachmentLog[])>();

		/// <summary>
		/// The properties argument is dropped in this stub and is not kept with the error, unlike
		/// App Center's Crashes.TrackError, which sends the properties with the error report.
		/// </summary>
		public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments)
		{
			Errors.Enqueue((exception, attachments));
			System.Diagnostics.Debug.WriteLine($"[crash] {exception}");
		}
	}
}
