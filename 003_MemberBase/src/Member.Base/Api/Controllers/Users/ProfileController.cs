/*
 * Reads and changes the profile under /api/unified/users/profile. ShowAsync and UpdateAsync hit
 * the same path and differ only in verb, GET versus PUT. The calendar-subscription and permissions
 * calls PUT to their own sub-paths. Every method swaps a null request for an empty one of its own
 * model.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

using App.Platform.Api;

using Member.Base.Api.Models;
using Member.Base.Api.Models.Profile;
using Member.Base.Api.Models.Profile.SubscribeCalendar;
using Member.Base.Api.Models.Profile.Permissions;
using Member.Base.Api.Models.Profile.Show;
using Member.Base.Api.Models.Profile.Update;

namespace Member.Base.Api.Controllers.Users
{
    public class ProfileController
        : Controller
    {
        /// <summary>
        /// PUT on the subscribe_calendar sub-path, with request and response types of its own
        /// rather than the profile Update models.
        /// </summary>
        public async Task<Models.Profile.SubscribeCalendar.Response> SubscribeCalendarAsync (Models.Profile.SubscribeCalendar.Request request = null)
        {
            request = request ?? new Models.Profile.SubscribeCalendar.Request ();

            var path = $"/api/unified/users/profile/subscribe_calendar";
            path += ".json";

            return await ServiceClient.SendAsync<Models.Profile.SubscribeCalendar.Request, Models.Profile.SubscribeCalendar.Response> (path, HttpMethod.Put, request);
        }

        /// <summary>
        /// PUT on the permissions sub-path. It is separate from UpdateAsync even though both change
        /// profile-related state.
        /// </summary>
        public async Task<Models.Profile.Permissions.Response> PermissionsAsync (Models.Profile.Permissions.Request request = null)
        {
            request = request ?? new Models.Profile.Permissions.Request ();

            var path = $"/api/unified/users/profile/permissions";
            path += ".json";

            return await ServiceClient.SendAsync<Models.Profile.Permissions.Request, Models.Profile.Permissions.Response> (path, HttpMethod.Put, request);
        }

        public async Task<Models.Profile.Show.Response> ShowAsync (Models.Profile.Show.Request request = null)
        {
            request = request ?? new Models.Profile.Show.Request ();

            var path = $"/api/unified/users/profile";
            path += ".json";

            return await ServiceClient.SendAsync<Models.Profile.Show.Request, Models.Profile.Show.Response> (path, HttpMethod.Get, request);
        }

        public async Task<Models.Profile.Update.Response> UpdateAsync (Models.Profile.Update.Request request = null)
        {
            request = request ?? new Models.Profile.Update.Request ();

            // This path is identical to ShowAsync's. Only HttpMethod.Put makes it an update, so
            // changing the verb would turn it into a read of the profile.
            var path = $"/api/unified/users/profile";
            path += ".json";

            return await ServiceClient.SendAsync<Models.Profile.Update.Request, Models.Profile.Update.Response> (path, HttpMethod.Put, request);
        }
    }
}
