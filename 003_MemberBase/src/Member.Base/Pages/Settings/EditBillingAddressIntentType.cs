/*
 * Says whether an address edit targets the billing or the shipping address.
 */
namespace Member.Base.Pages.Settings
{
	public enum EditBillingAddressIntentType
	{
		Billing,
		Shipping,
	}
}
