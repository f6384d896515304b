using System.Linq;
using App.Platform.Forms;
using App.Platform.Ioc;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using Xaml = Xamarin.Forms.Xaml;
using Xunit;

namespace Tests.MemberBase
{
	public class StyleDictionaryTests
	{
		// The base app's classes with the gym's assembly as the app: the platform's own ApplyStyleDictionary.
		class GymStyles : Member.Base.Application
		{
			protected override App.Platform.Forms.AppDomain CreateAppDomain() =>
				new AssemblyAppDomain(typeof(Member.TORBETOR.Application).Assembly);
		}

		static GymStyles Start()
		{
			var app = new GymStyles();
			// Current is set after the dependencies, so code reading Application.Current finds
			// this app.
			app.InitializeDependencies();
			Xamarin.Forms.Application.Current = app;
			return app;
		}

		[Fact]
		public void DictionaryMissingAStaticResourceIsLoggedAndSkipped()
		{
			var app = Start();
			// Errors may already hold entries from other tests, so only the increase is checked.
			var errors = Crashes.Errors.Count;

			// Without Variables loaded first, PagesBackgroundColor cannot resolve.
			app.ApplyStyleDictionary(new[] { "GettingStartedPage" });

			Assert.Equal(errors + 1, Crashes.Errors.Count);
			Assert.IsType<Xaml.XamlParseException>(Crashes.Errors.Last().Error);
			Assert.Contains("PagesBackgroundColor", Crashes.Errors.Last().Error.Message);
			// The failed dictionary adds no keys.
			Assert.Empty(app.Resources.Keys);
		}

		[Fact]
		public void BaseDictionaryLoadsWithTheGymsVariablesAndStylesItsClasses()
		{
			var app = Start();

			// Order matters: Variables must come first so GettingStartedPage's resources resolve.
			app.ApplyStyleDictionary(new[] { "Variables", "GettingStartedPage" });

			Assert.Equal(Color.FromHex("#E4002B"), app.Resources["ColorsBrasaliaMain"]);
			var button = new Button { StyleClass = new[] { "ButtonGettingStarted" } };
			var other = new Button { StyleClass = new[] { "Elsewhere" } };
			// Class styles apply once the buttons are in the app's page.
			app.MainPage = new Xamarin.Forms.ContentPage { Content = new StackLayout { Children = { button, other } } };

			Assert.Equal(60, button.HeightRequest);
			Assert.Equal(Color.White, button.TextColor);
			Assert.Equal(LayoutOptions.FillAndExpand, button.HorizontalOptions);
			// -1 is the unset default: a class with no style stays untouched.
			Assert.Equal(-1, other.HeightRequest);
			Assert.Equal(Color.White, app.MainPage.BackgroundColor);
		}
	}
}
