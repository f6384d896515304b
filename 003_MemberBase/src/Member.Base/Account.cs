namespace Member.Base
{
	/// <summary>The account a member registration created, as the registration service answers it.</summary>
	public class Account
	{
	}
}
