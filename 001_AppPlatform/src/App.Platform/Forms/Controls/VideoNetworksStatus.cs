namespace App.Platform.Forms.Controls
{
	/// <summary>
	/// What a video player (embedded web player or native one) reports about its playback.
	/// </summary>
	public enum VideoNetworksStatus
	{
		Play,
		Pause,
		Completed,
		Closed
	}
}
