/*
 * Holds the app's shared reference data, with each class loading its list from an API controller
 * in an async Initialize and keeping a chosen Current entry. ContentProviders and LinkedClients
 * store what the server returns. Locations also loads regions, picks the current location from the
 * session and builds a placeholder entry for choosing all locations. Configuration is a
 * serializable settings object with nested groups for third-party keys.
 */
using Member.Base.Api.Controllers.Clubs;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models.Clients.Linked;
using Member.Base.Api.Models.Locations.Index;
using Member.Base.Api.Models.Serialize;
using Club = Member.Base.Api.Models.Serialize.Club;
using Client = Member.Base.Api.Models.Serialize.Client;
using Location = Member.Base.Api.Models.Serialize.Location;
using Region = Member.Base.Api.Models.Serialize.Region;
using ServiceCategory = Member.Base.Api.Models.Serialize.ServiceCategory;
using Member.Base.Services;
using App.Platform.Ioc;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System;
using Member.Base.Api.Models.Regions.Index;
using SQLite;
using Member.Base.Api.Models.ContentProviderClubs.Lookup;
using System.Runtime.Serialization;

namespace Member.Base.Api
{
    /// <summary>
    /// Club lookups for content providers; after Initialize completes, All is never null because a
    /// missing list becomes an empty one.
    /// </summary>
    public class ContentProviders
    {
        public List<Club.Lookup> All { get; set; }

        public async Task Initialize()
        {
            var response = await new ContentProviderClubsController().LookupAsync();
            All = response.Data ?? new List<Club.Lookup>();
        }
    }

    /// <summary>
    /// Clients linked to the signed-in user, including the user themself, with Current set to the
    /// user's own entry.
    /// </summary>
    public class LinkedClients
    {
        public Client.Index Current { get; set; }
        public List<Client.Index> All { get; set; }

        public async Task Initialize()
        {
            // Retries the linked-clients request up to ten times and stops at the first response
            // whose Clients list is non-null.
            for (int i = 0; i < 10; i++)
            {
                var response = await new ClientsController().LinkedAsync(new Models.Clients.Linked.Request
                {
                    IncludeSelf = true,
                });

                All = response.Clients;

                if (All != null)
                {
                    break;
                }
            }

            // After ten null results, Initialize returns with All null and Current left as it was.
            if (All == null)
            {
                return;
            }

            // Picks the client whose Id matches the session's current user; Current becomes null
            // when there is no user or no match.
            Current = All.FirstOrDefault(client => client.Id == Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentUser?.Id);
        }
    }

    public class Locations
    {
        public List<Location.Index> All { get; set; }
        public Location.Index Current { get; set; }
        public Location.Index NullLocation { get; private set; }
        public List<Region.Index> Regions { get; set; }
        /// <summary>
        /// Excluded from SQLite mapping. The region is looked up on every read from Current's
        /// RegionId, so it is null when Current, Regions or a matching Id is missing.
        /// </summary>
        [Ignore]
        public Region.Index CurrentRegion
        {
            get { return Regions?.FirstOrDefault(x => x.Id == Current?.RegionId); } 
        }

        public async Task Initialize()
        {
            // The placeholder entry for all locations is labelled from the localization and given
            // Id -1. It is built before any request, so it exists even when loading fails.
            NullLocation = new Location.Index
            {
                Name = Resolver.Resolve<Localization>().SchedulePage.AllLocations,
                ShortCode = Resolver.Resolve<Localization>().SchedulePage.AllButton,
                Id = -1,
            };

            var request = new Api.Models.Locations.Index.Request
            {
                UnifiedFilters = new Models.Locations.Index.Request.UnifiedFiltersHash
                {
                    Hidden = false,
                },
                UnifiedSorting = new Models.Locations.Index.Request.UnifiedSortingHash
                {
                    Name = true,
                }
            };

            var locationsResponse = await new LocationsController().IndexAsync(request);
            var locations = locationsResponse?.Locations;

            // When the response or its list is null, All, Regions and Current are left untouched.
            if (locations == null)
            {
                return;
            }

            //filter null parents for All locations
            All = locations
                .Where(x => !x.ParentId.HasValue)
                .OrderBy(x => x.Name)
                .ToList();

            // Only enabled regions are requested and then sorted by name; Regions stays null when
            // the response carries none.
            var responseRegions = await new RegionsController().IndexAsync(new Api.Models.Regions.Index.Request
            {
                UnifiedFilters = new Models.Regions.Index.Request.UnifiedFiltersHash()
                {
                    Disabled = false,
                }
            });

            Regions = responseRegions.Regions?.OrderBy(x => x.Name).ToList();

            // Regions is emptied when no top-level location has a RegionId, which includes the
            // case where All is empty.
            if (All.All(x => x.RegionId == null))
            {
                Regions?.Clear();
            }

            UpdateCurrentLocation();
        }

        /// <summary>
        /// Chooses Current in priority order: the profile's default location, then the user's home
        /// location, then the first location not marked hidden. It expects All to be set, so it
        /// belongs after a successful Initialize. For example, if default 5 is missing from All and
        /// home 3 is present, Current becomes location 3.
        /// </summary>
        public void UpdateCurrentLocation()
        {
            long? defaultId = Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentUserProfile?.DefaultLocationId;
            long? homeId = Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentUser.HomeLocationId;
            Current = All.FirstOrDefault(x => x.Id == defaultId) ?? All.FirstOrDefault(x => x.Id == homeId);

            //make visible location default if user don't have membership at all.
            if (Current == null)
            {
                Current = All.Where(x => !x.Hidden).FirstOrDefault();
            }
        }

        /// <summary>
        /// Fetches the locations where the given client holds memberships; a null list in the
        /// response becomes an empty list.
        /// </summary>
        public async Task<List<Location.Index>> GetMembershipsLocations(long id)
        {
            Api.Models.Locations.Index.Request request = new Api.Models.Locations.Index.Request
            {
                UnifiedFilters = new Models.Locations.Index.Request.UnifiedFiltersHash()
                {
                    MembershipsClientId = id,
                }
            };
            var locations = (await new LocationsController().IndexAsync(request)).Locations;
            return locations != null ? locations : new List<Location.Index>();
        }
    }

    public class ServiceCategories

    {
        public ServiceCategory.Index Current { get; set; }
    }

    /// <summary>
    /// Application settings read through DataContract serialization; only members marked DataMember
    /// are part of the contract.
    /// </summary>
    [DataContract]
    public class Configuration
    {
        [DataMember]
        public string BaseUrl { get; set; }

        [DataMember]
        public string StylesheetReloadUrl { get; set; }

        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public string App { get; set; }

        [DataMember]
        public string OAuthURL { get; set; }

        [DataMember]
        public AppCenterSettings AppCenter { get; set; }

        [DataMember]
        public string AnalyticsProvider { get; set; }

        [DataMember]
        public string GoogleAnalyticsId { get; set; }

        [DataMember]
        public StripeSettings Stripe { get; set; }

        [DataMember]
        public SocialSettings Social { get; set; }

        [DataMember]
        public RateMeSettings RateMe { get; set; }

        [DataMember]
        public bool UseNativeInApps { get; set; }

        [DataMember]
        public bool AllowOfflineMode { get; set; }

        [DataMember]
        public string AndroidInAppPublicKey { get; set; }

        /// <summary>
        /// Starts as true on a new instance.
        /// </summary>
        [DataMember]
        public bool AllowPDFSharing { get; set; } = true;
        /// <summary>
        /// App Center identifiers, with one string each for Android and iOS.
        /// </summary>
        [DataContract]
        public class AppCenterSettings
        {
            [DataMember]
            public string Android { get; set; }
            [DataMember]
            public string IOS { get; set; }
        }

        [DataContract]
        public class StripeSettings
        {
            [DataMember]
            public string Key { get; set; }
        }

        [DataContract]
        public class SocialSettings
        {
            [DataMember]
            public string Twitter { get; set; }

            [DataMember]
            public string Facebook { get; set; }
        }

        [DataContract]
        public class RateMeSettings
        {
            [DataMember]
            public string Android { get; set; }

            [DataMember]
            public string IOS { get; set; }
        }
    }
}
