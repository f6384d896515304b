/*
 * Lets a member write feedback text, optionally attach one photo or video, and send it through
 * FeedbackController, addressed to a trainer when Trainer is set. SetupControls creates the
 * editor, the description label and the attach button. SetupLayout stacks them, and SetupToolbar
 * adds the send button. Attachment and AttachmentType are shared state: SelectAttachment sets
 * both, UpdateUI shows AttachmentType in the labels, and SendFeedback reads both to build the
 * request.
 */
namespace Member.Base.Pages.Feedback
{
	using App.Platform;
	using Ioc = App.Platform.Ioc;
	using App.Platform.Api;
	using App.Platform.Api.Fields;
	using Member.Base.Api.Controllers.Users;
	using Member.Base.Api.Models.Feedbacks.Create;
	using Member.Base.Api.Models.Serialize.Feedback;
	using Member.Base.Api.Models.Serialize.Trainer;
	using Plugin.Media;
	using Plugin.Media.Abstractions;
	using System;
	using System.Collections.Generic;
	using System.Threading.Tasks;
	using Xamarin.Forms;

	[Ioc.Provides(typeof(FeedbackPage))]
	public class FeedbackPage : AsyncContentPage
	{
		public ToolbarItem ToolbarSendButton { get; set; }

		public Editor TextArea { get; set; }

		public Label AttachmentDescription { get; set; }

		public Button AttachButton { get; set; }

		public Button SendButton { get; set; }

		/// <summary>
		/// Starts at None so UpdateUI shows the no-attachment texts the first time it runs.
		/// </summary>
		public AttachmentTypeEnum AttachmentType { get; set; } = AttachmentTypeEnum.None;

		public MediaFile Attachment { get; set; }

		/// <summary>
		/// When null, the request carries no recipient id and the page keeps its generic title.
		/// </summary>
		public Show Trainer { get; set; }

		protected override void SetupControls()
		{
			this.Title = this.Localization.FeedbackPage.Title;

			this.TextArea = new Editor()
			{
				Placeholder = this.Localization.FeedbackPage.TextAreaPlaceholder,
				HeightRequest = 340,
				TextColor = Color.Black,
			};

			this.AttachmentDescription = new Label()
			{
				StyleClass = new string[] { "StackLayoutStackLayoutLabel" },
			};

			this.AttachButton = new Button()
			{
				StyleClass = new string[] { "StackLayoutStackLayoutButton" },
				Command = new Command(this.SelectAttachment),
			};

			// Needs AttachButton and AttachmentDescription to exist already, because UpdateUI
			// writes their Text; calling it before they are created would throw.
			this.UpdateUI();
		}

		public override void UpdateView()
		{
			base.UpdateView();
			// With a trainer set, the generic title is replaced by the personal title formatted
			// with the trainer's first name.
			if (this.Trainer != null)
			{
				this.Title = string.Format(this.Localization.FeedbackPage.PersonalTitle, this.Trainer.FirstName);
			}
		}

		protected override void SetupLayout()
		{
			this.Content = new StackLayout()
			{
				StyleClass = new string[] { "StackLayout" },
				Children =
				{
					this.TextArea,
					new StackLayout()
					{
						StyleClass = new string[] { "StackLayoutStackLayout" },
						Children =
						{
							this.AttachmentDescription,
							this.AttachButton,
						},
					},
				},
			};
		}

		protected override void SetupToolbar()
		{
			this.SendButton = new Button()
			{
				StyleClass = new string[] { "ToolbarLayoutButtonToolbarRectangleButton" },
				ClassId = "ToolbarRectangleButton",
				Command = new Command(this.SendFeedback),
				Text = this.Localization.FeedbackPage.SendButtonText,
			};
			this.ToolbarElements.Add(this.SendButton);
		}

		protected virtual async void SendFeedback()
		{
			// Disabled while the request is in flight so repeated taps don't send it twice; it is
			// re-enabled as soon as the response arrives, before any alert.
			this.SendButton.IsEnabled = false;
			var request = new Request()
			{
				Feedback = new Form()
				{
					Text = this.TextArea.Text,
					SendToUserId = this.Trainer?.Id,
				},
			};
			if (this.Attachment != null)
			{
				request.Feedback.Filename = new Attachment()
				{
					Path = this.Attachment.Path,
					ContentType = this.AttachmentType.ToString().ToLower() + "/*",
				};
			}
			var response = await new FeedbackController().CreateAsync(request);
			this.SendButton.IsEnabled = true;
			// Server-reported errors take priority over the status code, and only the first error
			// is shown.
			if (response?.Feedback?.Errors?.Count > 0)
			{
				var error = response.Feedback.Errors[0];
				var message = this.Localization.SettingsEditBillingAddressPage.UnknownError;
				// Looks the message up by the error's On and Type keys. If the lookup throws, for
				// example on a missing key, the generic unknown-error text stays.
				try
				{
					message = this.Localization.SettingsChangePasswordPage.Errors[error.On][error.Type];
				}
				catch
				{
				}
				await this.DisplayAlert(
					this.Localization.SettingsEditBillingAddressPage.Error,
					message,
					this.Localization.SettingsEditBillingAddressPage.Ok);
			}
			else if (response?.StatusCode != StatusCode.OK)
			{
				// Reached when there are no errors but the status isn't OK; a null response also
				// lands here, since null differs from OK.
				await this.DisplayAlert(
					this.Localization.SettingsEditBillingAddressPage.Error,
					this.Localization.SettingsEditBillingAddressPage.UnknownError,
					this.Localization.SettingsEditBillingAddressPage.Ok);
			}
			else
			{
				await this.DisplayAlert(
					this.Localization.SettingsEditBillingAddressPage.Success,
					this.Localization.FeedbackPage.SuccessMessage,
					this.Localization.SettingsEditBillingAddressPage.Ok);
				// Only the text is cleared on success; the attachment and its labels stay as they
				// were.
				this.TextArea.Text = "";
			}
		}

		protected virtual async void SelectAttachment()
		{
			try
			{
				// Remove is passed as the destructive option only when an attachment exists, so
				// otherwise it isn't offered. The returned button text is then compared with the
				// localized labels below.
				var action = await this.DisplayActionSheet(
					null,
					this.Localization.FeedbackPage.BottomMenu.Cancel,
					this.Attachment == null ? null : this.Localization.FeedbackPage.BottomMenu.Remove,
					this.Localization.FeedbackPage.BottomMenu.TakeImage,
					this.Localization.FeedbackPage.BottomMenu.PickImage,
					this.Localization.FeedbackPage.BottomMenu.PickVideo);
				if (action == this.Localization.FeedbackPage.BottomMenu.PickImage)
				{
					this.Attachment = await CrossMedia.Current.PickPhotoAsync();
					this.AttachmentType = AttachmentTypeEnum.Image;
				}
				if (action == this.Localization.FeedbackPage.BottomMenu.TakeImage)
				{
					this.Attachment = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions()
					{
						PhotoSize = PhotoSize.Medium,
					});
					this.AttachmentType = AttachmentTypeEnum.Image;
				}
				if (action == this.Localization.FeedbackPage.BottomMenu.PickVideo)
				{
					this.Attachment = await CrossMedia.Current.PickVideoAsync();
					this.AttachmentType = AttachmentTypeEnum.Video;
				}
				if (action == this.Localization.FeedbackPage.BottomMenu.TakeVideo)
				{
					this.Attachment = await CrossMedia.Current.TakeVideoAsync(new StoreVideoOptions());
					this.AttachmentType = AttachmentTypeEnum.Video;
				}
				if (action == this.Localization.FeedbackPage.BottomMenu.Remove)
				{
					this.Attachment = null;
					this.AttachmentType = AttachmentTypeEnum.None;
				}
				// Runs after every handled choice so the button and description follow the new
				// AttachmentType.
				this.UpdateUI();
			}
			catch (Exception exception)
			{
				// A cancelled media task ends the method quietly. Other exceptions are caught as
				// well, so UpdateUI is skipped whenever a media call throws.
				if (exception is TaskCanceledException)
				{
					return;
				}
			}
		}

		/// <summary>
		/// Maps AttachmentType to the attach button caption and the description text; it changes
		/// only labels, never Attachment.
		/// </summary>
		protected virtual void UpdateUI()
		{
			switch (this.AttachmentType)
			{
				case AttachmentTypeEnum.None:
					this.AttachButton.Text = this.Localization.FeedbackPage.NoneAttachButtonText;
					this.AttachmentDescription.Text = this.Localization.FeedbackPage.NoneAttachmentDescriptionText;
					break;
				case AttachmentTypeEnum.Image:
					this.AttachButton.Text = this.Localization.FeedbackPage.ImageAttachButtonText;
					this.AttachmentDescription.Text = this.Localization.FeedbackPage.ImageAttachmentDescriptionText;
					break;
				case AttachmentTypeEnum.Video:
					this.AttachButton.Text = this.Localization.FeedbackPage.VideoAttachButtonText;
					this.AttachmentDescription.Text = this.Localization.FeedbackPage.VideoAttachmentDescriptionText;
					break;
			}
		}

		/// <summary>
		/// SendFeedback lowercases a member's name to build the MIME prefix, so renaming a member
		/// changes the content type that is sent.
		/// </summary>
		public enum AttachmentTypeEnum
		{
			None,
			Image,
			Video,
		}
	}
}
