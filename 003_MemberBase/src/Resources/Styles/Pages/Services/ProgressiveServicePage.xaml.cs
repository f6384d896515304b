/*
 * Xamarin.Forms page class whose layout comes from the linked XAML file.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms.Xaml;

namespace Member.Base.Resources.Styles.Pages.Services
{
	[XamlFilePath("Resources/Styles/Pages/Services/ProgressiveServicePage.xaml")]
	public partial class ProgressiveServicePage
	{
        public ProgressiveServicePage()
		{
			// Builds the page from that XAML before any named elements are used.
			InitializeComponent();
		}
	}
}
