using System;
using App.Platform.Forms.FSS;
using App.Platform.Ioc;
using Xamarin.Forms;

namespace App.Platform.Forms.Pages
{
	/// <summary>
	/// The app's navigation page: its bar is styled by the stylesheet (title font and colour, bar image,
	/// menu icon) and it passes <see cref="EnableStylesheet"/> on to the pages pushed on it.
	/// </summary>
	public class NavigationPage : Xamarin.Forms.NavigationPage
	{
		public static readonly BindableProperty BarBackgroundImageProperty =
			BindableProperty.Create(nameof(BarBackgroundImage), typeof(string), typeof(NavigationPage), null);

		public static readonly BindableProperty FontAttributesProperty =
			BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(NavigationPage), FontAttributes.None);

		public static readonly BindableProperty FontFamilyProperty =
			BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(NavigationPage), null);

		public static readonly BindableProperty FontSizeProperty =
			BindableProperty.Create(nameof(FontSize), typeof(double), typeof(NavigationPage), -1d);

		public static readonly BindableProperty MenuIconProperty =
			BindableProperty.Create(nameof(MenuIcon), typeof(string), typeof(NavigationPage), null);

		public static readonly BindableProperty TextColorProperty =
			BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(NavigationPage), Color.Default);

		public static readonly BindableProperty EnableStylesheetProperty =
			BindableProperty.Create(nameof(EnableStylesheet), typeof(bool), typeof(NavigationPage), true,
				propertyChanged: (bindable, oldValue, newValue) => ((NavigationPage)bindable).ApplyEnableStylesheet((bool)newValue));

		public NavigationPage()
		{
			Initialize();
		}

		public NavigationPage(Page root) : base(root)
		{
			Initialize();
		}

		/// <summary>Applies the app's stylesheet to the navigation bar; null when the app has no stylesheet.</summary>
		public Styler Styler { get; protected set; }

		/// <summary>The name of the image drawn behind the navigation bar.</summary>
		public string BarBackgroundImage
		{
			get { return (string)GetValue(BarBackgroundImageProperty); }
			set { SetValue(BarBackgroundImageProperty, value); }
		}

		/// <summary>The font attributes of the bar's title.</summary>
		public FontAttributes FontAttributes
		{
			get { return (FontAttributes)GetValue(FontAttributesProperty); }
			set { SetValue(FontAttributesProperty, value); }
		}

		/// <summary>The font of the bar's title.</summary>
		public string FontFamily
		{
			get { return (string)GetValue(FontFamilyProperty); }
			set { SetValue(FontFamilyProperty, value); }
		}

		/// <summary>The size of the bar's title (-1: the platform's).</summary>
		public double FontSize
		{
			get { return (double)GetValue(FontSizeProperty); }
			set { SetValue(FontSizeProperty, value); }
		}

		/// <summary>The name of the image of the button that opens the menu.</summary>
		public string MenuIcon
		{
			get { return (string)GetValue(MenuIconProperty); }
			set { SetValue(MenuIconProperty, value); }
		}

		/// <summary>The colour of the bar's title.</summary>
		public Color TextColor
		{
			get { return (Color)GetValue(TextColorProperty); }
			set { SetValue(TextColorProperty, value); }
		}

		/// <summary>Whether the stylesheet styles the bar and the pages on this navigation page.</summary>
		public bool EnableStylesheet
		{
			get { return (bool)GetValue(EnableStylesheetProperty); }
			set { SetValue(EnableStylesheetProperty, value); }
		}

		protected void Initialize()
		{
			var application = Xamarin.Forms.Application.Current as Application;
			EnableStylesheet = application?.StyleSheetEnabled ?? true;

			Pushed += (sender, args) =>
			{
				if (args.Page is ContentPage page)
				{
					page.EnableStylesheet = EnableStylesheet;
				}
			};

			Styler = CreateStyler();
		}

		protected void ApplyEnableStylesheet(bool enable)
		{
			Styler?.EnableStylesheet(enable);

			foreach (var page in Navigation.NavigationStack)
			{
				if (page is ContentPage contentPage)
				{
					contentPage.EnableStylesheet = enable;
				}
			}
		}

		protected Styler CreateStyler()
		{
			return ContentPage.CreateStyler(this, EnableStylesheet);
		}
	}
}
