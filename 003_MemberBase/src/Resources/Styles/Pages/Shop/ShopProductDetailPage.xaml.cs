/*
 * Resource dictionary whose entries come from its paired XAML, loaded on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Member.Base.Resources.Styles.Pages.Shop {
	public partial class ShopProductDetailPage : global::Xamarin.Forms.ResourceDictionary {
		public ShopProductDetailPage() {
			// Without this call, none of the XAML-declared entries are added.
			InitializeComponent ();
		}
	}
}
