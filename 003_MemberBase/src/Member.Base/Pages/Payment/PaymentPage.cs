/*
 * Base for the payment pages, holding the order to pay, an optional redirect layout, and the
 * callback that receives the purchased order on success.
 */
using System;
using Member.Base.Api.Models;
using Member.Base.Api.Models.Serialize.Order;
using App.Platform.Forms.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using App.Platform.Forms.Pages;
using App.Platform;
namespace Member.Base.Pages.Payment {
	public class PaymentPage : AsyncContentPage {
		public PaymentIntent PaymentIntent { get; set; }
		public PaymentLayout PaymentLayout { get; set; }
		public Action<Purchased> OnSuccess { get; set; }
	}
}
