using System.Collections.Generic;

namespace App.Platform.Services.AnalyticsService
{
	/// <summary>
	/// A destination for analytics events.
	/// </summary>
	public interface IAnalyticsService
	{
		void TrackEvent(string name, IDictionary<string, string> data = null);
	}
}
