/*
 * Lists service packages that can be filtered by trainer, building on the shared packages list
 * page. The chosen trainer is held in Trainer. It is set from the trainer filter page, shown on
 * the trainers button and sent as both the trainer and the payee filter in each request. With the
 * progressive bottom bar, locations, trainers and linked clients move into a roller toolbar and
 * the top-bar buttons are dropped.
 */
using App.Platform.Ioc;
using Member.Base.Api.Models.ServicePackages.Index;
using MobileApplicationSection = Member.Base.Api.Models.Serialize.MobileApplicationSection;
using Member.Base.Api.Models.Serialize.Client;
using Member.Base.Api.Models.Serialize.Trainer;
using Member.Base.Commands;
using Member.Base.Pages.Trainers;
using Member.Base.Views;
using Member.Base.Views.BottomToolbars;
using Xamarin.Forms;
using Location = Member.Base.Api.Models.Serialize.Location;

namespace Member.Base.Pages.ServicePackage
{
    [Provides(typeof(ServicePackagesPage))]
    public class ServicePackagesPage : BaseServicePackagesPage
    {
        public Api.Models.Serialize.Trainer.Index Trainer { get; set; }
        public Button ToolbarTrainersButton { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();
            // A change of service category in the bottom toolbar reloads the list.
            BottomToolbar = new ServiceCategoryAndLinkedClientsBottomToolbar(MobileApplicationSection.Section.Products)
            {
                OnServiceCategoryChanged = Reload
            };

            ToolbarLocationsButton = GetToolbarLocationsButton(false);

            ToolbarTrainersButton = new Button
            {
                ClassId = "ToolbarCircleButton",
                Command = new PushNavigationCommand<TrainerFilterPage>(Navigation, page =>
                {
                    // The filter page hands back the chosen trainer; only Trainer is updated here.
                    page.Callback = trainer =>
                    {
                        Trainer = trainer;
                    };
                })
            };

            if (UIConfig.IsProgressiveBottomBar)
            {
                ToolbarLocationsButton = null;
                // The roller toolbar takes the trainers button's command, so the button is set to
                // null only after that is read; the null fields then make SetupToolbar and
                // UpdateView skip it.
                BottomToolbar = new RollersBottomToolbar()
                    .WithLocations(false, Reload)
                    .WithTrainers(ToolbarTrainersButton.Command, () => Trainer)
                    .WithLinkedClients(Reload)
                    .Build();
                ToolbarTrainersButton = null;
            }
        }

        protected override void SetupToolbar()
        {
            if (ToolbarTrainersButton != null)
            {
                ToolbarElements.Add(ToolbarTrainersButton);
            }
            base.SetupToolbar();
        }

        public override void UpdateView()
        {
            if (ToolbarTrainersButton != null)
            {
                // Shows the trainer's initials, or the All text when no trainer is chosen.
                ToolbarTrainersButton.Text = Trainer?.Initials ?? Localization.AllText;
            }
            base.UpdateView();
        }

        protected override Request PrepareRequest()
        {
            var request = base.PrepareRequest();
            // With no trainer, both filters are null.
            request.UnifiedFilters.TrainerAsPayeeId = Trainer?.Id;
            request.UnifiedFilters.TrainerId = Trainer?.Id;

            return request;
        }
    }
}
