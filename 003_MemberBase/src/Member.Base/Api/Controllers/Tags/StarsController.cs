/*
 * Marks items as starred or not through a single PUT to /api/unified/tags/stars/touch.json.
 * TouchAsync is the raw call. The remaining methods are shortcuts: each fills a Star form with one
 * fixed StarrableType, the caller's id and the starred flag, then hands the request to TouchAsync.
 * A new starrable kind therefore needs a matching enum value on the form and another shortcut
 * built the same way.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

using App.Platform.Api;

using Member.Base.Api.Models;
using Member.Base.Api.Models.Stars;
using Member.Base.Api.Models.Stars.Touch;

namespace Member.Base.Api.Controllers.Tags
{
    public class StarsController
        : Controller
    {
        /// <summary>
        /// Takes a fully built request. A null one is replaced by a freshly constructed Touch
        /// request before the PUT is sent.
        /// </summary>
        public async Task<Models.Stars.Touch.Response> TouchAsync(Models.Stars.Touch.Request request = null)
        {
            request = request ?? new Models.Stars.Touch.Request();

            var path = $"/api/unified/tags/stars/touch";
            path += ".json";

            return await ServiceClient.SendAsync<Models.Stars.Touch.Request, Models.Stars.Touch.Response>(path, HttpMethod.Put, request);
        }

        // Convenience methods...

        public async Task<Models.Stars.Touch.Response> StarWorkout(long workoutId, bool starred)
        {
            // For StarWorkout(42, true) this builds a Star form of type Workout with StarrableId
            // 42 and Starred true, which TouchAsync then sends.
            var request = new Models.Stars.Touch.Request
            {
                Star = new Models.Serialize.Star.Form
                {
                    StarrableType = Models.Serialize.Star.Form.StarrableTypeEnum.Workout,
                    StarrableId = workoutId,
                    Starred = starred,
                }
            };

            // The request is never null here, so the fallback in TouchAsync does not apply, and
            // its response is returned directly to the caller.
            return await TouchAsync(request);
        }


        /// <summary>
        /// Same shape as StarWorkout but tags the id as a WorkoutCategory. A workout id passed here
        /// would address a different kind of item, because only StarrableType tells the two apart
        /// in the request.
        /// </summary>
        public async Task<Models.Stars.Touch.Response> StarWorkoutCategory(long workoutCategoryId, bool starred)
        {
            var request = new Models.Stars.Touch.Request
            {
                Star = new Models.Serialize.Star.Form
                {
                    StarrableType = Models.Serialize.Star.Form.StarrableTypeEnum.WorkoutCategory,
                    StarrableId = workoutCategoryId,
                    Starred = starred,
                }
            };

            return await TouchAsync(request);
        }

        /// <summary>
        /// The id must be an announcement's id. Nothing here checks the number; only the
        /// StarrableType says what it refers to.
        /// </summary>
        public async Task<Models.Stars.Touch.Response> StarAnnouncement(long announcementId, bool starred)
        {
            var request = new Models.Stars.Touch.Request
            {
                Star = new Models.Serialize.Star.Form
                {
                    StarrableType = Models.Serialize.Star.Form.StarrableTypeEnum.Announcement,
                    StarrableId = announcementId,
                    Starred = starred,
                }
            };

            return await TouchAsync(request);
        }

        public async Task<Models.Stars.Touch.Response> StarAnnouncementCategory(long announcementCategoryId, bool starred)
        {
            var request = new Models.Stars.Touch.Request
            {
                Star = new Models.Serialize.Star.Form
                {
                    StarrableType = Models.Serialize.Star.Form.StarrableTypeEnum.AnnouncementCategory,
                    StarrableId = announcementCategoryId,
                    Starred = starred,
                }
            };

            return await TouchAsync(request);
        }

        public async Task<Models.Stars.Touch.Response> StarService(long serviceId, bool starred)
        {
            var request = new Models.Stars.Touch.Request
            {
                Star = new Models.Serialize.Star.Form
                {
                    StarrableType = Models.Serialize.Star.Form.StarrableTypeEnum.Service,
                    StarrableId = serviceId,
                    Starred = starred,
                }
            };

            return await TouchAsync(request);
        }

        /// <summary>
        /// The parameter is named categoryId, but the form's type is ContentProviderCategory, so
        /// the id must belong to a content provider category and not to any other category kind.
        /// </summary>
        public async Task<Models.Stars.Touch.Response> StarContentProviderCategory(long categoryId, bool starred)
        {
            var request = new Models.Stars.Touch.Request
            {
                Star = new Models.Serialize.Star.Form
                {
                    StarrableType = Models.Serialize.Star.Form.StarrableTypeEnum.ContentProviderCategory,
                    StarrableId = categoryId, 
                    Starred = starred,
                }
            };

            return await TouchAsync(request);
        }

        /// <summary>
        /// The starred argument is copied to the form as given, with no check on the id or the
        /// flag.
        /// </summary>
        public async Task<Models.Stars.Touch.Response> StarContentProviderProduct(long productId, bool starred)
        {
            var request = new Models.Stars.Touch.Request
            {
                Star = new Models.Serialize.Star.Form
                {
                    StarrableType = Models.Serialize.Star.Form.StarrableTypeEnum.ContentProviderProduct,
                    StarrableId = productId,
                    Starred = starred,
                }
            };

            return await TouchAsync(request);
        }
    }
}
