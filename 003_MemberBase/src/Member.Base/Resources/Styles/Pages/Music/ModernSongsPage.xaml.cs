/*
 * Compiled-XAML resource dictionary that loads its markup-declared resources on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.Base.Resources.Styles.Pages.Music
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModernSongsPage : ResourceDictionary
    {
        public ModernSongsPage()
        {
            // Without this call, none of the XAML-declared entries get added.
            InitializeComponent();
        }
    }
}
