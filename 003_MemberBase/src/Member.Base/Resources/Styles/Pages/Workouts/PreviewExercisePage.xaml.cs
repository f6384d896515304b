/*
 * Code-behind for a XAML resource dictionary whose entries load at construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.Base.Resources.Styles.Pages.Workouts
{
	public partial class PreviewExercisePage : ResourceDictionary
	{
		public PreviewExercisePage()
		{
			// Loads the paired XAML entries; without this call the dictionary stays empty.
			InitializeComponent();
		}
	}
}
