// Stands in for the club's member server: the account's routes — notification settings, calendar subscription,
// booking permissions between linked accounts and questionnaire answers (benchmarks).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace MemberApi
{
	public sealed partial class Api
	{
		partial void AddAccountRoutes()
		{
			Route("GET", "settings/notification_settings_sets/personal", PersonalNotificationSettings);
			Route("PUT", "settings/notification_settings_sets/{id}", UpdateNotificationSettings);
			Route("PUT", "users/profile/subscribe_calendar", SubscribeCalendar);
			Route("PUT", "users/profile/permissions", UpdatePermissions);
			Route("POST", "benchmarks/benchmarks", CreateBenchmark);
		}

		/// <summary>The member's notification settings; a member without any gets a copy of the club's defaults (the set with no member).</summary>
		private Answer PersonalNotificationSettings(Call call)
		{
			var sets = store.Records("notification_settings_sets");
			var set = sets.FirstOrDefault(candidate => Store.Number(candidate, "user_id") == Store.Id(call.Member));

			if (set == null)
			{
				var defaults = sets.FirstOrDefault(candidate => Store.Number(candidate, "user_id") == null && Store.Number(candidate, "club_id") == Store.Id(call.Club));

				if (defaults == null)
				{
					return NotFound("notification_settings_set");
				}

				var settings = new JsonArray();
				var nextId = sets.SelectMany(candidate => (candidate["notification_settings"] as JsonArray)?.OfType<JsonObject>() ?? Enumerable.Empty<JsonObject>())
					.Select(Store.Id).Where(id => id != null).DefaultIfEmpty(0).Max() ?? 0;

				set = store.Add("notification_settings_sets", new JsonObject { ["club_id"] = Store.Id(call.Club), ["user_id"] = Store.Id(call.Member), ["notification_settings"] = settings });

				foreach (var setting in (defaults["notification_settings"] as JsonArray)?.OfType<JsonObject>() ?? Enumerable.Empty<JsonObject>())
				{
					var copy = (JsonObject)setting.DeepClone();

					copy["id"] = ++nextId;
					copy["notification_settings_set_id"] = Store.Id(set);
					settings.Add(copy);
				}
			}

			return Ok(new JsonObject { ["notification_settings_set"] = set.DeepClone() });
		}

		/// <summary>Changes who gets each notification of the member's own set, by the setting's id.</summary>
		private Answer UpdateNotificationSettings(Call call)
		{
			var set = store.Find("notification_settings_sets", call.Id.Value);

			if (set == null || Store.Number(set, "user_id") != Store.Id(call.Member))
			{
				return NotFound("id");
			}

			var wanted = (call.Input["notification_settings_set"] as JsonObject)?["notification_settings_attributes"] as JsonArray ?? new JsonArray();
			var settings = (set["notification_settings"] as JsonArray)?.OfType<JsonObject>().ToList() ?? new List<JsonObject>();

			foreach (var change in wanted.OfType<JsonObject>())
			{
				var setting = settings.FirstOrDefault(candidate => Store.Id(candidate) == Store.Id(change));

				if (setting == null)
				{
					return Refuse(422, Error("notification_settings_attributes", "invalid"));
				}

				foreach (var field in change.Where(field => field.Key.StartsWith("to_", StringComparison.Ordinal)))
				{
					setting[field.Key] = field.Value?.DeepClone();
				}
			}

			var answer = (JsonObject)set.DeepClone();

			answer["errors"] = new JsonArray();
			return Ok(new JsonObject { ["notification_settings_set"] = answer });
		}

		/// <summary>The address of the member's bookings as a calendar to subscribe to; the same one each time.</summary>
		private Answer SubscribeCalendar(Call call)
		{
			var token = Store.Text(call.Member, "calendar_token");

			if (token == null)
			{
				call.Member["calendar_token"] = token = NewToken();
			}

			return Ok(new JsonObject
			{
				["subscribable_calendar_link"] = "webcal://" + call.Http.Request.Host + "/api/unified/calendars/" + token + ".ics",
				["errors"] = new JsonArray(),
			});
		}

		/// <summary>Sets whom an account may book for and whose emails it gets: the member's own, or a linked client's.</summary>
		private Answer UpdatePermissions(Call call)
		{
			var wanted = call.Input["user"] as JsonObject ?? new JsonObject();
			var id = Store.Number(wanted, "id");
			var target = CanSee(call, id) ? store.Find("members", id.Value) : null;

			if (target == null)
			{
				return Refuse(403, Error("id", "invalid"));
			}

			var client = (wanted["hashed_permissions"] as JsonObject)?["client"] as JsonObject ?? new JsonObject();

			target["hashed_permissions"] = new JsonObject
			{
				["book_for"] = client["book_for"]?.DeepClone() ?? new JsonArray(),
				["email_redirection_for"] = client["email_redirection_for"]?.DeepClone() ?? new JsonArray(),
			};

			return Ok(new JsonObject { ["user"] = Profile(target) });
		}

		/// <summary>Keeps the member's answers to a questionnaire (a set of norms): one value per norm of the set.</summary>
		private Answer CreateBenchmark(Call call)
		{
			var benchmark = call.Input["benchmark"] as JsonObject ?? new JsonObject();
			var values = benchmark["benchmark_values"] as JsonArray ?? new JsonArray();
			var errors = new List<JsonObject>();

			if (Store.Number(benchmark, "user_id") != Store.Id(call.Member))
			{
				errors.Add(Error("user_id", "invalid"));
			}

			if (Store.Number(benchmark, "set_id") == null)
			{
				errors.Add(Error("set_id", "presence"));
			}

			if (values.Count == 0 || values.OfType<JsonObject>().Any(value => Store.Number(value, "norm_id") == null))
			{
				errors.Add(Error("benchmark_values", "invalid"));
			}

			if (errors.Count > 0)
			{
				return new Answer(422, new JsonObject { ["benchmark"] = new JsonObject { ["errors"] = Errors(errors) } });
			}

			var record = (JsonObject)benchmark.DeepClone();

			record.Remove("id");
			store.Add("benchmarks", record);
			return Ok(new JsonObject { ["benchmark"] = new JsonObject { ["id"] = Store.Id(record), ["errors"] = new JsonArray() } });
		}
	}
}
