// Stands in for the club's member server: workouts, announcements and the media files they show.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace MemberApi
{
	public sealed partial class Api
	{
		/// <summary>Where the server keeps the files media records name (images, documents); seed records name them by this path.</summary>
		private const string MediaFiles = "/api/unified/media/files/";

		partial void AddMediaRoutes()
		{
			var workoutCategories = new Resource { Path = "media/workout_categories", Collection = "workout_categories", ListKey = "data", Starrable = "Heritage::Workouts::WorkoutCategory" };
			var workouts = new Resource { Path = "media/workouts", Collection = "workouts", ListKey = "workouts", ItemKey = "workout", Starrable = "Heritage::Workouts::Workout" };
			var announcementCategories = new Resource { Path = "media/announcement_categories", Collection = "announcement_categories", ListKey = "announcement_categories", Starrable = "Heritage::Media::AnnouncementCategory" };
			var announcements = new Resource { Path = "media/announcements", Collection = "announcements", ListKey = "announcements", ItemKey = "announcement", Starrable = "Heritage::Media::Announcement" };

			Route("GET", workoutCategories.Path, call => WithFileUrls(call, Index(call, workoutCategories)));
			Route("GET", workouts.Path, call => WithFileUrls(call, Index(call, workouts)));
			Route("GET", announcementCategories.Path, call => WithFileUrls(call, Index(OwnClubUnlessNamed(call), announcementCategories)));
			Route("GET", announcements.Path, call => WithFileUrls(call, Index(call, announcements)));

			foreach (var record in store.Records(workouts.Collection).Concat(store.Records(announcements.Collection)).ToList())
			{
				var resource = store.Records(workouts.Collection).Contains(record) ? workouts : announcements;
				var id = Store.Id(record);

				Route("GET", resource.Path + "/" + id, call => WithFileUrls(call, Show(call, resource, id.Value)));
			}

			foreach (var file in store.Records("media_files").ToList())
			{
				var bytes = Convert.FromBase64String(Store.Text(file, "base64"));
				var type = Store.Text(file, "content_type");

				Route("GET", (MediaFiles + Store.Text(file, "name")).Substring("/api/unified/".Length), call => new Answer(200, null) { File = bytes, ContentType = type }, isPublic: true);
			}
		}

		/// <summary>Without a club named, the member's own club's records; a partner club's only when asked for by its id.</summary>
		private static Call OwnClubUnlessNamed(Call call)
		{
			var filters = call.Input["unified_filters"] as JsonObject ?? new JsonObject();

			if (Store.Number(filters, "club_id") == null)
			{
				filters["club_id"] = Store.Number(call.Member, "club_id");
			}

			call.Input["unified_filters"] = filters;
			return call;
		}

		/// <summary>File paths the records keep (<c>/api/unified/media/files/…</c>) answered as full addresses on this server.</summary>
		private static Answer WithFileUrls(Call call, Answer answer)
		{
			var root = call.Http.Request.Scheme + "://" + call.Http.Request.Host;

			void Walk(JsonNode node)
			{
				if (node is JsonArray list)
				{
					foreach (var item in list)
					{
						Walk(item);
					}
				}
				else if (node is JsonObject record)
				{
					foreach (var field in record.ToList())
					{
						if (field.Value is JsonValue value && value.TryGetValue(out string text) && text.StartsWith(MediaFiles, StringComparison.Ordinal))
						{
							record[field.Key] = root + text;
						}
						else
						{
							Walk(field.Value);
						}
					}
				}
			}

			Walk(answer.Body);
			return answer;
		}
	}
}
