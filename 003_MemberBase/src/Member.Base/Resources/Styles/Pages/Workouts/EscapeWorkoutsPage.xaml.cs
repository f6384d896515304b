/*
 * Code-behind for the page whose layout is declared in the named XAML file.
 */
using Xamarin.Forms.Xaml;

namespace Member.Base.Resources.Styles.Pages.Workouts
{
	[XamlFilePath("Resources/Styles/Pages/Workouts/EscapeWorkoutsPage.xaml")]
	public partial class EscapeWorkoutsPage
	{
		public EscapeWorkoutsPage ()
		{
			// Builds the page's XAML-declared elements; nothing named in XAML exists before this.
			InitializeComponent ();
		}
	}
}
