// Stands in for the club's member server: workouts, announcements and the files the server keeps (the media records' images
// and documents, and the members' uploads).
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;

namespace MemberApi
{
	public sealed partial class Api
	{
		/// <summary>Where the server serves its files (<c>media_files</c>) by id; seed records name them by this path.</summary>
		private const string MediaFiles = "/api/unified/media/files/";

		partial void AddMediaRoutes()
		{
			var workoutCategories = new Resource { Path = "media/workout_categories", Collection = "workout_categories", ListKey = "data", Starrable = "Heritage::Workouts::WorkoutCategory" };
			var workouts = new Resource { Path = "media/workouts", Collection = "workouts", ListKey = "workouts", ItemKey = "workout", Starrable = "Heritage::Workouts::Workout" };
			var announcementCategories = new Resource { Path = "media/announcement_categories", Collection = "announcement_categories", ListKey = "announcement_categories", Starrable = "Heritage::Media::AnnouncementCategory" };
			var announcements = new Resource { Path = "media/announcements", Collection = "announcements", ListKey = "announcements", ItemKey = "announcement", Starrable = "Heritage::Media::Announcement" };

			Route("GET", workoutCategories.Path, call => WithFileUrls(call, Index(call, workoutCategories)));
			Route("GET", workouts.Path, call => WithFileUrls(call, Index(AnyCategoryForNone(call), workouts)));
			Route("GET", announcementCategories.Path, call => WithFileUrls(call, Index(OwnClubUnlessNamed(call), announcementCategories)));
			Route("GET", announcements.Path, call => WithFileUrls(call, Index(call, announcements)));

			Route("GET", workouts.Path + "/{id}", call => WithFileUrls(call, Show(call, workouts, call.Id.Value)));
			Route("GET", announcements.Path + "/{id}", call => WithFileUrls(call, Show(call, announcements, call.Id.Value)));
			Route("GET", "media/files/{id}", ShowFile, isPublic: true);
		}

		/// <summary>A kept file, as it was seeded or sent.</summary>
		private Answer ShowFile(Call call)
		{
			var file = store.Find("media_files", call.Id.Value);

			return file == null
				? NotFound("id")
				: new Answer(200, null) { File = Convert.FromBase64String(Store.Text(file, "base64")), ContentType = Store.Text(file, "content_type") };
		}

		/// <summary>Keeps an uploaded file; the field holding it then reads <c>{ "url": … }</c> where it is served.</summary>
		private JsonObject Attach(Call call, IFormFile file)
		{
			using (var data = new MemoryStream())
			{
				file.CopyTo(data);

				var kept = store.Add("media_files", new JsonObject
				{
					["user_id"] = Store.Id(call.Member),
					["name"] = Path.GetFileName(file.FileName),
					["content_type"] = file.ContentType,
					["base64"] = Convert.ToBase64String(data.ToArray()),
				});

				return new JsonObject { ["url"] = call.Http.Request.Scheme + "://" + call.Http.Request.Host + MediaFiles + Store.Id(kept) };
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

		/// <summary>Category 0 (the app's list with no category, e.g. the member's own workouts) names none: every category's records.</summary>
		private static Call AnyCategoryForNone(Call call)
		{
			if (call.Input["unified_filters"] is JsonObject filters && Store.Number(filters, "category_ids") == 0)
			{
				filters.Remove("category_ids");
			}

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
