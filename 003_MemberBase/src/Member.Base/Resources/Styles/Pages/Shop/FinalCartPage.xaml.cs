/*
 * Resource dictionary whose constructor loads its entries from the paired XAML markup.
 */
using Xamarin.Forms;
namespace Member.Base.Resources.Styles.Pages.Shop {
	public partial class FinalCartPage : global::Xamarin.Forms.ResourceDictionary {
		public FinalCartPage() {
			InitializeComponent ();
		}
	}
}
