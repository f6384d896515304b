namespace App.Platform.Api
{
	/// <summary>
	/// The outcome of a call to the server. Success has several names, all equal to <see cref="None"/>
	/// (no error); every other member is a kind of failure.
	/// </summary>
	public enum StatusCode
	{
		None = 0,
		Ok = None,
		OK = None,
		Success = None,
		Valid = None,

		/// <summary>The server could not be reached (no network, refused, unknown host).</summary>
		NoConnection,

		/// <summary>The server did not answer in time.</summary>
		Timeout,

		/// <summary>The server answered something that is not the expected JSON.</summary>
		InvalidResponse,

		BadRequest,
		Unauthorized,
		Forbidden,
		NotFound,
		Conflict,

		/// <summary>The server refused the data (HTTP 422, or errors in the answer's <c>errors</c> field).</summary>
		UnprocessableEntity,

		/// <summary>Any other 4xx answer.</summary>
		ClientError,

		/// <summary>Any 5xx answer other than 503.</summary>
		ServerError,

		ServiceUnavailable,
	}
}
