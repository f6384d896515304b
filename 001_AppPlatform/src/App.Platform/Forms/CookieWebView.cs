using System.Collections.Generic;
using System.Net;
using Xamarin.Forms;

namespace App.Platform.Forms
{
	/// <summary>
	/// A web view that sends the given cookies with its requests. <see cref="CustomCookies"/> are added
	/// to the view's <see cref="WebView.Cookies"/> container, created when there is none.
	/// </summary>
	public class CookieWebView : WebView
	{
		public static readonly BindableProperty CustomCookiesProperty =
			BindableProperty.Create(nameof(CustomCookies), typeof(List<Cookie>), typeof(CookieWebView), null,
				propertyChanged: (bindable, oldValue, newValue) => ((CookieWebView)bindable).AddCookies(newValue as List<Cookie>));

		public List<Cookie> CustomCookies
		{
			get { return (List<Cookie>)GetValue(CustomCookiesProperty); }
			set { SetValue(CustomCookiesProperty, value); }
		}

		protected void AddCookies(IEnumerable<Cookie> cookies)
		{
			if (cookies == null)
			{
				return;
			}

			var container = Cookies ?? new CookieContainer();

			foreach (var cookie in cookies)
			{
				if (cookie != null && !string.IsNullOrEmpty(cookie.Domain))
				{
					container.Add(cookie);
				}
			}

			Cookies = container;
		}
	}
}
