/*
 * Code-behind for a XAML resource dictionary, whose constructor loads its entries through
 * InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.Base.Resources.Styles.Pages.Commitment
{
    public partial class ImageSlidesCommitmentPage : ResourceDictionary
    {
        public ImageSlidesCommitmentPage()
        {
            InitializeComponent();
        }
    }
}
