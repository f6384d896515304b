/*
 * Lists the service packages of one trainer, held in Trainer: the page title carries the trainer's
 * first name and each request filters by the trainer's id.
 */
using App.Platform.Ioc;
using Member.Base.Api.Models.ServicePackages.Index;
using Member.Base.Api.Models.Serialize.Trainer;
using Member.Base.Views.BottomToolbars;
using Xamarin.Forms;

namespace Member.Base.Pages.ServicePackage
{
    [Provides(typeof(TrainerServicePackagesPage))]
    public class TrainerServicePackagesPage : BaseServicePackagesPage
    {
        public Show Trainer { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();

            ToolbarLocationsButton = GetToolbarLocationsButton(true);
        }

        public override void UpdateView()
        {
            base.UpdateView();
            if (Trainer != null)
            {
                Title = string.Format(Localization.ServicePackagesPage.PersonalTitle, Trainer.FirstName);
            }
        }

        /// <summary>
        /// Gives outside callers the filtered request that PrepareRequest builds.
        /// </summary>
        public Request MakeRequest()
        {
            return PrepareRequest();
        }

        protected override Request PrepareRequest()
        {
            var request = base.PrepareRequest();
            request.UnifiedFilters.TrainerId = Trainer?.Id;

            return request;
        }

        protected override void SetupLayout()
        {
            // The roller toolbar replaces the locations button before base.SetupLayout runs, so
            // the base layout places it.
            if (UIConfig.IsProgressiveBottomBar)
            {
                ToolbarLocationsButton = null;
                BottomToolbar = new RollersBottomToolbar()
                    .WithLocations(true)
                    .WithLinkedClients()
                    .Build();
            }
            base.SetupLayout();
        }
    }
}
