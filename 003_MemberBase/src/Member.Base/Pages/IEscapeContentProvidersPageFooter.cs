namespace Member.Base.Pages
{
	/// <summary>A view an app registers to be shown below the content providers on the escape content providers page.</summary>
	public interface IEscapeContentProvidersPageFooter
	{
	}
}
