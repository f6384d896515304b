/*
 * Shows a confirmation's text in a scrollable area between the club logo and the accept and
 * decline buttons. The button order follows the shared SwapButtons flag. UpdateView chooses the
 * text, so Confirmation must be set before it runs.
 */
namespace Member.Base.Pages.Commitment
{
	using App.Platform;
	using Ioc = App.Platform.Ioc;
	using Member.Base.Api.Models.Serialize.Confirmation;
	using Xamarin.Forms;
	using Static = Member.Base.Api.Models.Serialize.Confirmation.Index.ActualConfirmationTypeEnum;

	[Ioc.Provides(typeof(CommitmentPage))]
	public class CommitmentPage : BaseCommitmentPage
	{
		public Label TextLabel { get; set; }

		protected View TextStackLayout;

		public CommitmentPage() : base() { }

		protected override void SetupControls()
        {
            base.SetupControls();

			this.TextLabel = new Label();

			// The label sits inside a ScrollView, so long text scrolls while the logo and buttons
			// stay in place.
			this.TextStackLayout = new StackLayout()
			{
				StyleClass = new string[] { "StackLayoutStackLayoutText" },
				ClassId = "Text",
				Children =
				{
					new ScrollView()
					{
						StyleId = "TextScrollView",
						Content = this.TextLabel,
					},
				}
			};
        }

		protected override void SetupLayout()
		{
			this.Content = new StackLayout()
			{
				StyleClass = new string[] { "StackLayout" },
				Children =
				{
					this.LogoImage,
					this.TextStackLayout,
					new StackLayout()
					{
						StyleClass = new string[] { "StackLayoutStackLayoutButtons" },
						ClassId = "Buttons",
						Children =
						{
							BaseCommitmentPage.SwapButtons ? this.DeclineButton : this.AcceptButton,
							BaseCommitmentPage.SwapButtons ? this.AcceptButton : this.DeclineButton,
						},
					},
				},
			};
		}

        public override void UpdateView()
        {
			base.UpdateView();
			// For terms and conditions, a locally configured DisplayedText wins; when it is null,
			// the text falls through to the server-supplied Confirmation.Text, as for any other
			// type.
			if (this.Confirmation.ActualConfirmationType == Static.TermsAndConditions)
			{
				var userText = this.Localization.CommitmentPage.DisplayedText;
				if (userText != null)
				{
					this.TextLabel.Text = userText;
					return;
				}
			}
			this.TextLabel.Text = this.Confirmation.Text;
        }
    }
}
