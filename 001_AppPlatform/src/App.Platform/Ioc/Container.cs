namespace App.Platform.Ioc
{
	/// <summary>The name the platform's activities use for <see cref="SimpleContainer"/>.</summary>
	public class Container : SimpleContainer
	{
	}
}
