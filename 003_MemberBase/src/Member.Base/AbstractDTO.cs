using Newtonsoft.Json;

namespace Member.Base
{
	/// <summary>Base of the answers of the member registration service: each names the session it belongs to.</summary>
	public abstract class AbstractDTO
	{
		[JsonProperty("session_id")]
		public string SessionId { get; set; }
	}
}
