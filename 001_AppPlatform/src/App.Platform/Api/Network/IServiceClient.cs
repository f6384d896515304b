using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace App.Platform.Api.Network
{
	/// <summary>Sends API calls to the member server.</summary>
	public interface IServiceClient
	{
		/// <summary>The session's cookies, shared with web views that need the member signed in.</summary>
		CookieContainer CookieContainer { get; }

		/// <summary>Points the client at another server; paths of later calls are relative to <paramref name="baseUrl"/>.</summary>
		void ResetClient(string baseUrl);

		/// <summary>
		/// Sends <paramref name="request"/> to <paramref name="path"/> and reads the answer into a
		/// <typeparamref name="TResponse"/>. Never throws for network or server failures: they are
		/// reported in the response's <see cref="ResponseMessage.StatusCode"/>.
		/// </summary>
		Task<TResponse> SendAsync<TRequest, TResponse>(string path, HttpMethod method, TRequest request)
			where TResponse : ResponseMessage;

		/// <summary>A call without request fields whose answer only matters for its status.</summary>
		Task<ResponseMessage> SendAsync(string path, HttpMethod method);
	}
}
