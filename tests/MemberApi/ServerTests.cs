// Checks the stand-in for the club's member server on the rules the app's sign-in and account pages rest on.
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using MemberApi;
using Xunit;

namespace Tests.MemberApi
{
	public sealed class ServerTests : IDisposable
	{
		private readonly RunningServer server = Server.Start("http://127.0.0.1:0");
		private readonly CookieContainer cookies = new CookieContainer();
		private readonly HttpClient client;

		public ServerTests()
		{
			client = new HttpClient(new HttpClientHandler { CookieContainer = cookies }) { BaseAddress = new Uri(server.Address + "/api/unified/") };
		}

		public void Dispose()
		{
			client.Dispose();
			server.Dispose();
		}

		private (HttpStatusCode Status, JsonObject Body) Send(HttpMethod method, string path, string json = null)
		{
			var request = new HttpRequestMessage(method, path) { Content = json == null ? null : new StringContent(json, Encoding.UTF8, "application/json") };
			var response = client.Send(request);

			return (response.StatusCode, JsonNode.Parse(response.Content.ReadAsStringAsync().Result) as JsonObject);
		}

		private (HttpStatusCode Status, JsonObject Body) SignIn(string email, string password)
		{
			return Send(HttpMethod.Post, "sessions/auth.json", $"{{\"email\":\"{email}\",\"password\":\"{password}\",\"roles\":[\"client\"]}}");
		}

		[Fact]
		public void CallsWithoutASessionAreRefusedButSignInPagesAnswer()
		{
			Assert.Equal(HttpStatusCode.Unauthorized, Send(HttpMethod.Get, "users/profile.json").Status);
			Assert.Equal(HttpStatusCode.Unauthorized, Send(HttpMethod.Get, "clubs/settings.json").Status);
			Assert.Equal(HttpStatusCode.OK, Send(HttpMethod.Get, "clubs/locations.json?unified_filters[hidden]=false").Status);
			Assert.Equal(HttpStatusCode.OK, Send(HttpMethod.Get, "versions/check.json?app=x&platform=android").Status);
		}

		[Fact]
		public void AWrongPasswordIsRefusedWithErrorsAndOpensNoSession()
		{
			var (status, body) = SignIn("member@example.org", "wrong");

			Assert.Equal(HttpStatusCode.Unauthorized, status);
			Assert.NotEmpty(body["errors"].AsArray());
			Assert.Empty(cookies.GetAllCookies());
		}

		[Fact]
		public void SignOutEndsTheSession()
		{
			var (status, body) = SignIn("member@example.org", "secret123");
			var cookie = cookies.GetAllCookies().Single(c => c.Name == Server.SessionCookie).Value;

			Assert.Equal(HttpStatusCode.OK, status);
			Assert.Equal("member@example.org", (string)Send(HttpMethod.Get, "users/profile.json").Body["user"]["email"]);
			Assert.False(Send(HttpMethod.Get, "users/profile.json").Body["user"].AsObject().ContainsKey("password"));

			Assert.Equal(HttpStatusCode.OK, Send(HttpMethod.Delete, "sessions.json").Status);
			cookies.Add(new Cookie(Server.SessionCookie, cookie, "/", "127.0.0.1"));

			Assert.Equal(HttpStatusCode.Unauthorized, Send(HttpMethod.Get, "users/profile.json").Status);
		}

		[Fact]
		public void ANewMemberSignsInWithTheMailedPasswordAndMustChangeIt()
		{
			Assert.Equal((HttpStatusCode)422, Send(HttpMethod.Post, "sessions/sign_up.json", "{\"user\":{\"name\":\"A B\",\"email\":\"MEMBER@example.org\",\"home_location_id\":1}}").Status);
			Assert.Equal(HttpStatusCode.OK, Send(HttpMethod.Post, "sessions/sign_up.json", "{\"user\":{\"name\":\"Sam New\",\"email\":\"sam@example.org\",\"home_location_id\":1}}").Status);

			var password = (string)server.Store.Records("mails").Last()["password"];

			Assert.Equal(HttpStatusCode.OK, SignIn("sam@example.org", password).Status);
			Assert.Equal("temporary_password", (string)Send(HttpMethod.Get, "users/confirmations.json").Body["confirmations"][0]["type"]);

			var refused = Send(HttpMethod.Put, "sessions/change_password.json", "{\"user\":{\"current_password\":\"nope\",\"password\":\"newpass1\",\"password_confirmation\":\"newpass1\"}}");
			Assert.Equal("current_password", (string)refused.Body["user"]["errors"][0]["on"]);

			Send(HttpMethod.Put, "sessions/change_password.json", $"{{\"user\":{{\"current_password\":\"{password}\",\"password\":\"newpass1\",\"password_confirmation\":\"newpass1\"}}}}");
			Assert.Empty(Send(HttpMethod.Get, "users/confirmations.json").Body["confirmations"].AsArray());
			Assert.Equal(HttpStatusCode.OK, SignIn("sam@example.org", "newpass1").Status);
		}
	}
}
