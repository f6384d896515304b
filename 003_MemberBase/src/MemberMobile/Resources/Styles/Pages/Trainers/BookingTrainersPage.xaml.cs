/*
 * Code-behind for a resource dictionary whose entries come only from its XAML.
 */
using App.Platform.Forms.Controls;
using FFImageLoading.Forms;
using Xamarin.Forms;
using AppLayout = App.Platform.Forms.AppLayout;

namespace Member.Base.Resources.Styles.Pages.Trainers
{
    public partial class BookingTrainersPage : ResourceDictionary
    {
        public BookingTrainersPage()
        {
            // Loads the XAML-declared resources into this dictionary; without it, the dictionary
            // stays empty.
            InitializeComponent();
        }
    }
}
