/*
 * Holds the runtime settings the member app works from, with one property per settings model, each
 * starting as a new empty instance so none is null until a caller assigns one.
 */
using App.Platform;
using Member.Base.Api;
using Member.Base.Api.Models.MobileApplications.Settings;

namespace Member.Base.Services
{
    public class RuntimeSettingsService : IRuntimeSettingsService
    {
        public Response AppSettings { get; set; } = new Response();
        public LinkedClients LinkedClients { get; set; } = new LinkedClients();
        public Locations Locations { get; set; } = new Locations();
        public ContentProviders ContentProviders { get; set; } = new ContentProviders();
        public Member.Base.Api.Session Session { get; set; } = new Member.Base.Api.Session();
        public Tags Tags { get; set; } = new Tags();
        public ServiceCategories ServiceCategories { get; set; } = new ServiceCategories();

        /// <summary>
        /// Assigns a fresh instance to every property instead of clearing in place, so references
        /// callers kept to the old objects still hold the old data.
        /// </summary>
        public void Reset()
        {
            AppSettings = new Response();
            LinkedClients = new LinkedClients();
            Locations = new Locations();
            ContentProviders = new ContentProviders();
            Session = new Member.Base.Api.Session();
            Tags = new Tags();
            ServiceCategories = new ServiceCategories();
        }
    }
}
