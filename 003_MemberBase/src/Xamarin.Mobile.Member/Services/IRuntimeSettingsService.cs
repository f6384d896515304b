/*
 * Holds app-wide runtime state as settable properties. AppSettings uses the mobile application
 * settings Response type.
 */
using Member.Base.Api;
using Member.Base.Api.Models.MobileApplications.Settings;

namespace Member.Base.Services
{
	public interface IRuntimeSettingsService
	{
		Response AppSettings { get; set; }
		LinkedClients LinkedClients { get; set; }
		Locations Locations { get; set; }
		ContentProviders ContentProviders { get; set; }
		Session Session { get; set; }
		Tags Tags { get; set; }
		ServiceCategories ServiceCategories { get; set; }
		void Reset();
	}
}
