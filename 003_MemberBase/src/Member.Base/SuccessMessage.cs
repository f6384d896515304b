namespace Member.Base
{
	/// <summary>The message the registration service gives to show on success.</summary>
	public class SuccessMessage
	{
	}
}
