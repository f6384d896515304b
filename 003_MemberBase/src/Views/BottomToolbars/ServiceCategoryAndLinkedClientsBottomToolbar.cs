/*
 * Adds a left button to the linked-clients bottom toolbar that opens a submenu of the service
 * categories configured for one app section. Choosing a category stores it as the current service
 * category in the runtime settings and then runs OnServiceCategoryChanged. For the Classes and
 * Products sections the submenu also gets a navigation entry to a related page.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Member.Base.Api.Models.Serialize.MobileApplicationSection;
using ServiceCategory = Member.Base.Api.Models.Serialize.ServiceCategory;
using Member.Base.Pages.Schedule;
using Member.Base.Pages.ServicePackage;
using Member.Base.Commands;
using Member.Base.Services;

namespace Member.Base.Views.BottomToolbars
{
    public class ServiceCategoryAndLinkedClientsBottomToolbar : LinkedClientsBottomToolbar
    {

        protected List<ServiceCategory.Index> serviceCategories;
        protected Section section;

        public Action OnServiceCategoryChanged;

        public ServiceCategoryAndLinkedClientsBottomToolbar(Section section) : base(null, null)
        {
            this.section = section;

            // Uses the first configured section equal to the given one. The result is null if no
            // section matches or it has no categories.
            serviceCategories = App.Platform.Ioc.Resolver.Resolve<IRuntimeSettingsService>().AppSettings.Sections
                                   ?.FirstOrDefault(x => x.Section == section)?.ServiceCategories;

            LeftButton.Command = new Command(ShowServiceCategoriesPopup);
            // The button is shown only when there are at least two categories. A null list
            // compares as false and hides it.
            LeftButton.IsVisible = serviceCategories?.Count > 1;
            LeftButton.StyleId = "Service Category BottomToolbar Button";
        }

        protected async void ShowServiceCategoriesPopup()
        {
            // The list is used without a null check. The popup is opened only from LeftButton,
            // which is visible only when the list has at least two items.
            var entries = serviceCategories.Select(x =>
            {
                return new Submenu.SubmenuItem()
                {
                    Title = x.NameInMemberApp,
                    Command = new Command(() =>
                    {
                        ServiceCategoryChanged(x);
                    })
                };
            }).ToList();

			// The extra entries come after the categories and navigate instead of changing the
			// category.
			if (section == Section.Classes)
					entries.Add(new Submenu.SubmenuItem()
						{ 
						Title = App.Platform.Ioc.Resolver.Resolve<Localization>().SchedulePage.MyScheduleTitle, 
						Command = new DetailNavigationCommand<MySchedulePage>()
				});

            if (section == Section.Products)
            {
                entries.Add(new Submenu.SubmenuItem()
                {
                    Title = App.Platform.Ioc.Resolver.Resolve<Localization>().ClientServicePackagesPage.Title,
                    Command = new DetailNavigationCommand<ClientServicePackagesPage>()
                });
            }
            await new Submenu() { Title = "", Entries = entries }.ShowAsync();
        }

        protected void ServiceCategoryChanged(ServiceCategory.Index serviceCategory)
        {
            // The choice is stored in the shared settings before listeners run, so they read the
            // new value.
            App.Platform.Ioc.Resolver.Resolve<IRuntimeSettingsService>().ServiceCategories.Current = serviceCategory;

            if (OnServiceCategoryChanged != null)
                OnServiceCategoryChanged();
        }

    }
}
