using System;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Commands.Navigation;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using App.Platform.Providers;
using Xamarin.Forms;
using Xunit;

namespace Tests.AppPlatform
{
	public class NavigationCommandTests
	{
		public class IntentPage : AsyncPage<string>
		{
			protected override void SetupUI()
			{
				Content = new Label();
			}
		}

		public class HomePage : AsyncPage<EmptyIntent>
		{
			protected override void SetupUI()
			{
				Content = new Label();
			}
		}

		private readonly Xamarin.Forms.NavigationPage navigationPage;

		/// <summary>
		/// xUnit builds a new instance per test, so each test gets its own stack rooted at
		/// HomePage.
		/// </summary>
		public NavigationCommandTests()
		{
			var container = new SimpleContainer();
			container.RegisterSingle<ILoggingServiceProvider, LoggingServiceProvider>();
			container.RegisterSingle<IAnalyticsServiceProvider, AnalyticsServiceProvider>();
			// The Resolver is static, so each test replaces it with a container holding only these
			// two providers.
			Resolver.SetResolver(container.GetResolver());

			navigationPage = new Xamarin.Forms.NavigationPage(new HomePage());
		}

		[Fact]
		public async Task PushesResolvedPageWithIntent()
		{
			// Execute does not wait for the push, so the test polls with Until before asserting.
			new NavigationCommand<string, IntentPage>(navigationPage.Navigation).Execute("club 7");

			await Until(() => navigationPage.Navigation.NavigationStack.Count == 2);
			var page = Assert.IsType<IntentPage>(navigationPage.CurrentPage);
			Assert.Equal("club 7", page.Intent);
		}

		[Fact]
		public async Task ClearNavigationKeepsOnlyRootBelowPage()
		{
			await navigationPage.PushAsync(new IntentPage());

			new NavigationCommand<string, IntentPage>(navigationPage.Navigation, isClearNavigation: true).Execute("next");

			// The stack already holds two pages before the clear, so the wait is on the new page
			// with intent "next" being on top.
			await Until(() => navigationPage.Navigation.NavigationStack.LastOrDefault() is IntentPage { Intent: "next" });
			Assert.Equal(2, navigationPage.Navigation.NavigationStack.Count);
			Assert.IsType<HomePage>(navigationPage.RootPage);
		}

		[Fact]
		public async Task RootCommandReplacesStackOfMainNavigation()
		{
			// The root command is given no navigation, so the app's main page must be set for it
			// to act on.
			Xamarin.Forms.Application.Current = new Xamarin.Forms.Application { MainPage = navigationPage };
			var oldRoot = navigationPage.RootPage;
			await navigationPage.PushAsync(new IntentPage());

			new RootNavigationCommand<EmptyIntent, HomePage>().Execute(null);

			await Until(() => navigationPage.Navigation.NavigationStack.Count == 1 && navigationPage.RootPage != oldRoot);
			var root = Assert.IsType<HomePage>(Assert.Single(navigationPage.Navigation.NavigationStack));
			Assert.NotSame(oldRoot, root);
			// Executing with null still leaves the new root with a non-null intent.
			Assert.NotNull(root.Intent);
		}

		[Fact]
		public async Task ModalCommandPushesGivenPageModally()
		{
			Xamarin.Forms.Application.Current = new Xamarin.Forms.Application { MainPage = navigationPage };
			var page = new IntentPage();

			new ModalNavigationCommand<string, IntentPage>(navigationPage.Navigation, page).Execute("pay");

			await Until(() => navigationPage.Navigation.ModalStack.Count == 1);
			Assert.Same(page, navigationPage.Navigation.ModalStack.Single());
			Assert.Equal("pay", page.Intent);
			Assert.Single(navigationPage.Navigation.NavigationStack);
		}

		/// <summary>
		/// Polls up to 100 times at 10 ms, about one second, and returns without failing. The
		/// assertion after it reports the failure.
		/// </summary>
		private static async Task Until(Func<bool> condition)
		{
			for (var i = 0; i < 100 && !condition(); i++)
			{
				await Task.Delay(10);
			}
		}
	}
}
