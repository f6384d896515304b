using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using App.Platform.Api;
using App.Platform.Api.Fields;
using App.Platform.Api.Network;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.AppPlatform
{
	/// <summary>
	/// Members with EmitDefaultValue = false are left out while null. Request() sets no Note or
	/// Photo, so only user_id, filter and roles are sent.
	/// </summary>
	[DataContract]
	public class MemberRequest : RequestMessage
	{
		[DataMember(Name = "user_id")]
		public long UserId { get; set; }

		[DataMember(Name = "filter")]
		public FilterHash Filter { get; set; }

		[DataMember(Name = "roles", EmitDefaultValue = false)]
		public List<string> Roles { get; set; }

		[DataMember(Name = "note", EmitDefaultValue = false)]
		public string Note { get; set; }

		[DataMember(Name = "photo", EmitDefaultValue = false)]
		public Attachment Photo { get; set; }

		[DataContract]
		public class FilterHash
		{
			[DataMember(Name = "name")]
			public string Name { get; set; }
		}
	}

	// no [DataContract], as some of the app's models: the DataMember names still hold
	public class MemberResponse : ResponseMessage
	{
		[DataMember(Name = "user_name")]
		public string UserName { get; set; }

		[DataMember(Name = "errors")]
		public List<ErrorItem> Errors { get; set; }

		public class ErrorItem
		{
			[DataMember(Name = "on")]
			public string On { get; set; }

			[DataMember(Name = "type")]
			public string Type { get; set; }
		}
	}

	public class ServiceClientTests : IDisposable
	{
		private readonly LoopbackServer server = new LoopbackServer();
		private readonly ServiceClient client;

		public ServiceClientTests()
		{
			client = new ServiceClient(server.BaseUrl);
		}

		public void Dispose()
		{
			server.Dispose();
		}

		[Fact]
		public async Task GetSendsFieldsAsQueryStringAndReadsNamedFields()
		{
			// Answer is read per request, so it must be set before the call it is meant for.
			server.Answer = (200, "{\"user_name\":\"Ann\"}");

			var response = await client.SendAsync<MemberRequest, MemberResponse>("/api/members.json", HttpMethod.Get, Request());

			var seen = server.Requests.Take();
			Assert.Equal("GET", seen.Method);
			// Brackets may arrive percent-encoded, so the query is unescaped before comparing. A
			// nested object becomes key[sub]= and a list becomes key[]=.
			Assert.Equal("/api/members.json?user_id=7&filter[name]=yoga&roles[]=client", Uri.UnescapeDataString(seen.PathAndQuery));
			Assert.Equal(StatusCode.Ok, response.StatusCode);
			Assert.Equal("Ann", response.UserName);
		}

		[Fact]
		public async Task PostSendsFieldsAsJsonBody()
		{
			await client.SendAsync<MemberRequest, MemberResponse>("/api/members.json", HttpMethod.Post, Request());

			var seen = server.Requests.Take();
			Assert.Equal("/api/members.json", seen.PathAndQuery);
			Assert.StartsWith("application/json", seen.ContentType);
			// DeepEquals ignores property order in the JSON body.
			Assert.True(JToken.DeepEquals(
				JObject.Parse("{\"user_id\":7,\"filter\":{\"name\":\"yoga\"},\"roles\":[\"client\"]}"),
				JObject.Parse(seen.Body)));
		}

		[Fact]
		public async Task FileFieldIsSentAsMultipart()
		{
			var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
			File.WriteAllText(path, "picture-bytes");
			var request = Request();
			request.Photo = new Attachment { Path = path, ContentType = "image/*" };

			try
			{
				await client.SendAsync<MemberRequest, MemberResponse>("/api/members.json", HttpMethod.Put, request);
			}
			finally
			{
				// Deleted in finally so the file does not stay behind if the send throws.
				File.Delete(path);
			}

			// Take blocks until the server has recorded a request. The server records each request
			// before answering, so the record exists once SendAsync returns.
			var seen = server.Requests.Take();
			Assert.StartsWith("multipart/form-data", seen.ContentType);
			Assert.Contains("name=\"filter[name]\"", seen.Body);
			Assert.Contains("name=\"photo\"; filename=", seen.Body);
			Assert.Contains("Content-Type: image/png", seen.Body);
			Assert.Contains("picture-bytes", seen.Body);
		}

		[Fact]
		public async Task CookieSetByOneAnswerIsSentWithTheNextCall()
		{
			// Only the first answer sets the cookie. The second request must carry it from the
			// client's own CookieContainer.
			server.Cookie = "session=abc123; Path=/";
			await client.SendAsync("/api/sessions.json", HttpMethod.Post);
			server.Cookie = null;
			await client.SendAsync("/api/profile.json", HttpMethod.Get);

			Assert.Null(server.Requests.Take().Cookie);
			Assert.Contains("session=abc123", server.Requests.Take().Cookie);
			// The cookie is stored once, not once per answer.
			Assert.Single(client.CookieContainer.GetCookies(new Uri(server.BaseUrl)));
		}

		/// <summary>
		/// A body with errors makes the answer not OK even with status 200, which maps to
		/// UnprocessableEntity like 422.
		/// </summary>
		[Theory]
		[InlineData(200, StatusCode.UnprocessableEntity)]
		[InlineData(404, StatusCode.NotFound)]
		[InlineData(422, StatusCode.UnprocessableEntity)]
		[InlineData(500, StatusCode.ServerError)]
		public async Task AnswerWithErrorsIsNotOk(int status, StatusCode expected)
		{
			server.Answer = (status, "{\"errors\":[{\"on\":\"email\",\"type\":\"taken\"}]}");

			var response = await client.SendAsync<MemberRequest, MemberResponse>("/api/members.json", HttpMethod.Post, Request());

			Assert.Equal(expected, response.StatusCode);
			Assert.NotEqual(StatusCode.Success, response.StatusCode);
			Assert.Equal("taken", response.Errors[0].Type);
		}

		[Fact]
		public async Task NoConnectionIsAnAnswerNotAnException()
		{
			// The probe port is released and left unused, so the connection is refused. That must
			// come back as NoConnection rather than an exception.
			var closed = new ServiceClient("http://127.0.0.1:" + LoopbackServer.FreePort());
			IServiceClient offline = new DummyServiceClient();

			var refused = await closed.SendAsync<MemberRequest, MemberResponse>("/api/members.json", HttpMethod.Get, Request());
			var dummy = await offline.SendAsync<MemberRequest, MemberResponse>("/api/members.json", HttpMethod.Get, Request());

			Assert.Equal(StatusCode.NoConnection, refused.StatusCode);
			Assert.Equal(StatusCode.NoConnection, dummy.StatusCode);
		}

		private static MemberRequest Request()
		{
			return new MemberRequest
			{
				UserId = 7,
				Filter = new MemberRequest.FilterHash { Name = "yoga" },
				Roles = new List<string> { "client" },
			};
		}

		private sealed class SeenRequest
		{
			public string Method;
			public string PathAndQuery;
			public string ContentType;
			public string Body;
			public string Cookie;
		}

		/// <summary>An HTTP server on a free 127.0.0.1 port that records each request and gives a set answer.</summary>
		private sealed class LoopbackServer : IDisposable
		{
			private readonly HttpListener listener = new HttpListener();

			public LoopbackServer()
			{
				BaseUrl = "http://127.0.0.1:" + FreePort();
				listener.Prefixes.Add(BaseUrl + "/");
				listener.Start();
				Task.Run(ServeAsync);
			}

			public string BaseUrl { get; }

			/// <summary>
			/// Unless a test sets Answer, every request gets 200 with an empty JSON object.
			/// </summary>
			public (int Status, string Body) Answer { get; set; } = (200, "{}");

			public string Cookie { get; set; }

			/// <summary>
			/// BlockingCollection lets the tests Take requests in arrival order, waiting on the
			/// server thread.
			/// </summary>
			public BlockingCollection<SeenRequest> Requests { get; } = new BlockingCollection<SeenRequest>();

			public static int FreePort()
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				var port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();

				return port;
			}

			public void Dispose()
			{
				listener.Close();
			}

			private async Task ServeAsync()
			{
				while (listener.IsListening)
				{
					HttpListenerContext context;

					try
					{
						// GetContextAsync throws once Dispose closes the listener, and the loop
						// ends there.
						context = await listener.GetContextAsync();
					}
					catch (Exception)
					{
						return;
					}

					// The request is recorded before the answer is written; Take relies on this
					// order.
					using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
					{
						Requests.Add(new SeenRequest
						{
							Method = context.Request.HttpMethod,
							PathAndQuery = context.Request.RawUrl,
							ContentType = context.Request.ContentType,
							Body = reader.ReadToEnd(),
							Cookie = context.Request.Headers["Cookie"],
						});
					}

					// Cookie is read per request, so changing it between calls affects only later
					// answers.
					if (Cookie != null)
					{
						context.Response.Headers.Add("Set-Cookie", Cookie);
					}

					var body = Encoding.UTF8.GetBytes(Answer.Body);
					context.Response.StatusCode = Answer.Status;
					context.Response.ContentType = "application/json";
					context.Response.ContentLength64 = body.Length;
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				}
			}
		}
	}
}
