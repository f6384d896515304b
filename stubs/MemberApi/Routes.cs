// Stands in for the club's member server: the routes the app calls and how they answer and change the store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;

namespace MemberApi
{
	public sealed partial class Api
	{
		/// <summary>Member fields the server keeps to itself.</summary>
		private static readonly string[] Secrets = { "password" };

		/// <summary>The <c>starrable_type</c> of services (classes), which members star.</summary>
		private const string ServiceStars = "Heritage::Services::Service";

		private void AddRoutes()
		{
			Route("POST", "sessions/auth", Auth, isPublic: true);
			Route("POST", "sessions/sign_up", SignUp, isPublic: true);
			Route("PUT", "sessions/restore_password", RestorePassword, isPublic: true);
			Route("PUT", "sessions/change_password", ChangePassword);
			Route("PUT", "sessions/switch_account", SwitchAccount);
			Route("DELETE", "sessions", SignOut);
			Route("GET", "versions/check", CheckVersion, isPublic: true);
			Route("GET", "clubs/settings", call => Ok(new JsonObject { ["settings"] = ClubPart(call.Club, "settings") }));
			Route("GET", "clubs/mobile_applications/settings", call => Ok(ClubPart(call.Club, "mobile_application", "buttons", "sections", "workouts")));
			Route("GET", "shop/products/content_provider_product_types", call => Ok(ClubPart(call.Club, "content_provider_product_types", "product_types")));
			Route("GET", "users/profile", call => Ok(new JsonObject { ["user"] = Profile(call.Member) }));
			Route("PUT", "users/profile", UpdateProfile);
			Route("GET", "users/clients/linked", LinkedClients);
			Route("GET", "users/confirmations/confirm", Confirm);
			Route("POST", "stats/stats", call => Ok(Logged(call, "stats", "tick")));
			Route("PUT", "tags/stars/touch", TouchStar);

			Serve("clubs/locations", "locations", "locations", "location", isPublic: true);
			Serve("clubs/regions", "regions", "regions", "region");
			Serve("clubs/content_provider_clubs/lookup", "content_provider_clubs", "data");
			Serve("users/confirmations", "confirmations", "confirmations", owned: true);
			Serve("tags/tags", "tags", "tags");
			Serve("lookups/countries", "countries", "countries");
			Serve("services/service_categories", "service_categories", "service_categories");
			Serve("services/activity_categories", "activity_categories", "activity_categories");
			Serve("services/services", "services", "services", "service", starrable: ServiceStars);
			Serve("services/service_packages", "service_packages", "service_packages", "service_package");
			Serve("users/trainers", "trainers", "trainers", "trainer");

			AddScheduleRoutes();
			AddTrainerRoutes();
			AddShopRoutes();
			AddMediaRoutes();
			AddAccountRoutes();
			AddClubRoutes();
		}

		// The routes of each kind, in its own file.
		partial void AddScheduleRoutes();
		partial void AddTrainerRoutes();
		partial void AddShopRoutes();
		partial void AddMediaRoutes();
		partial void AddAccountRoutes();
		partial void AddClubRoutes();

		/// <summary>Email and password (or a remembered token) open a session: a cookie later calls carry.</summary>
		private Answer Auth(Call call)
		{
			var token = Store.Text(call.Input, "brasalia_token");
			var clubId = Store.Number(call.Input, "club_id");
			JsonObject member;
			JsonObject identity = null;

			if (!string.IsNullOrEmpty(token))
			{
				identity = store.Records("identities").FirstOrDefault(candidate => Store.Text(candidate, "token") == token);
				member = identity == null ? null : AccountsOf(Store.Text(identity, "email")).FirstOrDefault(account => clubId == null || Store.Number(account, "club_id") == clubId);
			}
			else
			{
				var login = Store.Text(call.Input, "email");
				var password = Store.Text(call.Input, "password");

				member = AccountsOf(login).FirstOrDefault(account => (clubId == null || Store.Number(account, "club_id") == clubId)
					&& !string.IsNullOrEmpty(password) && Store.Text(account, "password") == password);
			}

			if (member == null || Store.Flag(member, "disabled"))
			{
				return Refuse(401, Error(token != null ? "brasalia_token" : "password", "is_incorrect"));
			}

			var email = Store.Text(member, "email");

			identity = identity ?? store.Records("identities").FirstOrDefault(candidate => Store.SameText(Store.Text(candidate, "email"), email))
				?? store.Add("identities", new JsonObject { ["email"] = email, ["token"] = NewToken() });

			var session = store.Add("sessions", new JsonObject { ["token"] = NewToken(), ["user_id"] = Store.Id(member), ["identity"] = Store.Text(identity, "token") });

			call.Http.Response.Cookies.Append(Server.SessionCookie, Store.Text(session, "token"), new CookieOptions { HttpOnly = true, Path = "/" });
			return Ok(SignedIn(member, identity));
		}

		/// <summary>Moves the session to another account of the same sign-in.</summary>
		private Answer SwitchAccount(Call call)
		{
			var identity = store.Records("identities").FirstOrDefault(candidate => Store.Text(candidate, "token") == Store.Text(call.Session, "identity"));
			var userId = Store.Number(call.Input, "user_id");
			var member = AccountsOf(Store.Text(identity, "email") ?? Store.Text(call.Member, "email")).FirstOrDefault(account => Store.Id(account) == userId);

			if (member == null)
			{
				return Refuse(403, Error("user_id", "invalid"));
			}

			call.Session["user_id"] = Store.Id(member);
			return Ok(SignedIn(member, identity));
		}

		private Answer SignOut(Call call)
		{
			store.Remove("sessions", call.Session);
			call.Http.Response.Cookies.Delete(Server.SessionCookie, new CookieOptions { Path = "/" });
			return Ok(new JsonObject());
		}

		/// <summary>
		/// Adds a member to the club of the chosen home location. Without a password the member gets a
		/// temporary one (mailed, and a temporary_password confirmation to change it at first sign-in).
		/// </summary>
		private Answer SignUp(Call call)
		{
			var user = call.Input["user"] as JsonObject ?? new JsonObject();
			var name = Store.Text(user, "name")?.Trim();
			var email = Store.Text(user, "email")?.Trim();
			var password = Store.Text(user, "password");
			var locationId = Store.Number(user, "home_location_id");
			var location = locationId == null ? null : store.Find("locations", locationId.Value);
			var club = location != null ? ClubOf(location) : store.Records("clubs").FirstOrDefault();
			var errors = new List<JsonObject>();

			if (string.IsNullOrEmpty(name))
			{
				errors.Add(Error("name", "presence"));
			}

			if (string.IsNullOrEmpty(email))
			{
				errors.Add(Error("email", "presence"));
			}
			else if (!email.Contains('@') || email.StartsWith("@") || email.EndsWith("@"))
			{
				errors.Add(Error("email", "format"));
			}
			else if (AccountsOf(email).Any(account => Store.Number(account, "club_id") == Store.Id(club)))
			{
				errors.Add(Error("email", "taken"));
			}

			if (locationId != null && location == null)
			{
				errors.Add(Error("home_location_id", "invalid"));
			}

			if (!string.IsNullOrEmpty(password) && password.Length < 6)
			{
				errors.Add(Error("password", "length"));
			}

			if (errors.Count > 0)
			{
				return new Answer(422, new JsonObject { ["user"] = new JsonObject { ["errors"] = Errors(errors) } });
			}

			var temporary = string.IsNullOrEmpty(password);
			var member = store.Add("members", new JsonObject
			{
				["club_id"] = Store.Id(club),
				["name"] = name,
				["email"] = email,
				["password"] = temporary ? "tmp-" + NewToken().Substring(0, 8) : password,
				["home_location_id"] = locationId ?? Store.Number(store.Records("locations").FirstOrDefault(), "id"),
			});

			foreach (var field in new[] { "sex", "height", "weight", "dob" })
			{
				member[field] = user[field]?.DeepClone();
			}

			if (temporary)
			{
				store.Add("confirmations", new JsonObject { ["user_id"] = Store.Id(member), ["type"] = "temporary_password", ["title"] = "Change your temporary password" });
			}

			store.Add("mails", new JsonObject { ["to"] = email, ["kind"] = "welcome", ["password"] = temporary ? Store.Text(member, "password") : null });
			return Ok(new JsonObject { ["user"] = new JsonObject { ["id"] = Store.Id(member), ["errors"] = new JsonArray() } });
		}

		/// <summary>Mails a password reset to a known address.</summary>
		private Answer RestorePassword(Call call)
		{
			var email = Store.Text(call.Input["user"] as JsonObject, "email");

			if (store.Member(email) == null)
			{
				return Refuse(404, Error("email", "local_error_not_found"));
			}

			store.Add("mails", new JsonObject { ["to"] = email, ["kind"] = "restore_password" });
			return Ok(new JsonObject());
		}

		/// <summary>Checks the current password, then sets the new one; a pending temporary_password confirmation is done with.</summary>
		private Answer ChangePassword(Call call)
		{
			var user = call.Input["user"] as JsonObject ?? new JsonObject();
			var current = Store.Text(user, "current_password");
			var password = Store.Text(user, "password", "new_password");
			var confirmation = Store.Text(user, "password_confirmation", "new_password_confirmation");
			var errors = new List<JsonObject>();

			if (current != Store.Text(call.Member, "password"))
			{
				errors.Add(Error("current_password", "is_incorrect"));
			}

			if (string.IsNullOrEmpty(password))
			{
				errors.Add(Error("password", "presence"));
			}
			else if (password.Length < 6)
			{
				errors.Add(Error("password", "length"));
			}
			else if (confirmation != null && confirmation != password)
			{
				errors.Add(Error("password_confirmation", "confirmation"));
			}

			if (errors.Count > 0)
			{
				return new Answer(422, new JsonObject { ["user"] = new JsonObject { ["errors"] = Errors(errors) } });
			}

			call.Member["password"] = password;
			store.Records("confirmations").RemoveAll(pending => Store.Number(pending, "user_id") == Store.Id(call.Member) && Store.Text(pending, "type") == "temporary_password");
			return Ok(new JsonObject { ["user"] = new JsonObject { ["errors"] = new JsonArray() } });
		}

		/// <summary>The newest version of the app for a platform; an app with none listed is up to date.</summary>
		private Answer CheckVersion(Call call)
		{
			var app = Store.Text(call.Input, "app");
			var platform = Store.Text(call.Input, "platform");
			var version = store.Records("versions").FirstOrDefault(candidate =>
				(Store.Text(candidate, "app") == null || Store.SameText(Store.Text(candidate, "app"), app))
				&& (Store.Text(candidate, "platform") == null || Store.SameText(Store.Text(candidate, "platform"), platform)));

			return Ok(new JsonObject { ["version"] = Store.Text(version, "version"), ["url"] = Store.Text(version, "url") });
		}

		/// <summary>Accepts one of the member's pending confirmations (by id, else by type); it is not asked again.</summary>
		private Answer Confirm(Call call)
		{
			var wanted = call.Input["confirmation"] as JsonObject;
			var id = Store.Number(wanted, "id");
			var type = Store.Text(wanted, "type");
			var pending = store.Records("confirmations").FirstOrDefault(candidate => Store.Number(candidate, "user_id") == Store.Id(call.Member)
				&& (id != null ? Store.Id(candidate) == id : Store.Text(candidate, "type") == type));

			if (pending == null)
			{
				return NotFound("confirmation");
			}

			store.Remove("confirmations", pending);
			Logged(call, "confirmed", "confirmation");
			return Ok(new JsonObject());
		}

		/// <summary>Stars a record for the member, or takes the star away; lists of that kind read it back as <c>starred</c>.</summary>
		private Answer TouchStar(Call call)
		{
			var wanted = call.Input["star"] as JsonObject ?? new JsonObject();
			var type = Store.Text(wanted, "starrable_type");
			var id = Store.Number(wanted, "starrable_id");
			var star = FindStar(call, type, id);

			if (type == null || id == null)
			{
				return Refuse(422, Error("starrable_id", "presence"));
			}

			if (Store.Flag(wanted, "starred") && star == null)
			{
				store.Add("stars", new JsonObject { ["user_id"] = Store.Id(call.Member), ["starrable_type"] = type, ["starrable_id"] = id });
			}
			else if (!Store.Flag(wanted, "starred") && star != null)
			{
				store.Remove("stars", star);
			}

			return Ok(new JsonObject { ["star"] = wanted.DeepClone() });
		}

		/// <summary>
		/// Takes the profile fields the member may change (not id, email, club or password); a form's empty
		/// fields are cleared and its photos kept as attachments, but no value leaves a photo or the permissions as they are.
		/// A home location set ends its pending confirmation; a name sent empty is refused.
		/// </summary>
		private Answer UpdateProfile(Call call)
		{
			if (call.Input["user"] is JsonObject user)
			{
				var errors = AddressErrors(user);

				if (user.ContainsKey("name") && string.IsNullOrWhiteSpace(Store.Text(user, "name")))
				{
					errors.Add(Error("name", "presence"));
				}

				if (errors.Count > 0)
				{
					return new Answer(422, new JsonObject { ["user"] = new JsonObject { ["errors"] = Errors(errors) } });
				}

				var form = call.Http.Request.HasFormContentType;

				foreach (var field in user.Where(field => !new[] { "id", "email", "club_id", "errors", "linked_clients" }.Concat(Secrets).Contains(field.Key)).ToList())
				{
					var value = form && Store.Wire(field.Value) == string.Empty ? null : field.Value?.DeepClone();

					if (value != null || !(call.Member[field.Key] is JsonObject))
					{
						call.Member[field.Key] = value;
					}
				}

				foreach (var file in form ? call.Http.Request.Form.Files.Where(file => file.Name.StartsWith("user[", StringComparison.Ordinal)) : Enumerable.Empty<IFormFile>())
				{
					call.Member[file.Name.Substring(5).TrimEnd(']')] = Attach(call, file);
				}

				if (Store.Number(user, "home_location_id") != null)
				{
					store.Records("confirmations").RemoveAll(pending => Store.Number(pending, "user_id") == Store.Id(call.Member) && Store.Text(pending, "type") == "home_location");
				}
			}

			return Ok(new JsonObject { ["user"] = Profile(call.Member) });
		}

		/// <summary>The member (with include_self) and the members whose accounts they manage (<c>linked_client_ids</c>).</summary>
		private Answer LinkedClients(Call call)
		{
			var clients = LinkedClientsOf(call.Member).ToList();

			if (Store.Wire(call.Input["include_self"]) == "true")
			{
				clients.Insert(0, call.Member);
			}

			return Ok(new JsonObject
			{
				["clients"] = new JsonArray(clients.Select(client => (JsonNode)Public(client)).ToArray()),
				["count"] = clients.Count,
			});
		}

		/// <summary>The sign-in answer: the account, its club, the token to sign in again, and every account of this sign-in.</summary>
		private JsonObject SignedIn(JsonObject member, JsonObject identity)
		{
			return new JsonObject
			{
				["user"] = UserAuth(member),
				["club"] = ClubAuth(ClubOf(member)),
				["identity"] = new JsonObject { ["brasalia_token"] = Store.Text(identity, "token") },
				["users"] = new JsonArray(AccountsOf(Store.Text(member, "email")).Select(account => (JsonNode)UserAuth(account)).ToArray()),
			};
		}

		private JsonObject UserAuth(JsonObject member)
		{
			var club = ClubOf(member);

			return new JsonObject
			{
				["id"] = Store.Id(member),
				["name"] = Store.Text(member, "name"),
				["email"] = Store.Text(member, "email"),
				["home_location_id"] = Store.Number(member, "home_location_id"),
				["access_pin"] = Store.Text(member, "access_pin"),
				["image_url"] = Store.Text(member, "image_url"),
				["club_id"] = Store.Id(club),
				["club_name"] = Store.Text(club, "name"),
			};
		}

		private static JsonObject ClubAuth(JsonObject club)
		{
			return new JsonObject
			{
				["id"] = Store.Id(club),
				["name"] = Store.Text(club, "name"),
				["image_url"] = Store.Text(club, "image_url"),
				["time_zone"] = Store.Text(club, "time_zone") ?? "UTC",
			};
		}

		/// <summary>A part of the club's record (e.g. its settings) with the club's id, and empty lists for the named fields it lacks.</summary>
		private static JsonObject ClubPart(JsonObject club, string part, params string[] lists)
		{
			var answer = club?[part]?.DeepClone() as JsonObject ?? new JsonObject();

			if (part == "settings")
			{
				answer["id"] = Store.Id(club);
			}

			foreach (var list in lists.Where(list => answer[list] == null))
			{
				answer[list] = new JsonArray();
			}

			return answer;
		}

		private JsonObject Profile(JsonObject member)
		{
			var profile = Public(member);

			profile["hashed_permissions"] = profile["hashed_permissions"] ?? new JsonObject { ["book_for"] = new JsonArray(), ["email_redirection_for"] = new JsonArray() };
			profile["linked_clients"] = new JsonArray(LinkedClientsOf(member).Select(other => (JsonNode)Public(other)).ToArray());
			profile["gocardless_mandates"] = MandatesOf(member);
			return profile;
		}

		/// <summary>The members whose accounts the member manages (<c>linked_client_ids</c>).</summary>
		private IEnumerable<JsonObject> LinkedClientsOf(JsonObject member)
		{
			return store.Records("members").Where(other => (member["linked_client_ids"] as JsonArray)?.Any(id => id?.GetValue<long>() == Store.Id(other)) == true);
		}

		/// <summary>A member's record without what the server keeps to itself.</summary>
		private static JsonObject Public(JsonObject member)
		{
			var copy = (JsonObject)member.DeepClone();

			foreach (var secret in Secrets)
			{
				copy.Remove(secret);
			}

			return copy;
		}

		/// <summary>Every account signing in with <paramref name="email"/>.</summary>
		private IEnumerable<JsonObject> AccountsOf(string email)
		{
			return store.Records("members").Where(member => Store.SameText(Store.Text(member, "email"), email)).ToList();
		}

		/// <summary>Keeps what a call sent under <paramref name="field"/> in a collection, with who sent it.</summary>
		private JsonObject Logged(Call call, string collection, string field)
		{
			store.Add(collection, new JsonObject { ["user_id"] = Store.Id(call.Member), [field] = call.Input[field]?.DeepClone() });
			return new JsonObject();
		}

		private static string NewToken()
		{
			return Guid.NewGuid().ToString("N");
		}
	}
}
