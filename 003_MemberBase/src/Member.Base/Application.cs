using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using App.Platform.Api;
using App.Platform.Ioc;
using App.Platform.Providers;
using App.Platform.Utils;
using Member.Base.Api;
using Member.Base.Api.Controllers;
using Member.Base.Api.Controllers.Clubs;
using Member.Base.Api.Controllers.Shop.Products;
using Member.Base.Api.Controllers.Stats;
using Member.Base.Api.Controllers.Users;
using Member.Base.Models.Settings;
using Member.Base.Pages.Auth;
using Member.Base.Pages.Commitment;
using Member.Base.Pages.Home;
using Member.Base.Pages.Menu;
using Member.Base.Pages.Schedule;
using Member.Base.Pages.ServicePackage;
using Member.Base.Pages.Services;
using Member.Base.Pages.Trainers;
using Member.Base.Services;
using Newtonsoft.Json;
using Xamarin.Forms;
using ConfirmationType = Member.Base.Api.Models.Serialize.Confirmation.Index.ActualConfirmationTypeEnum;
using NavigationPage = App.Platform.Forms.Pages.NavigationPage;
using SwitchAccount = Member.Base.Api.Models.Sessions.SwitchAccount;

namespace Member.Base
{
	/// <summary>
	/// The member app: sets up the container with the app's classes and page overrides, signs the
	/// member in (getting started, login, commitments) and shows the menu with the home page.
	/// </summary>
	public class Application : App.Platform.Forms.Application
	{
		/// <summary>The embedded resource holding the app's <see cref="Configuration"/>, looked up in the app and then the base assembly.</summary>
		protected virtual string ConfigurationResourceName => "Configuration.json";

		/// <summary>The member server used when the configuration names none.</summary>
		protected virtual string DefaultBaseUrl => "http://127.0.0.1:5000";

		protected IRuntimeSettingsService RuntimeSettings => Resolver.Resolve<IRuntimeSettingsService>();

		public override App.Platform.Ioc.SimpleContainer InitializeDependencies()
		{
			var container = base.InitializeDependencies();

			Resolver.SetResolver(container.GetResolver());

			container.RegisterSingle<Application>(this);
			container.RegisterSingle<Xamarin.Forms.Application>(this);

			var appDomain = CreateAppDomain();
			container.RegisterSingle<App.Platform.Forms.AppDomain>(appDomain);
			container.AutoregisterImplementations(appDomain.AppAssemblies);

			if (!container.IsRegistered(typeof(IRuntimeSettingsService)))
			{
				container.RegisterSingle<IRuntimeSettingsService, RuntimeSettingsService>();
			}

			if (!container.IsRegistered(typeof(Localization)))
			{
				container.RegisterSingle<Localization, Localization>();
			}

			var localization = Resolver.Resolve<Localization>();
			container.RegisterSingle<ILocalization>(localization);

			container.RegisterSingle<Configuration>(LoadConfiguration(appDomain));

			SetupPageOverrides(container);

			return container;
		}

		/// <summary>The app's assemblies, whose [Provides] classes are registered in order: platform, base, app.</summary>
		protected virtual App.Platform.Forms.AppDomain CreateAppDomain()
		{
			return new App.Platform.Forms.AssemblyAppDomain(GetType().Assembly);
		}

		/// <summary>Where an app replaces the base's pages and cells with its own.</summary>
		public virtual void SetupPageOverrides(IDependencyContainer c)
		{
		}

		/// <summary>Replaces the pages that have a progressive variant by it, with the progressive bottom bar.</summary>
		protected void RegisterProgressivePages(IDependencyContainer c)
		{
			UIConfig.IsProgressiveBottomBar = true;

			c.Register<OccurrencePage, ProgressiveOccurrencePage>();
			c.Register<TrainerPage, ProgressiveTrainerPage>();
			c.Register<ServicePage, ProgressiveServicePage>();
			c.Register<ServicePackagePage, ProgressiveServicePackagePage>();
			c.Register<ClientServicePackagePage, ProgressiveClientServicePackagePage>();
			c.Register<BookingTrainerPage, ProgressiveBookingTrainerPage>();
			c.Register<HomePage, ProgressiveHomePage>();
		}

		public override void OnConfigured()
		{
			var configuration = Resolver.Resolve<Configuration>();

			if (!string.IsNullOrWhiteSpace(configuration.BaseUrl))
			{
				InitializeServiceClient(configuration.BaseUrl);
			}

			var localization = Resolver.Resolve<Localization>();
			localization.CurrentLanguageCode = localization.CurrentLanguageCode ?? Resolver.Resolve<App.Platform.Forms.IDevice>().Language;

			ApplyStyleDictionary(new[] { "Variables", "Styles" });

			ShowLoginPage(true);
		}

		public override void BackdoorSetBaseURL(string baseUrl)
		{
			Resolver.Resolve<Configuration>().BaseUrl = baseUrl;

			base.BackdoorSetBaseURL(baseUrl);
		}

		public override void BackdoorCheckVersion()
		{
			_ = CheckForNewVersion();
		}

		public override void BackdoorLoginAsUser(string email)
		{
			(TopPage as App.Platform.Forms.Pages.ContentPage)?.BackdoorLoginAsUser(email);
		}

		protected virtual Configuration LoadConfiguration(App.Platform.Forms.AppDomain appDomain)
		{
			Configuration configuration = null;

			foreach (var assembly in new[] { appDomain.AppAssembly, appDomain.BaseAssembly }.Where(a => a != null).Distinct())
			{
				var resourceName = assembly.GetManifestResourceNames().FirstOrDefault(name => name == ConfigurationResourceName || name.EndsWith("." + ConfigurationResourceName));

				if (resourceName == null)
				{
					continue;
				}

				using (var reader = new StreamReader(assembly.GetManifestResourceStream(resourceName)))
				{
					configuration = JsonConvert.DeserializeObject<Configuration>(reader.ReadToEnd());
				}

				break;
			}

			configuration = configuration ?? new Configuration();
			configuration.BaseUrl = string.IsNullOrWhiteSpace(configuration.BaseUrl) ? DefaultBaseUrl : configuration.BaseUrl;
			configuration.App = configuration.App ?? GetType().Assembly.GetName().Name;
			configuration.Version = configuration.Version ?? GetType().Assembly.GetName().Version?.ToString(3);

			return configuration;
		}

		/// <summary>The sign-in flow: first the getting started page when <paramref name="showGettingStarted"/>, then the login page.</summary>
		public async void ShowLoginPage(bool showGettingStarted)
		{
			if (showGettingStarted)
			{
				var gettingStartedPage = Resolver.Resolve<GettingStartedPage>();

				SetMainPage(new NavigationPage(gettingStartedPage));

				await gettingStartedPage.WaitForResult();
			}

			SetMainPage(new NavigationPage(Resolver.Resolve<LoginPage>()));
		}

		/// <summary>Shows several accounts of one sign-in to choose from.</summary>
		public virtual bool ShouldShowMultiloginPage()
		{
			return true;
		}

		/// <summary>The menu as master and the home page in a navigation page as detail.</summary>
		public Task ShowHomePage()
		{
			var masterDetailPage = new MasterDetailPage
			{
				Master = Resolver.Resolve<MenuPage>(),
				Detail = new NavigationPage(Resolver.Resolve<HomePage>()),
			};

			SetMainPage(masterDetailPage);

			return Task.CompletedTask;
		}

		/// <summary>Back to where the member belongs: home when signed in, the sign-in flow otherwise.</summary>
		public async void ShowRootPage()
		{
			if (RuntimeSettings.Session?.CurrentUser != null)
			{
				await ShowHomePage();
			}
			else
			{
				ShowLoginPage(false);
			}
		}

		/// <summary>Resolves a page of <paramref name="pageType"/>, hands it to <paramref name="callback"/> and shows it as the menu's detail.</summary>
		public void SetDetailPage(Type pageType, Action<object> callback)
		{
			var page = (Page)Resolver.Resolve(pageType);

			callback?.Invoke(page);
			(page as App.Platform.Forms.Pages.ContentPage)?.UpdateView();

			if (!(MainPage is MasterDetailPage masterDetailPage))
			{
				masterDetailPage = new MasterDetailPage { Master = Resolver.Resolve<MenuPage>() };
				masterDetailPage.Detail = new NavigationPage(page);
				SetMainPage(masterDetailPage);
				return;
			}

			masterDetailPage.Detail = new NavigationPage(page);
			masterDetailPage.IsPresented = false;
		}

		/// <summary>Ends the session on the server and on the device, and returns to the login page.</summary>
		public async void LogOut()
		{
			try
			{
				await new SessionsController().DestroyAsync();
			}
			catch (Exception exception)
			{
				Resolver.Resolve<ILoggingServiceProvider>().Error(exception.Message, exception);
			}

			await CleanAccountAsync();

			ShowLoginPage(false);
		}

		/// <summary>Forgets the signed-in account: its stored token and settings and the session's state.</summary>
		public async Task CleanAccountAsync()
		{
			try
			{
				await RememberMe.DeleteAll();
				await AutoLoginSettings.Drop();
			}
			catch (Exception exception)
			{
				Resolver.Resolve<ILoggingServiceProvider>().Error(exception.Message, exception);
			}

			RuntimeSettings.Reset();
		}

		/// <summary>Tells the member when the server knows a newer version of the app, offering its download page.</summary>
		public async Task CheckForNewVersion()
		{
			var configuration = Resolver.Resolve<Configuration>();

			var response = await new VersionsController().CheckAsync(new Api.Models.Versions.Check.Request
			{
				App = configuration.App,
				Platform = Device.RuntimePlatform == Device.iOS
					? Api.Models.Versions.Check.Request.PlatformEnum.Ios
					: Api.Models.Versions.Check.Request.PlatformEnum.Android,
			});

			if (response == null || response.StatusCode != StatusCode.OK || !IsNewer(response.Version, configuration.Version))
			{
				return;
			}

			var alert = Resolver.Resolve<Localization>().LoginPage?.OutdatedVersionAlert;

			if (MainPage == null || alert == null)
			{
				return;
			}

			await MainPage.DisplayAlert(alert.Title, alert.Text, alert.ConfirmButton);

			if (!string.IsNullOrWhiteSpace(response.Url))
			{
				TalrilinObsolete.OpenUri(new Uri(response.Url));
			}
		}

		/// <summary>Signs in again as <paramref name="userId"/> without showing the login page, e.g. after the member's settings changed.</summary>
		public async Task ProceedBackgroundLogin(long userId, bool showCommitments)
		{
			var response = await new SessionsController().SwitchAccountAsync(new SwitchAccount.Request
			{
				UserId = userId,
			});

			if (response?.StatusCode == StatusCode.OK)
			{
				await SyncAppSettings(response, showCommitments);
			}
		}

		/// <summary>
		/// Takes over a successful sign-in: keeps its token, loads the club's and app's settings, the
		/// member's profile, linked clients, locations and content providers, and with
		/// <paramref name="showCommitments"/> asks for the pending commitments and the tutorial.
		/// False when the settings could not be loaded or the member declined a commitment.
		/// </summary>
		public async Task<bool> SyncAppSettings(SwitchAccount.Response response, bool showCommitments)
		{
			if (response == null)
			{
				return false;
			}

			if (!string.IsNullOrEmpty(response.Identity?.BrasaliaToken))
			{
				await RememberMe.DeleteAll();
				await RememberMe.Save(new RememberMe { BrasaliaToken = response.Identity.BrasaliaToken });
			}

			var settings = RuntimeSettings;
			var stored = AutoLoginSettings.Instance();
			var clubSettings = await new ClubsController().SettingsAsync();

			if (clubSettings?.StatusCode != StatusCode.OK)
			{
				return Resolver.Resolve<Configuration>().AllowOfflineMode && RestoreStoredSettings(stored);
			}

			var appSettings = await new MobileApplicationsController().SettingsAsync();
			var productTypes = await new ContentProviderProductTypesController().IndexAsync();

			settings.Session.Update(response.User ?? stored.User, response.Club ?? stored.Club, clubSettings.Settings, productTypes?.ProductTypes);
			settings.AppSettings = appSettings?.StatusCode == StatusCode.OK ? appSettings : new Api.Models.MobileApplications.Settings.Response();

			var profile = await new ProfileController().ShowAsync();

			if (profile?.StatusCode == StatusCode.OK)
			{
				settings.Session.CurrentUserProfile = profile.User;
			}

			var locale = settings.Session.CurrentUserProfile?.Locale ?? settings.Session.CurrentClubSettings?.Locale;

			if (!string.IsNullOrEmpty(locale))
			{
				Resolver.Resolve<Localization>().CurrentLanguageCode = locale;
			}

			await settings.LinkedClients.Initialize();
			await settings.Locations.Initialize();
			await settings.ContentProviders.Initialize();

			StatsController.TrackAppOpen();

			stored.User = settings.Session.CurrentUser;
			stored.Club = settings.Session.CurrentClub;
			stored.ClubSettings = settings.Session.CurrentClubSettings;
			stored.ProductTypes = productTypes?.ProductTypes;
			stored.AppSettings = settings.AppSettings;
			stored.LinkedClients = settings.LinkedClients;
			stored.Locations = settings.Locations;
			stored.ContentProviders = settings.ContentProviders;
			stored.UserLocale = locale;
			AutoLoginSettings.Store(stored);

			if (showCommitments)
			{
				return await ShowCommitmentsAsync();
			}

			return true;
		}

		/// <summary>The settings of the last session, for offline use; false when there are none.</summary>
		protected virtual bool RestoreStoredSettings(AutoLoginSettings stored)
		{
			if (stored?.User == null)
			{
				return false;
			}

			var settings = RuntimeSettings;

			settings.Session.Update(stored.User, stored.Club, stored.ClubSettings, stored.ProductTypes);
			settings.AppSettings = stored.AppSettings ?? new Api.Models.MobileApplications.Settings.Response();
			settings.LinkedClients = stored.LinkedClients ?? settings.LinkedClients;
			settings.Locations = stored.Locations ?? settings.Locations;
			settings.ContentProviders = stored.ContentProviders ?? settings.ContentProviders;

			if (!string.IsNullOrEmpty(stored.UserLocale))
			{
				Resolver.Resolve<Localization>().CurrentLanguageCode = stored.UserLocale;
			}

			return true;
		}

		/// <summary>Shows each pending commitment and then the tutorial; false as soon as one is declined.</summary>
		protected virtual async Task<bool> ShowCommitmentsAsync()
		{
			var confirmations = await new ConfirmationsController().IndexAsync();

			foreach (var confirmation in confirmations?.Confirmations ?? new List<Api.Models.Serialize.Confirmation.Index>())
			{
				var page = CommitmentPageFor(confirmation.ActualConfirmationType);

				if (page == null)
				{
					continue;
				}

				page.Confirmation = confirmation;
				SetMainPage(page);

				if (!await page.WaitForResult())
				{
					return false;
				}
			}

			var userId = RuntimeSettings.Session.CurrentUser?.Id;

			if (UIConfig.TutorialAssets != null && userId.HasValue && !(await TutorialCompletion.TutorialCompletionFor(userId.Value)).Completed)
			{
				var tutorialPage = Resolver.Resolve<TutorialCommitmentPage>();

				SetMainPage(tutorialPage);
				await tutorialPage.WaitForResult();
				await TutorialCompletion.CompleteFor(userId.Value);
			}

			return true;
		}

		/// <summary>The page that asks for a commitment of <paramref name="type"/>; null for a type the app does not know.</summary>
		protected virtual BaseCommitmentPage CommitmentPageFor(ConfirmationType type)
		{
			switch (type)
			{
				case ConfirmationType.TermsAndConditions:
				case ConfirmationType.HealthCommitmentStatement:
				case ConfirmationType.Induction:
					return Resolver.Resolve<CommitmentPage>();
				case ConfirmationType.MemberPin:
					return Resolver.Resolve<MemberPinCommitmentPage>();
				case ConfirmationType.TemporaryPassword:
					return Resolver.Resolve<ChangeTemporaryPasswordCommitmentPage>();
				case ConfirmationType.HomeLocation:
					return Resolver.Resolve<SelectHomeClubCommitmentPage>();
				case ConfirmationType.Questionnaire:
					return Resolver.Resolve<QuestionnaireCommitmentPage>();
				case ConfirmationType.ImageSlides:
					return Resolver.Resolve<ImageSlidesCommitmentPage>();
				default:
					return null;
			}
		}

		private static bool IsNewer(string available, string current)
		{
			if (string.IsNullOrWhiteSpace(available) || string.IsNullOrWhiteSpace(current))
			{
				return false;
			}

			if (Version.TryParse(available, out var availableVersion) && Version.TryParse(current, out var currentVersion))
			{
				return availableVersion > currentVersion;
			}

			return false;
		}
	}
}
