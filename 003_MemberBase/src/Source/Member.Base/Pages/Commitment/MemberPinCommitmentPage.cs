/*
 * Builds a commitment page that greets the current session user by name, explains the access PIN
 * and shows that PIN, with the inherited accept button relabelled as the next step. The layout
 * assembled in SetupLayout holds on to the PIN label, and UpdateView later fills that label.
 * UpdateView therefore depends on SetupLayout having run first.
 */
using App.Platform.Ioc;
using Xamarin.Forms;

namespace Member.Base.Pages.Commitment
{   
    [Provides(typeof(MemberPinCommitmentPage))]
    public class MemberPinCommitmentPage : BaseCommitmentPage
    {
        public Label MemberPinLabel { get; set; }
        
        protected override void SetupControls()
        {
            base.SetupControls();
            // The relabel applies only when AcceptButton is actually a Button; any other view type
            // keeps its existing text.
            if (AcceptButton is Button button)
            {
                button.Text = Localization.CommitmentPage.Next;
            }
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            var stackLayout = new StackLayout
            {
                StyleClass = new[] { "StackLayout" },
                Children =
                {
                    LogoImage,
                    new StackLayout
                    {
                        StyleClass = new[] { "StackLayout", "StackLayout" },
                        ClassId = "Text",
                        Children =
                        {
                            new Label
                            {
                                 // The user's name is resolved once, while the layout is built, so
                                 // later changes to the session user do not refresh this greeting.
                                 StyleClass = new[] {"StackLayout", "StackLayout", "Label", "Welcome"},
                                 ClassId = "Welcome",
                                 Text = $"{Localization.CommitmentPage.Welcome}\n{Resolver.Resolve<Member.Base.Services.IRuntimeSettingsService>().Session.CurrentUser.Name}"
                            },
                            new Label
                            {

                                ClassId = "Description",
                                Text = Localization.CommitmentPage.SeeAccessPin
                            },
                            new Label
                            {
                                StyleClass = new[] {"StackLayout", "StackLayout", "Label", "MemberPin"},
                                ClassId = "MemberPin",
                                Text = $""
                            }.Assign(out Label memberPinLabel)

                            

                        }


                    },
                    new StackLayout
                    {
                         StyleClass = new[] { "StackLayout", "Buttons" },
                         ClassId = "Buttons",
                         Children =
                         {
                            AcceptButton
                         }
                    }

                }
            };
            // This is the only place MemberPinLabel is assigned. Before SetupLayout runs, the
            // property is null and UpdateView would fail.
            MemberPinLabel = memberPinLabel;
            Content = stackLayout;
        }

        public override void UpdateView()
        {
            base.UpdateView();
            // A confirmation's PIN takes precedence. The session user's PIN is used only when no
            // Confirmation is present.
            if (Confirmation != null)
            {
                MemberPinLabel.Text = $"{Confirmation.AccessPin}";
                return;
            }

            // The PIN is resolved again from the runtime settings on each update rather than
            // cached.
            MemberPinLabel.Text = $"{Resolver.Resolve<Member.Base.Services.IRuntimeSettingsService>().Session.CurrentUser.AccessPin}";
        }
        
    }
}
