/*
 * Code-behind for a Xamarin.Forms resource dictionary whose entries come from its XAML.
 */
using App.Platform.Forms;
using Xamarin.Forms;
namespace Member.Base.Resources.Styles.Pages.Schedule
{
    public partial class BookTimeslotPage : ResourceDictionary
    {
        public BookTimeslotPage()
        {
            // Without this call, the XAML-declared resources are never loaded into the dictionary.
            InitializeComponent();
        }
    }
}
