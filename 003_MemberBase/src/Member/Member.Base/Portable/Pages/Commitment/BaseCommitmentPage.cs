/*
 * Hosts a yes/no commitment prompt and hands the answer back through a task. Callers await
 * WaitForResult, and the accept and decline buttons complete the shared TaskCompletionSource
 * through SetResult. Setting Confirmation calls the OnConfirmationSet hook for subclasses.
 * Accepting a non-null confirmation first posts its id and type to the server, then resolves true.
 * Subclasses build on SetupControls, which creates the logo and both buttons, and may override the
 * accept and decline handlers.
 */
namespace Member.Base.Pages.Commitment
{
	using App.Platform;
	using Ioc = App.Platform.Ioc;
	using App.Platform.Providers;
	using Member.Base.Api.Controllers.Users;
	using Member.Base.Api.Models.Confirmations.Confirm;
	using Member.Base.Api.Models.Serialize.Confirmation;
	using Member.Base.Services;
	using System;
	using System.Threading.Tasks;
	using Xamarin.Forms;

	public class BaseCommitmentPage : AsyncContentPage
	{
		/// <summary>
		/// Completed at most once, so every awaiter of WaitForResult sees the same first answer.
		/// </summary>
		protected TaskCompletionSource<bool> taskSource = new TaskCompletionSource<bool>();

		private Api.Models.Serialize.Confirmation.Index _confirmation;
		public Api.Models.Serialize.Confirmation.Index Confirmation {
			get => this._confirmation;
			set {
				this._confirmation = value;
				this.OnConfirmationSet();
			}
		}

		/// <summary>
		/// Static, so one setting applies to every commitment page; subclasses read it when laying
		/// out, and true places Decline before Accept.
		/// </summary>
		public static bool SwapButtons = true;

		public BaseCommitmentPage() : base()
		{
		}

		protected virtual void OnConfirmationSet()
        {
        }

		public Image LogoImage { get; set; }

		public View AcceptButton { get; set; }

		public View DeclineButton { get; set; }

		protected override void SetupControls()
		{
			this.LogoImage = new Image()
			{
				StyleClass = new string[] { "StackLayoutImage" },
				ClassId = "Logo",
				Source = Ioc.Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentClub?.ImageUrl,
			};

			this.AcceptButton = new Button()
			{
				StyleClass = new string[] { "StackLayoutStackLayoutsButtonAccept" },
				Text = this.Localization.CommitmentPage.AcceptButtonText,
				Command = new Command(this.AcceptEula),
				ClassId = "Accept",
			};

			this.DeclineButton = new Button()
			{
				StyleClass = new string[] { "StackLayoutStackLayoutsButtonDecline" },
				Text = this.Localization.CommitmentPage.DeclineButtonText,
				Command = new Command(this.DeclineEula),
				ClassId = "Decline",
			};
		}

		protected virtual void AcceptEula()
        {
			// With nothing to confirm there is no server call, and the prompt resolves true at
			// once.
			if (this.Confirmation == null)
            {
				this.SetResult(true);
				return;
            }
			var request = new Request()
			{
				Confirmation = new Request.ConfirmationHash()
				{
					Id = this.Confirmation.Id,
					Type = (Request.ConfirmationHash.TypeEnum)this.Confirmation.Type,
				},
			};
			// The continuation resolves the page once the confirm call completes; the handler
			// itself returns without waiting for it.
			var response = new ConfirmationsController().ConfirmAsync(request).ContinueWith((result) =>
			{
				this.SetResult(true);
			});
        }

		protected virtual void DeclineEula()
        {
			this.SetResult(false);
        }

		public async Task<bool> WaitForResult()
		{
			return await this.taskSource.Task;
		}

		protected void SetResult(bool value)
        {
			try
            {
				// The guard keeps the first answer: tapping Accept then Decline quickly leaves the
				// result true, whereas a second TaskCompletionSource.SetResult would throw.
				if (this.taskSource.Task.IsCompleted)
                {
					return;
                }
				this.taskSource.SetResult(value);
			}
			catch (Exception exception)
            {
				Ioc.Resolver.Resolve<ILoggingServiceProvider>().Error(exception.Message, exception);
            }
        }
    }
}
