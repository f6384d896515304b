/*
 * Shows the confirmation text as HTML in a WebView, under the logo, with accept and decline
 * buttons whose order follows SwapButtons. UpdateView rebuilds the HTML page each time it runs.
 */
using App.Platform.Ioc;
using Xamarin.Forms;

namespace Member.Base.Pages.Commitment
{
	[Provides(typeof(WebViewCommitmentPage))]
	public class WebViewCommitmentPage : BaseCommitmentPage
	{
		#region Controls setup and layout
		protected WebView WebView { get; set; }

		protected override void SetupControls()
		{
			base.SetupControls();

			WebView = new WebView
			{
				StyleClass = new []{"StackLayoutWebViewText"},
				ClassId = "Text"
			};
		}

		protected override void SetupLayout()
		{
			Content = new StackLayout
			{
				StyleClass = new[] {"StackLayout"},
				Children =
				{
					LogoImage,
					WebView,
					new StackLayout
					{
						StyleClass = new[] {"StackLayoutStackLayoutButtons"},
						ClassId = "Buttons",
						Children =
						{
							SwapButtons ? (View) DeclineButton : AcceptButton,
							SwapButtons ? (View) AcceptButton : DeclineButton
						}
					}
				}
			};
		}
		
		public override void UpdateView()
		{
			base.UpdateView();
			
			var cssString = 
@"<style type=""text/css"" rel=""stylesheet"">
body { 
font-family: ""Helvetica""
}
</style>";
			// Confirmation.Text is inserted into the body without encoding, so any markup in it is
			// rendered; the viewport tag allows zooming from 0.01 to 10 times.
			var html = 
@"<!DOCTYPE html>
<html>
<head>
  <meta name=""viewport"" content=""user-scalable=yes, maximum-scale=10, minimum-scale=0.01"">
" + cssString + @"</head>

<body>
" + Confirmation.Text + @"
</body>

</html>";
			// A new source is assigned on every call, so the WebView reloads with the latest text.
			WebView.Source = new HtmlWebViewSource()
			{
				Html = html
			};
		}
		#endregion
	}
}
