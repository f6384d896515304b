namespace Member.Base
{
	/// <summary>The title the registration service gives to show on success.</summary>
	public class SuccessTitle
	{
	}
}
