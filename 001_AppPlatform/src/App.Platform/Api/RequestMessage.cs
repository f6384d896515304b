namespace App.Platform.Api
{
	/// <summary>
	/// Base of every request model. Its serialised fields are what a call sends: as a query string
	/// for GET and DELETE, as a JSON body (multipart when it holds files) for POST and PUT.
	/// </summary>
	public class RequestMessage
	{
	}
}
