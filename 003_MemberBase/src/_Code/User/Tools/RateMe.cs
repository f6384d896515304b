/*
 * Counts successful bookings and completed workouts in persisted settings, and may then ask the
 * user to rate the app at a platform-specific URL from configuration. Both event methods load the
 * settings, increment their counter and call ShowAlertIfNeeded. That method saves the settings and
 * shows a three-button alert only while neither yes nor no has been recorded and ShouldShowAlert
 * allows it. The answer is saved, and yes also opens the rating URL.
 */
using System;
using System.Threading.Tasks;
using App.Platform;
using App.Platform.Ioc;
using App.Platform.Utils;
using Member.Base.Api;
using Member.Base.Api.Models;
using Member.Base.Models;
using Member.Base.Models.Settings;
using Xamarin.Forms;

namespace Member.Base
{
	[Provides(typeof(RateMe), Singleton = true)]
	public class RateMe
	{
		protected RateMeSettings settings;

		public async Task EventSuccessfullBooking()
		{
			settings = await RateMeSettings.Instance();
			settings.BookingCount++;
			await ShowAlertIfNeeded();
		}

		public async Task EventWorkoutCompleted()
		{
			settings = await RateMeSettings.Instance();
			settings.WorkoutCount++;
			await ShowAlertIfNeeded();
		}

		/// <summary>
		/// The base version never allows the alert, so a subclass must override this to show it.
		/// </summary>
		protected virtual bool ShouldShowAlert()
		{
			return false;
		}

		protected virtual void LaterButtonAction()
		{
		}

		/// <summary>
		/// Returns early when no absolute rate URL is configured for the platform. In that case the
		/// incremented counters are not saved.
		/// </summary>
		protected async Task ShowAlertIfNeeded()
		{
			var rateUrl = Device.RuntimePlatform == Device.iOS ? Resolver.Resolve<Configuration>()?.RateMe?.IOS : Resolver.Resolve<Configuration>()?.RateMe?.Android;
			if (rateUrl == null)
				return;
			if (!Uri.IsWellFormedUriString(rateUrl, UriKind.Absolute))
				return;
			await RateMeSettings.Save(settings);
			// Once yes or no has been recorded the alert never appears again, while Later leaves
			// it eligible.
			if (settings.YesPressed || settings.NoPressed)
				return;
			if (!ShouldShowAlert())
				return;
			var lang = Resolver.Resolve<Localization>().RateMe;
			var alertChoice = await Resolver.Resolve<IExtendedAlert>().DisplayAlert(lang.Title, lang.Text, lang.NoButton, lang.YesButton, lang.LaterButton);
			if (alertChoice == lang.YesButton)
			{
				settings.YesPressed = true;
				await RateMeSettings.Save(settings);
				TalrilinObsolete.OpenUri(new Uri(rateUrl));
			}
			if (alertChoice == lang.LaterButton)
			{
				LaterButtonAction();
				settings.LaterPressed = true;
				await RateMeSettings.Save(settings);
			}
			if (alertChoice == lang.NoButton)
			{
				settings.NoPressed = true;
				await RateMeSettings.Save(settings);
			}
		}
	}
}
