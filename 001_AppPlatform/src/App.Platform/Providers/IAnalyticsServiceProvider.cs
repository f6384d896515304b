using System.Collections.Generic;

namespace App.Platform.Providers
{
	/// <summary>
	/// The application's analytics: hands each event to every registered analytics service.
	/// </summary>
	public interface IAnalyticsServiceProvider
	{
		void TrackEvent(string name, IDictionary<string, string> data = null);
	}
}
