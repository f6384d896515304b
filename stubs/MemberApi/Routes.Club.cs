// Stands in for the club's member server: the club directory, members' feedback to the club or a trainer, and gate unlocking.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace MemberApi
{
	public sealed partial class Api
	{
		/// <summary>The longest feedback message taken.</summary>
		private const int FeedbackLength = 2000;

		partial void AddClubRoutes()
		{
			Serve("directories", "directories", "directories", "directory");
			Route("GET", "directories", Directories);
			Route("POST", "users/feedback", SendFeedback);
			Route("POST", "gates/unlock", UnlockGate);
		}

		/// <summary>
		/// The club's directory entries of locations with the directory enabled, in the regions asked for,
		/// matching the search text (location name, address or description), by location name.
		/// </summary>
		private Answer Directories(Call call)
		{
			var filters = call.Input["unified_filters"] as JsonObject;
			var text = Store.Text(filters, "fulltext")?.Trim();

			var listed = store.Records("directories")
				.Where(directory => SameClub(call, directory))
				.Select(directory => (Directory: directory, Location: store.Find("locations", Store.Number(directory, "location_id") ?? -1)))
				.Where(entry => Store.Flag(entry.Location, "directory_is_enabled"))
				.Where(entry => Matches(entry.Location["region_id"], filters?["region_ids"]))
				.Where(entry => string.IsNullOrEmpty(text) || new[] { Store.Text(entry.Location, "name"), Store.Text(entry.Directory, "address"), Store.Text(entry.Directory, "description") }
					.Any(field => field?.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0))
				.OrderBy(entry => Store.Text(entry.Location, "name"), StringComparer.OrdinalIgnoreCase)
				.Select(entry => (JsonNode)entry.Directory.DeepClone())
				.ToArray();

			return Ok(new JsonObject { ["directories"] = new JsonArray(listed), ["count"] = listed.Length });
		}

		/// <summary>
		/// A message to the club, or to one of its trainers (<c>send_to_user_id</c>), with a photo or video sent along as a
		/// multipart file; the file is kept with the server's files and the message names where. An empty or too long message, an unknown trainer or a file
		/// that is neither a picture nor a video is refused.
		/// </summary>
		private Answer SendFeedback(Call call)
		{
			var form = call.Input["feedback"] as JsonObject ?? new JsonObject();
			var text = Store.Text(form, "text");
			var trainerId = Store.Number(form, "send_to_user_id");
			var file = call.Http.Request.HasFormContentType ? call.Http.Request.Form.Files.GetFile("feedback[filename]") : null;
			var errors = new List<JsonObject>();

			if (string.IsNullOrWhiteSpace(text))
			{
				errors.Add(Error("text", "presence"));
			}
			else if (text.Length > FeedbackLength)
			{
				errors.Add(Error("text", "length"));
			}

			if (trainerId != null && store.Find("trainers", trainerId.Value) == null)
			{
				errors.Add(Error("send_to_user_id", "invalid"));
			}

			if (file != null && !(file.ContentType.StartsWith("image/", StringComparison.OrdinalIgnoreCase) || file.ContentType.StartsWith("video/", StringComparison.OrdinalIgnoreCase)))
			{
				errors.Add(Error("filename", "invalid"));
			}

			if (errors.Count > 0)
			{
				return new Answer(422, new JsonObject { ["feedback"] = new JsonObject { ["errors"] = Errors(errors) } });
			}

			store.Add("feedbacks", new JsonObject
			{
				["user_id"] = Store.Id(call.Member),
				["text"] = text,
				["send_to_user_id"] = trainerId,
				["attachment"] = file == null ? null : Attach(call, file),
			});

			return Ok(new JsonObject { ["feedback"] = new JsonObject { ["text"] = text, ["send_to_user_id"] = trainerId, ["errors"] = new JsonArray() } });
		}

		/// <summary>Opens the club's gate or simulator whose number a scanned code carries; an unknown number is refused.</summary>
		private Answer UnlockGate(Call call)
		{
			var number = Store.Text(call.Input, "systemNo");
			var gate = store.Records("gates").FirstOrDefault(candidate => Store.Number(candidate, "club_id") == Store.Id(call.Club) && Store.Text(candidate, "system_no") == number);

			if (gate == null)
			{
				return new Answer(404, new JsonObject { ["text"] = $"No gate has the number {number}.", ["code"] = "unknown_gate" });
			}

			store.Add("gate_unlocks", new JsonObject { ["user_id"] = Store.Id(call.Member), ["gate_id"] = Store.Id(gate), ["system_no"] = number });
			return Ok(new JsonObject { ["text"] = Store.Text(gate, "name") + " unlocked.", ["code"] = "unlocked" });
		}
	}
}
