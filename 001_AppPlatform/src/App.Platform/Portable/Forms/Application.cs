/*
 * An abstract Xamarin.Forms application base that other apps derive from, with services reached
 * through the static Resolver. The Backdoor methods swap or reset registrations in the dependency
 * container: dummy sound and music players, a dummy service client, a new base URL and a fixed
 * clock. Lifecycle, orientation and push-token events are raised by public trigger methods.
 * ApplyStyleDictionary loads named XAML dictionaries embedded in the base assembly and then in the
 * app assembly, and merges them into Resources so that later styles keep earlier setters they do
 * not override. SetMainPage swaps the root page on the main thread and then replays the last app
 * link.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using App.Platform.Api.Network;
using App.Platform.Forms.FSS;
using App.Platform.Forms.FSS.Renderers;
using App.Platform.Ioc;
using App.Platform.Ioc.SimpleDI;
using App.Platform.Media.Audio;
using App.Platform.Providers;
using App.Platform.Services.AnalyticsService;
using App.Platform.Services.AppLinkService;
using App.Platform.Services.LoggingService;
using App.Platform.Utils;
using Newtonsoft.Json;
using NodaTime;
using NodaTime.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Style = Xamarin.Forms.Style;


namespace App.Platform.Forms
{
	public abstract class Application : Xamarin.Forms.Application
	{
		/// <summary>
		/// Each event starts with an empty handler, so raising it with no subscribers does not
		/// throw.
		/// </summary>
		public event Action<object> OnApplicationStarted = (a) => {};
		public event Action OnApplicationMinimized = () => {};

		/// <summary>
		/// These are public fields, not events, so assigning one replaces the callback instead of
		/// adding to it.
		/// </summary>
		public Action BeforeMainPageChanged = () => {};
		public Action AfterMainPageChanged = () => {};
		public event Action OrientationChanged = () => {};
		public event Action PushNotificationTokenRequested = () => {};

		/// <summary>
		/// Holds the real client while BackdoorDisableInternet has a DummyServiceClient registered;
		/// BackdoorEnableInternet registers this field again, so it depends on a Disable call
		/// having run first.
		/// </summary>
		protected IServiceClient workingServiceClient;

		public abstract void OnConfigured();

		public virtual void BackdoorSetBaseURL(string baseUrl)
		{
			InitializeServiceClient(baseUrl);
		}

		public virtual void BackdoorSetClock(string timeString)
		{
			// Value throws if the text does not match NodaTime's general instant pattern, so a bad
			// string stops before the clock is changed.
			var instant = InstantPattern.General.Parse(timeString).Value;
			Resolver.Resolve<Clock>().Set(instant);
		}

		public virtual void BackdoorCheckVersion()
		{
			
		}

		public virtual void BackdoorDisableSound()
		{
			// Registers do-nothing players for both audio interfaces, so later resolves get silent
			// implementations.
			Resolver.Resolve<IDependencyContainer>().Register<ISoundPlayer, DummySoundPlayer>();
			Resolver.Resolve<IDependencyContainer>().Register<IMusicPlayer, DummyMusicPlayer>();
		}

		public virtual void BackdoorDisableInternet()
		{
			workingServiceClient = Resolver.Resolve<IServiceClient>();
			Resolver.Resolve<IDependencyContainer>().Register<IServiceClient, DummyServiceClient>();
		}

		public virtual void BackdoorEnableInternet()
		{
			Resolver.Resolve<IDependencyContainer>().Register<IServiceClient>(workingServiceClient);
		}

		public virtual void BackdoorLoginAsUser(string email)
		{
			
		}

		public static Application Instance => (Application)Current;
	
		public virtual bool GlobalStylesEnabled { get; set; } = false;

		public virtual double GlobalFontScale() => 1;

		public virtual bool StyleSheetEnabled { get; set; } = true;

		public bool ApplicationStarted { get; set; }

		/// <summary>
		/// ApplicationStarted is set before OnApplicationStarted is raised, so handlers already see
		/// it as true, and cached downloads load only after the handlers have run.
		/// </summary>
		public virtual void OnStarted()
		{
			Device.SetFlags(new[] {"Shapes_Experimental"});

			InitializeCalendars();

			ApplicationStarted = true;

			OnApplicationStarted(this);
			Resolver.Resolve<FileDownloader>().LoadCachedFiles();
		}

		/// <summary>
		/// Builds a new container with this application as a singleton, two logging services and
		/// one analytics service as collections, and the providers that combine them; the caller is
		/// responsible for using the returned container.
		/// </summary>
		public virtual SimpleContainer InitializeDependencies()
		{
			var container = new SimpleContainer();

			container.RegisterSingle<Application>(this);

			container.RegisterCollection<ILoggingService, AppCenterLoggingService>();
			container.RegisterCollection<ILoggingService, DebugLoggingService>();

			container.RegisterCollection<IAnalyticsService, AppCenterAnalyticsService>();

			container.RegisterSingle<ILoggingServiceProvider, LoggingServiceProvider>();
			container.RegisterSingle<IAnalyticsServiceProvider, AnalyticsServiceProvider>();

			return container;
		}

		protected virtual void InitializeServiceClient(string baseUrl)
		{
			Resolver.Resolve<IServiceClient>().ResetClient(baseUrl);
		}

		private void InitializeCalendars()
		{
			// Each new calendar is thrown away at once, so only the constructor calls have an
			// effect.
			_ = new ChineseLunisolarCalendar();
			_ = new HebrewCalendar();
			_ = new HijriCalendar();
			_ = new JapaneseCalendar();
			_ = new JapaneseLunisolarCalendar();
			_ = new KoreanCalendar();
			_ = new KoreanLunisolarCalendar();
			_ = new PersianCalendar();
			_ = new TaiwanCalendar();
			_ = new TaiwanLunisolarCalendar();
			_ = new ThaiBuddhistCalendar();
			_ = new UmAlQuraCalendar();
		}

		public void SetMainPage(Page page)
		{
			var updateMainPage = new Action(() =>
			{
				BeforeMainPageChanged();
				MainPage = page;
				AfterMainPageChanged();
			});
			
			// Off the main thread, both the page swap and OpenLastLink are queued there and the
			// method returns early; either way the last link opens only after the new page is in
			// place.
			if(Device.IsInvokeRequired)
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					updateMainPage();
					Resolver.Resolve<IAppLinkService>().OpenLastLink();
				});
				return;
			}
			else
			{
				updateMainPage();
			}
			
			Resolver.Resolve<IAppLinkService>().OpenLastLink();
		}

		public void TriggerApplicationMinimized()
		{
			OnApplicationMinimized();
		}

		/// <summary>
		/// Unwraps one level of each container in this order: a TabbedPage to its current tab, a
		/// MasterDetailPage to its detail, a NavigationPage to its current page. For example, a
		/// tabbed root whose current tab is a NavigationPage with page P pushed returns P.
		/// </summary>
		public Page TopPage
		{
			get 
			{
				var top = MainPage;

				if(top is TabbedPage)
				{
					top = ((TabbedPage)top).CurrentPage;
				}

				if (top is MasterDetailPage)
				{
					top = ((MasterDetailPage)top).Detail;
				}

				if (top is NavigationPage)
				{
					return ((NavigationPage)top).CurrentPage;
				}

				return top;
			}
		}

		public virtual T GetResource<T>(string key)
		{
			try
			{
				// On a missing key v stays null; casting null to a value type, or casting a value
				// of the wrong type, throws, and the catch turns that into default(T).
				Resources.TryGetValue(key, out var v);

				return (T)v;
			}
			catch(Exception)
			{
				return default(T);
			}
		}

		public virtual void SetResource(string key, object value)
		{
			try
			{
				// Any failure while storing is swallowed, so the caller gets no signal.
				Resources[key] = value;
			}
			catch(Exception)
			{}
		}

		/// <summary>
		/// For each name, the first manifest resource whose name contains ".name.xaml" is taken
		/// from each assembly; the base one is merged first, so the app's entries merge on top of
		/// it. A failure on one name is logged and the loop goes on to the next name.
		/// </summary>
		public virtual void ApplyStyleDictionary(string[] collection)
		{
			var appDomain = Resolver.Resolve<AppDomain>();

			foreach (var styleName in collection)
			{
				var resourceName =
					appDomain.AppAssembly.GetManifestResourceNames().FirstOrDefault(x => x.Contains("." + styleName + ".xaml"));
				var resourceNameBase =
					appDomain.BaseAssembly.GetManifestResourceNames().FirstOrDefault(x => x.Contains("." + styleName + ".xaml"));

				try
				{
					if(!string.IsNullOrEmpty(resourceNameBase))
					{
						var xamlBase = ReadXaml(appDomain.BaseAssembly, resourceNameBase);

						MergeDictionares(xamlBase);
					}

					if(!string.IsNullOrEmpty(resourceName))
					{
						var xaml = ReadXaml(appDomain.AppAssembly, resourceName);

						MergeDictionares(xaml);
					}
				}
				catch(Exception ex)
				{
					Resolver.Resolve<ILoggingServiceProvider>().Error(ex.Message, ex);
				}
			}
		}

		/// <summary>
		/// When the named resource is missing, the stream is null and an empty dictionary is
		/// returned.
		/// </summary>
		public ResourceDictionary ReadXaml(Assembly assembly, string xamlName)
		{
			var resources = new ResourceDictionary();

			using(var stream = assembly.GetManifestResourceStream(xamlName))
			{
				if(stream != null)
				{
					using(var streamReader = new StreamReader(stream))
					{
						resources.LoadFromXaml(streamReader.ReadToEnd());
					}
				}

				return resources;
			}
		}

		/// <summary>
		/// New keys are added as they are. An existing key is replaced, but when both values are a
		/// Style (or a List&lt;Style&gt;, using its first element), every setter of the old style
		/// whose property the new style lacks is copied into the new one. For example, old
		/// TextColor and FontSize against new TextColor only gives the new TextColor plus the old
		/// FontSize.
		/// </summary>
		private void MergeDictionares(ResourceDictionary dictionary)
		{
			foreach (var key in dictionary.Keys)
			{
				var resource = dictionary[key];
				Style currentStyle = null;
				Style fromStyle = null;

				if (!Resources.ContainsKey(key))
				{
					Resources.Add(key, resource);
				}
				else
				{
					if (resource is Style)
					{
						currentStyle = (Style)resource;
						fromStyle = (Style)Resources[key];
					}

					if (resource is List<Style>)
					{
						currentStyle = ((List<Style>) resource).FirstOrDefault();
						fromStyle = (Resources[key] as List<Style>)?.FirstOrDefault();
					}

					if (fromStyle != null)
					{
						var missedSetters = new List<Setter>();
						foreach (var setter in fromStyle.Setters)
						{
							if (currentStyle?.Setters.FirstOrDefault(x => x.Property == setter.Property) == null)
								missedSetters.Add(setter);
						}

						foreach (var setter in missedSetters)
						{
							currentStyle.Setters.Add(setter);
						}
					}

					Resources[key] = resource;
				}
		
				currentStyle = null;
				fromStyle = null;

				if (resource is Style)
				{
					currentStyle = (Style)resource;
					fromStyle = (Style)Resources[key];
				}

				if (resource is List<Style>)
				{
					currentStyle = ((List<Style>)resource).FirstOrDefault();
					fromStyle = GetResource<List<Style>>(key)?.FirstOrDefault();
				}

				if (fromStyle != null)
				{
					var missedSetters = new List<Setter>();
					foreach (var setter in fromStyle.Setters)
					{
						if (currentStyle?.Setters.FirstOrDefault(x => x.Property == setter.Property) == null)
							missedSetters.Add(setter);
					}

					foreach (var setter in missedSetters)
					{
						currentStyle.Setters.Add(setter);
					}
				}
			}
		}

		/// <summary>
		/// Handlers are tried in resolve order and the first that returns true stops the search;
		/// false means no handler is registered or none accepted the URL.
		/// </summary>
		public bool HandleUrl(string url)
		{
			if(Resolver.IsRegistered<IOpenUrlHandler>())
			{
				foreach (var handler in Resolver.ResolveAll<IOpenUrlHandler>())
				{
					if(handler.HandleUrl(url))
					{
						return true;
					}
				}
			}

			return false;
		}

		protected override void OnAppLinkRequestReceived(Uri uri)
		{
			base.OnAppLinkRequestReceived(uri);
			Resolver.Resolve<IAppLinkService>().OpenLink(uri);
		}

		/// <summary>
		/// Full-screen video allows all four orientations, while the app as a whole defaults to the
		/// two portrait ones; subclasses can override either.
		/// </summary>
		public virtual InterfaceOrientations InterfaceOrientationsForFullscreenVideoPlayback
		{
			get
			{
				return InterfaceOrientations.Portrait | InterfaceOrientations.PortraitUpsideDown | 
					InterfaceOrientations.LandscapeLeft | InterfaceOrientations.LandscapeRight;
			}
		}

		public virtual InterfaceOrientations SupportedIntefaceOrientations
		{
			get
			{
				return InterfaceOrientations.Portrait | InterfaceOrientations.PortraitUpsideDown;
			}
		}

		public void OnOrientationChanged()
		{
			OrientationChanged();
		}

		public virtual void OnPushNotificationTokenObtained(string deviceToken) {}

		/// <summary>
		/// Only raises PushNotificationTokenRequested; subscribers make the request, and
		/// OnPushNotificationTokenObtained is an empty virtual hook for subclasses that want the
		/// token.
		/// </summary>
		public void TryRegisteringForPushNotifications()
		{
			PushNotificationTokenRequested();
		}
	}
}
