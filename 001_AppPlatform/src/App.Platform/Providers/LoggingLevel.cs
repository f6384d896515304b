namespace App.Platform.Providers
{
	/// <summary>
	/// The level a logging service records: the provider hands each message to the services of its level.
	/// </summary>
	public enum LoggingLevel
	{
		Debug,
		Error
	}
}
