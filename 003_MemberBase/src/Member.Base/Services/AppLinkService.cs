/*
 * Turns an incoming deep-link URI into in-app navigation. OpenLink matches the link's fragment
 * against a fixed set of route patterns and runs only the first matching branch in a set priority
 * order. That branch records the target page type in Model and, where needed, a Lambda that
 * configures the page once it is created. Some branches first call API controllers to fetch the
 * entity the link names, and set Model only when that entity is found. OpenLastLink then pushes
 * the recorded page onto the detail navigation stack, or swaps the detail to the home page;
 * ParseParams and GetParam turn query-style text into the lookups several branches read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using App.Platform.Api;
using App.Platform.Forms.Pages;
using App.Platform.Forms.Pages.Documents;
using App.Platform.Ioc;
using App.Platform.Providers;
using App.Platform.Services.AppLinkService;
using Member.Base.Api.Controllers;
using Member.Base.Api.Controllers.Media;
using Member.Base.Api.Controllers.Schedule;
using Member.Base.Api.Controllers.Services;
using Member.Base.Api.Controllers.Shop.Products;
using Member.Base.Api.Controllers.Tags;
using Member.Base.Api.Controllers.Users;
using Member.Base.Commands;
using Member.Base.Models.Settings;
using Member.Base.Pages.Announcement;
using Member.Base.Pages.Club;
using Member.Base.Pages.Feedback;
using Member.Base.Pages.Home;
using Member.Base.Pages.Schedule;
using Member.Base.Pages.ServicePackage;
using Member.Base.Pages.Services;
using Member.Base.Pages.Settings;
using Member.Base.Pages.Shop;
using Member.Base.Pages.Stopwatch;
using Member.Base.Pages.Trainers;
using Member.Base.Pages.Workouts;
using NodaTime;
using Xamarin.Forms;
using Application = App.Platform.Forms.Application;
using ContentPage = App.Platform.Forms.Pages.ContentPage;
using ServiceCategory = Member.Base.Api.Models.Serialize.ServiceCategory;
using ContentProviderCategory = Member.Base.Api.Models.Serialize.ContentProviderCategory;
using WorkoutCategory = Member.Base.Api.Models.Serialize.WorkoutCategory;
using AnnouncementCategory = Member.Base.Api.Models.Serialize.AnnouncementCategory;

namespace Member.Base.Services.AppLinkService
{
    /// <summary>
    /// Registered as a singleton provider for IAppLinkService, so the one instance's Model and
    /// Lambda are shared by every OpenLink and OpenLastLink call. OpenLastLink is public and reads
    /// only these stored properties, so it can also be called on its own to repeat the last
    /// resolved navigation.
    /// </summary>
    [Provides(typeof(IAppLinkService), Singleton = true)]
    public class AppLinkService : IAppLinkService
    {
        /// <summary>
        /// Page type chosen by the most recent OpenLink call. It is null when no route resolved,
        /// and in that case OpenLastLink does nothing.
        /// </summary>
        public Type Model { get; private set; }

        /// <summary>
        /// Setup callback handed to the push command and run against the page it creates. It is
        /// null when the target page needs no setup. Each lambda below checks the page's runtime
        /// type before touching it, so a page of another type is left unchanged.
        /// </summary>
        public Action<ContentPage> Lambda { get; private set; }
        
        /// <summary>
        /// Declared async void, so callers cannot await it or observe its errors. The navigation
        /// itself happens only at the end, through OpenLastLink, once every awaited API lookup in
        /// the chosen branch has finished.
        /// </summary>
        public async void OpenLink(Uri link)
        {
            try
            {
                // Both properties are cleared first, so a link that matches nothing, or whose
                // lookup fails, never reopens the page chosen by the previous link.
                Model  = null;
                Lambda = null;

                // Links are handled only when both the RememberMe instance and the auto-login user
                // are present. Otherwise the method returns with Model still null, and nothing
                // opens.
                var rememberMe = RememberMe.InstanceImmediately();
                var user = AutoLoginSettings.Instance().User;
                if (rememberMe == null || user == null)
                    return;
                
                // Every pattern is matched against the fragment only, meaning the part from '#'
                // onward, for example "#/home/schedule?since=...". None of the patterns is
                // anchored at the end, so trailing text is allowed. In this pattern, group 1 is
                // the schedule sub-route. Its alternatives are listed longest first, so
                // "schedule/timeslot" is tried before plain "schedule". Group 2 takes everything
                // after an optional '?'.
                var schedulePattern = Regex.Match(link.Fragment, @"#/home/(schedule/timeslot|schedule/my_schedule|schedule/index|schedule)\??(.*)");
                // Trainer-list route. Group 1 is the service category id.
                var trainersPattern = Regex.Match(link.Fragment, @"#/home/service-categories/overview/([0-9]+)/trainers");
                // Single-trainer route. Group 1 is the category id and group 2 the trainer id.
                // Group 3 is "services", "packages", "communicate" or empty, and group 4 is the
                // query text after '?'. For example,
                // ".../overview/5/trainer/12/packages?package_id=3" gives 5, 12, "packages" and
                // "package_id=3".
                var trainerPattern  =
                    Regex.Match(link.Fragment, @"#/home/service-categories/overview/([0-9]+)/trainer/([0-9]+)/?(services|packages|communicate|)\??(.*)");
                // Category section route. Group 2 names the section; "products/show/" is listed
                // before "products", so the show form wins when both could match. Group 3 is an
                // optional numeric id directly after it, so ".../overview/5/products/show/42"
                // gives "products/show/" and "42".
                var productPattern =
                    Regex.Match(link.Fragment,
                        @"#/home/service-categories/overview/([0-9]+)/(services|service-packages|products/show/|products)([0-9]+)?");
                // Directory route. Group 1 is the sub-route, longest alternative first, and group
                // 2 is a trailing id or empty.
                var directoriesPattern =
                    Regex.Match(link.Fragment, @"#/home/(directories/overview|directories/regions|directories)/?([0-9]+|)");
                // The empty alternative always matches, so any fragment containing
                // "#/home/settings" succeeds here. That includes transaction, profile, billing and
                // product-channel links. Those more specific branches are therefore tested before
                // this one in the chain below. Group 2 is an optional trailing id.
                var settingsPattern = Regex.Match(link.Fragment, @"#/home/settings/?(permissions|notifications|connections|packages|)/?([0-9]+|)");
                // Group 1 is an optional transaction id. When it is empty, the link opens the
                // transaction history list.
                var transactionsPattern = Regex.Match(link.Fragment, @"#/home/settings/transactions/?([0-9]+|)");
                // Matches only the two named profile sub-pages. Any other profile path falls
                // through to the general settings branch.
                var profilePattern = Regex.Match(link.Fragment, @"#/home/settings/profile/(edit|password)");
                // Group 1 is the content provider category id that the shop products page is
                // opened with.
                var productChannels = Regex.Match(link.Fragment, @"#/home/settings/product-channels/overview/([0-9]+)");
                // Because of the empty alternative, a bare "#/home/settings/billing" also matches;
                // it reaches the default case of the billing switch.
                var settingsBilling = Regex.Match(link.Fragment, @"#/home/settings/billing/?(edit|billing-address|shipping-address|)");
                // Workouts route. Group 1 is the sub-route, with longer alternatives listed first.
                // Group 2 is an optional id and group 3 an optional "show".
                var workoutPattern = Regex.Match(link.Fragment, @"#/home/my-development/workouts/?(index/workout/|index/all|index/my|index|)([0-9]+|)/?(show|)");
                // Workout category route. Group 2 is an optional category id, and a group 3 value
                // of "my" asks for private workouts only.
                var workoutCategoryPattern = Regex.Match(link.Fragment, @"#/home/my-development/workout-categories/?(index/edit/|)([0-9]+)?/?(my|)");
                // Group 1 is "overview/" or empty, and group 2 the category id. Group 3 is the
                // sub-route, and group 4 is a trailing id whose meaning depends on group 3. For
                // example, ".../announcement-categories/overview/7/announcements/index/show/19"
                // gives "overview/", "7", "announcements/index/show" and "19".
                var announcementCategoryPattern = Regex.Match(link.Fragment, @"#/home/my-development/announcement-categories/?(overview/|)([0-9]+|)/?(announcements/index/show|announcements|)/?([0-9]+|)");
                // Group 1 is the occurrence id.
                var occurrenceDetailsPage  = Regex.Match(link.Fragment, @"#/home/schedule/occurrences/([0-9]+)");
                // The empty alternative lets this match any fragment containing "#/home". It
                // therefore acts as the catch-all and is the last branch tested.
                var navigationPattern       = Regex.Match(link.Fragment, @"#/home/?(cart|stopwatch|feedback|shop/merchandise|)");
                
                // This branch is tested before the schedule branch because
                // "#/home/schedule/occurrences/9" also satisfies schedulePattern: its "schedule"
                // alternative matches and the rest is absorbed by group 2. Only the first
                // successful branch in this chain runs. If that branch's lookup fails, no later
                // branch is tried and Model stays null.
                if (occurrenceDetailsPage.Success)
                {
                    // The regex guarantees digits, but a number too large for long makes TryParse
                    // fail and leaves the id at 0.
                    long.TryParse(occurrenceDetailsPage.Groups[1].Value, out var occurrence);

                    // The parsed id is captured now and applied only when the push command creates
                    // the page.
                    Lambda = p =>
                    {
                        if (p is OccurrencePage ocp)
                            ocp.ModelId = occurrence;
                    };

                    Model  = typeof(OccurrencePage);
                }
                else if (schedulePattern.Success)
                {
                    // The fixed alternatives in group 1 mean only the four listed values can reach
                    // this switch.
                    switch (schedulePattern.Groups[1].Value)
                    {
                        case "schedule":
                        case "schedule/index":

                            var cleanSchedulePath = link.AbsoluteUri.Replace("/#", "");
                            var cleanScheduleUri  = new Uri(cleanSchedulePath);

                            // Every '?' is removed before the text is split into key/value pairs.
                            var scheduleParams = ParseParams(cleanScheduleUri.Query.Replace("?", ""));

                            // The lambda acts on any BaseSchedulePage the push command creates,
                            // loading it with the parsed parameters.
                            Lambda = p =>
                            {
                                if (p is BaseSchedulePage baseSchedulePage)
                                    baseSchedulePage.LoadWithParams(scheduleParams);
                            };

                            Model = typeof(ClubSchedulePage);

                            break;
                        // The personal schedule page opens with no setup, so Lambda stays null.
                        case "schedule/my_schedule":
                            
                            Model = typeof(MySchedulePage);
                            
                            break;
                        case "schedule/timeslot":
                            // For timeslot links, group 2 already holds the text after '?', so no
                            // URI rewrite is needed here.
                            var @params = schedulePattern.Groups[2].Value;
                            var dict    = ParseParams(@params);

                            // Missing keys come back as empty strings. TryParse then fails and
                            // leaves the id at 0 and since at its default value.
                            var paramTrainerActivityId = GetParam(dict, "trainer_activity_id");
                            var paramSince             = GetParam(dict, "since");

                            long.TryParse(paramTrainerActivityId, out var trainerActivityId);
                            DateTimeOffset.TryParse(paramSince, out var since);

                            // The request window is seven standard days starting at since. A since
                            // of 10:00 on one day gives a till of 10:00 seven days later.
                            var sinceNow = Instant.FromDateTimeOffset(since);
                            var tillNow  = sinceNow.Plus(Duration.FromStandardDays(7));

                            // ClientId is the current linked client's id, or null when no linked
                            // client is selected.
                            var index = await new AppointmentsController().TimeSlotsAsync(new Api.Models.Appointments.TimeSlots.Request
                            {
                                TrainerActivityId = trainerActivityId,
                                Since = sinceNow,
                                Till = tillNow,
                                ClientId = Resolver.Resolve<IRuntimeSettingsService>().LinkedClients.Current?.Id
                            });

                            if (index.StatusCode == StatusCode.OK)
                            {
                                var slots = index.TimeSlots;
                                // The slot must start at exactly the same Instant as since. A link
                                // whose since differs from every slot start finds nothing, and
                                // Model stays null.
                                var slot  = slots.FirstOrDefault(x => x.Since == sinceNow);

                                if (slot != null)
                                {
                                    Lambda = p =>
                                    {
                                        if (p is BookTimeslotPage btP)
                                            btP.TimeSlot = slot;
                                    };

                                    Model = typeof(BookTimeslotPage);
                                }
                            }

                            break;
                    }
                }
                
                else if(trainersPattern.Success)
                {
                    // Nothing is passed through Lambda here. Instead, the category is written into
                    // the shared runtime settings before navigation, and Lambda stays null.
                    long.TryParse(trainersPattern.Groups[1].Value, out var id);
                    
                    // Only Id is filled in; the other fields of the category index keep their
                    // defaults.
                    var serviceCategory = new ServiceCategory.Index {Id = id};
                    Resolver.Resolve<IRuntimeSettingsService>().ServiceCategories.Current =
                        serviceCategory;
                    Model = typeof(TrainersPage);
                }
                else if(trainerPattern.Success)
                {
                    long.TryParse(trainerPattern.Groups[1].Value, out var id1);
                    long.TryParse(trainerPattern.Groups[2].Value, out var trainerId);

                    // The query text is read only by the "services" and "packages" cases below.
                    var query = trainerPattern.Groups[4].Value;
                    var dic = ParseParams(query);

                    var serviceCategory = new ServiceCategory.Index {Id = id1};
                    Resolver.Resolve<IRuntimeSettingsService>().ServiceCategories.Current =
                        serviceCategory;

                    // An empty prefix means the link points at the trainer profile itself.
                    var prefix = trainerPattern.Groups[3].Value;

                    // The profile page needs only the trainer id, so no API call is made on this
                    // path.
                    if(string.IsNullOrEmpty(prefix))
                    {
                        Lambda = page =>
                        {
                            if(page is TrainerPage trP)
                            {
                                trP.ModelId = trainerId;
                            }
                        };

                        Model = typeof(TrainerPage);
                    }
                    else
                    {
                        // Every sub-page needs the full trainer object. It is fetched once here
                        // and captured by the lambdas below. A non-OK status leaves Model null.
                        var show = await new TrainersController().ShowAsync(trainerId);

                        if(show.StatusCode == StatusCode.OK)
                        {
                            switch(prefix)
                            {
                                case "communicate":

                                    Lambda = page =>
                                    {
                                        if(page is FeedbackPage fP)
                                        {
                                            fP.Trainer = show.Trainer;
                                        }
                                    };

                                    Model = typeof(FeedbackPage);

                                    break;
                                case "services":

                                    // Only a bare services link is routed. When the link carries
                                    // query text, no case sets Model, so nothing opens.
                                    if(string.IsNullOrEmpty(query))
                                    {
                                        Lambda = page =>
                                        {
                                            if(page is TrainerActivitiesPage taP)
                                            {
                                                taP.Trainer = show.Trainer;
                                            }
                                        };

                                        Model = typeof(TrainerActivitiesPage);
                                    }

                                    break;
                                case "packages":
                                    // A missing or non-numeric package_id gives 0, which selects
                                    // the trainer's package list instead of one package.
                                    long.TryParse(GetParam(dic, "package_id"), out var packageId);

                                    if(packageId == 0)
                                    {
                                        Lambda = page =>
                                        {
                                            if(page is TrainerServicePackagesPage tsPP)
                                            {
                                                tsPP.Trainer = show.Trainer;
                                            }
                                        };

                                        Model = typeof(TrainerServicePackagesPage);
                                    }
                                    else
                                    {
                                        // The trainer's packages are requested, sorted by
                                        // position, and the requested id is then searched for in
                                        // the returned list.
                                        var @params = new Api.Models.ServicePackages.Index.Request
                                        {
                                            UnifiedFilters = new Api.Models.ServicePackages.Index.Request.UnifiedFiltersHash
                                            {
                                                TrainerId = trainerId
                                            },
                                            UnifiedSorting = new Api.Models.ServicePackages.Index.Request.UnifiedSortingHash
                                            {
                                                Position = true
                                            }

                                        };

                                        var result = await new ServicePackagesController().IndexAsync(@params);

                                        if(result.StatusCode == StatusCode.OK)
                                        {
                                            var model = result.ServicePackages.FirstOrDefault(x => x.Id == packageId);

                                            if(model != null)
                                            {
                                                // Subscribed is compared with true, so only an
                                                // explicit true opens the client's own package list.
                                                // False or null opens the package detail, which is
                                                // passed the package id and its Subscribable flag.
                                                if(model.Subscribed == true)
                                                {
                                                    Model = typeof(ClientServicePackagesPage);
                                                }
                                                else
                                                {
                                                    Lambda = page =>
                                                    {
                                                        if(page is ServicePackagePage spP)
                                                        {
                                                            spP.ModelId      = model.Id;
                                                            spP.Subscribable = model.Subscribable;
                                                        }
                                                    };

                                                    Model = typeof(ServicePackagePage);
                                                }
                                            }
                                        }
                                    }

                                    break;
                            }
                        }
                    }
                }
                else if (productPattern.Success)
                {
                    // Group 1 is the category id and group 2 the section prefix.
                    long.TryParse(productPattern.Groups[1].Value, out var id2);
                    var prefix = productPattern.Groups[2].Value;
                    
                    // As in the trainer branches, the category goes into the shared runtime
                    // settings rather than through the page lambda.
                    var serviceCategory = new ServiceCategory.Index { Id = id2 };
                    Resolver.Resolve<IRuntimeSettingsService>().ServiceCategories.Current =
                        serviceCategory;

                    // An empty lambda is set by default; only the product-show case replaces it.
                    // The "products" prefix matches no case below, so for it Model stays null.
                    Lambda = page =>
                    {
                        
                    };
                    
                    switch (prefix)
                    {
                        case "services":
                            Model = typeof(ServicesPage);
                            break;
                        case "service-packages":
                            Model = typeof(ServicePackagesPage);
                            break;
                        case "products/show/":
                            // Group 3 is the product id. If it is absent, the id parses as 0.
                            long.TryParse(productPattern.Groups[3].Value, out var productId);

                            // The request filters only on Inactive = false and not on the
                            // category. The product is then searched for by id in whatever list
                            // comes back.
                            var result = await new ContentProviderProductsController().IndexAsync(new Api.Models.ContentProviderProducts.Index.Request
                            {
                                UnifiedFilters = new Api.Models.ContentProviderProducts.Index.Request.UnifiedFiltersHash
                                {
                                    Inactive = false
                                }
                            });
                            
                            if (result.StatusCode == StatusCode.OK)
                            {
                                var product = result.ContentProviderProducts.FirstOrDefault(x => x.Id == productId);
                                
                                if(product != null)
                                {
                                    Lambda = page =>
                                    {
                                        if(page is ShopProductDetailPage shPP)
                                        {
                                            // The selected product and a blank category are
                                            // written into BaseShopPage.ShopIntent, and that same
                                            // intent object is handed to the page. This happens
                                            // when the page is created, not when the link is
                                            // parsed.
                                            BaseShopPage.ShopIntent.SelectedItem =
                                                product;
                                            BaseShopPage.ShopIntent.SelectedCategory =
                                                new ContentProviderCategory.Index();
                                            shPP.SetIntent(BaseShopPage.ShopIntent);
                                        }
                                    };
                                    
                                    Model = typeof(ShopProductDetailPage);
                                }
                            }
                            
                            break;
                    }
                }
                
                else if(directoriesPattern.Success)
                {
                    // "directories/overview" and "directories/regions" are listed before
                    // "directories", so the longer forms win.
                    var prefix = directoriesPattern.Groups[1].Value;

                    switch(prefix)
                    {
                       case "directories/overview":
                            // Group 2 is the directory id, or 0 when it is absent.
                            long.TryParse(directoriesPattern.Groups[2].Value, out var directoryId);

                            // The show call must succeed. The directory it returns becomes the
                            // selected club in the page's intent.
                            var result = await new DirectoriesController().ShowAsync(directoryId);

                            if(result.StatusCode == StatusCode.OK)
                            {
                                Lambda = page =>
                                {
                                    if(page is DirectoryClubDetails dPD)
                                    {
                                        dPD.SetIntent(new ClubDirectoryIntent {SelectedClub = result.Directory});
                                    }
                                };

                                Model = typeof(DirectoryClubDetails);
                            }
                            
                            break;
                       case "directories/regions":
                            
                            Model = typeof(DirectoryRegionsPage);
                            
                           break;
                       case "directories":
                            // The club list opens with a fresh, empty ClubDirectoryIntent.
                            Lambda = p =>
                            {
                                if(p is DirectoryClubsPage dCP)
                                {
                                    dCP.SetIntent(new ClubDirectoryIntent());
                                }
                            };

                            Model = typeof(DirectoryClubsPage);
                           break;
                    }
                }
                else if(transactionsPattern.Success)
                {
                    // A missing id gives 0, which opens the full transaction history instead of
                    // one receipt.
                    long.TryParse(transactionsPattern.Groups[1].Value, out var transactionId);
                    
                    if(transactionId == 0)
                    {
                        Lambda = p =>
                        {
                            if(p is TransactionsHistoryPage thP)
                            {
                                thP.SetIntent(new EmptyIntent());
                            }
                        };

                        Model = typeof(TransactionsHistoryPage);
                    }
                    else
                    {
                        // Requests the first 100 transactions with the Income filter set to false.
                        // Since is today's local date minus one year and Till is today's local
                        // date. The id is searched for only within that page of results, so a
                        // transaction outside it is not found and nothing opens.
                        var result = await new TransactionsController().MoneyAsync(new Api.Models.Transactions.Money.Request
                        {
                            Limit = new Api.Models.Transactions.Money.Request.LimitHash
                            {
                                Start = 0,
                                Count = 100
                            },
                            UnifiedFilters = new Api.Models.Transactions.Money.Request.UnifiedFiltersHash
                            {
                                Since = new LocalDate(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).PlusYears(-1),
                                Till  = new LocalDate(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day),
                                Income = false
                            }
                        });

                        if (result.StatusCode == StatusCode.OK)
                        {
                            var transaction = result.Data.FirstOrDefault(x => x.Id == transactionId);

                            if(transaction != null)
                            {
                                // The preview page is opened on the transaction's receipt URL.
                                Lambda = p =>
                                {
                                    if(p is PreviewPage pP)
                                    {
                                        pP.SetIntent(
                                            new PreviewPageIntent
                                            {
                                                Url = transaction.ReceiptUrl
                                            });
                                    }
                                };

                                Model = typeof(PreviewPage);
                            }
                        }
                    }


                }
                else if(profilePattern.Success)
                {
                    // Group 1 can only be "edit" or "password", because the pattern requires one
                    // of them.
                    var prefix = profilePattern.Groups[1].Value;

                    switch(prefix)
                    {
                        case "edit":
                            Lambda = p =>
                            {
                                if(p is SettingsProfilePage spP)
                                {
                                    spP.SetIntent(new EmptyIntent());
                                }
                            };

                            Model = typeof(SettingsProfilePage);
                            break;
                        case "password":
                            
                            Model = typeof(SettingsChangePasswordPage);
                            
                            break;
                    }
                }
                else if(settingsBilling.Success)
                {
                    // An empty prefix falls to the default case, which sets the page up the same
                    // way as "edit".
                    var prefix = settingsBilling.Groups[1].Value;

                    switch(prefix)
                    {
                        case "edit":

                            Lambda = p =>
                            {
                                if(p is SettingsBillingPage sbP)
                                {
                                    sbP.SetIntent(new EmptyIntent());
                                }
                            };

                            Model = typeof(SettingsBillingPage);

                            break;
                        case "billing-address":

                            Lambda = p =>
                            {
                                if(p is SettingsEditBillingAddressPage sebAP)
                                {
                                    // The billing and shipping cases open the same page type; the
                                    // intent's Type decides which address is edited.
                                    sebAP.SetIntent(new EditBillingAddressIntent {Type = EditBillingAddressIntentType.Billing});
                                }
                            };

                            Model = typeof(SettingsEditBillingAddressPage);

                            break;

                        case "shipping-address":

                            Lambda = p =>
                            {
                                if(p is SettingsEditBillingAddressPage sebAP)
                                {
                                    sebAP.SetIntent(new EditBillingAddressIntent {Type = EditBillingAddressIntentType.Shipping});
                                }
                            };

                            Model = typeof(SettingsEditBillingAddressPage);

                            break;
                        // Reached by the bare billing link because of the pattern's empty
                        // alternative.
                        default:
                            Lambda = p =>
                            {
                                if(p is SettingsBillingPage sbP)
                                {
                                    sbP.SetIntent(new EmptyIntent());
                                }
                            };

                            Model = typeof(SettingsBillingPage);
                            break;
                    }
                }
                else if(productChannels.Success)
                {
                    // The id becomes the selected category in the shared shop intent when the
                    // products page is created.
                    long.TryParse(productChannels.Groups[1].Value, out var id);

                    Lambda = page =>
                    {
                        if(page is ShopProductsPage shPP)
                        {
                            // The intent's category is replaced by one holding only the id; its
                            // other fields keep their defaults.
                            BaseShopPage.ShopIntent.SelectedCategory =
                                new ContentProviderCategory.Index
                                {
                                    Id = id
                                };
                            shPP.SetIntent(BaseShopPage.ShopIntent);
                        }
                    };

                    Model = typeof(ShopProductsPage);
                }
                else if(settingsPattern.Success)
                {
                    // Group 1 is empty for a bare settings link and for any settings sub-path not
                    // named in the pattern, and both reach the default case.
                    var prefix = settingsPattern.Groups[1].Value;

                    switch(prefix)
                    {
                        // "connections" and "notifications" open the same preferences page with
                        // identical setup.
                        case "connections":

                            Lambda = p =>
                            {
                                if(p is SettingsPreferencesPage pP)
                                {
                                    pP.SetIntent(new EmptyIntent());
                                }
                            };

                            Model = typeof(SettingsPreferencesPage);

                            break;
                        case "notifications":

                            Lambda = p =>
                            {
                                if(p is SettingsPreferencesPage pP)
                                {
                                    pP.SetIntent(new EmptyIntent());
                                }
                            };

                            Model = typeof(SettingsPreferencesPage);

                            break;
                        case "permissions":
                            
                            Lambda = p =>
                            {
                                if(p is SettingsPermissionsPage pP)
                                {
                                    pP.SetIntent(new EmptyIntent());
                                }
                            };

                            Model = typeof(SettingsPermissionsPage);

                            break;
                        // Group 2 selects between one client package and the list.
                        case "packages":

                            // A non-zero id opens that client package; 0, which also covers an
                            // absent id, opens the list.
                            long.TryParse(settingsPattern.Groups[2].Value, out var packageId);

                            if(packageId != 0)
                            {
                                Lambda = p =>
                                {
                                    if(p is ClientServicePackagePage ctpP)
                                    {
                                        ctpP.ModelId = packageId;
                                    }
                                };

                                Model = typeof(ClientServicePackagePage);
                            }
                            else
                            {
                                Model = typeof(ClientServicePackagesPage);
                            }

                            break;
                        // Covers the empty prefix, so "#/home/settings" and any unlisted sub-path
                        // such as "#/home/settings/other" open the main settings page.
                        default:
                            Model = typeof(SettingsPage);
                            break;
                    }
                }
                else if(workoutPattern.Success)
                {
                    // "index/workout/" is listed before "index" in the pattern, so a workout link
                    // keeps its full prefix here.
                    var prefix = workoutPattern.Groups[1].Value;

                    switch(prefix)
                    {
                        case "index/workout/":
                            long.TryParse(workoutPattern.Groups[2].Value, out var workoutId);

                            // All workouts are requested with empty filters, sorted by title, and
                            // the requested id is then searched for in the result.
                            var @params = new Api.Models.Workouts.Index.Request
                            {
                                UnifiedFilters = new Api.Models.Workouts.Index.Request.UnifiedFiltersHash(),
                                UnifiedSorting = new Api.Models.Workouts.Index.Request.UnifiedSortingHash
                                {
                                    Title = true
                                }
                            };

                            var result = await new WorkoutsController().IndexAsync(@params);

                            if(result.StatusCode == StatusCode.OK)
                            {
                                var workout = result.Workouts.FirstOrDefault(x => x.Id == workoutId);

                                // Video workouts open the video page with only the workout id.
                                // Every other item type opens the landing page with the whole
                                // workout model.
                                if(workout.ItemType == Api.Models.Serialize.Workout.Index.ItemTypeEnum.Video)
                                {
                                    Lambda = page =>
                                    {
                                        if(page is VideoWorkoutPage vwP)
                                        {
                                            vwP.SetIntent(new PreviewExercisesPage.IntentType
                                            {
                                                WorkoutId = workout.Id
                                            });
                                        }
                                    };

                                    Model = typeof(VideoWorkoutPage);
                                }
                                else
                                {
                                    Lambda = page =>
                                    {
                                        if(page is WorkoutLandingPage wlP)
                                        {
                                            wlP.Model = workout;
                                        }
                                    };

                                    Model = typeof(WorkoutLandingPage);
                                }
                            }

                            break;
                        // The private-only flag and an empty category are set when the created
                        // page is an EscapeWorkoutsPage.
                        case "index/my":

                            Lambda = page =>
                            {
                                if(page is EscapeWorkoutsPage ePC)
                                {
                                    ePC.ShowPrivateWorkoutsOnly = true;
                                    ePC.SetIntent(new WorkoutCategory.Index());
                                }
                            };

                            Model = typeof(WorkoutsPage);

                            break;
                        // Covers "", "index" and "index/all". All of them open the workout
                        // categories page for the current club.
                        default:
                            
                            Lambda = page =>
                            {
                                if(page is WorkoutCategoriesPage wCP)
                                {
                                    // The club id is read from the session's current club settings
                                    // when the page is created, and the title from that page's own
                                    // localization.
                                    wCP.SetIntent(new Api.Models.Serialize.Club.Lookup
                                    {
                                        Id = Resolver.Resolve<IRuntimeSettingsService>().Session
                                                                 .CurrentClubSettings.Id,
                                        Title = wCP.Localization.WorkoutsPage.Title
                                    });
                                }
                            };

                            Model = typeof(WorkoutCategoriesPage);

                            break;
                    }
                }
                else if(workoutCategoryPattern.Success)
                {
                    // A missing category id gives 0, which opens the categories page instead of
                    // one category.
                    long.TryParse(workoutCategoryPattern.Groups[2].Value, out var categoryId);

                    if(categoryId == 0)
                    {
                        Lambda = page =>
                        {
                            if(page is WorkoutCategoriesPage wcP)
                            {
                                wcP.SetIntent(new Api.Models.Serialize.Club.Lookup
                                {
                                    Id = Resolver.Resolve<IRuntimeSettingsService>().Session
                                                             .CurrentClubSettings.Id,
                                    Title = wcP.Localization.WorkoutsPage.Title
                                });
                            }
                        };

                        Model = typeof(WorkoutCategoriesPage);
                    }
                    else
                    {
                        // A group 3 value of "my" limits the list to private workouts; any other
                        // value shows all workouts in the category.
                        var filter = workoutCategoryPattern.Groups[3].Value;

                        Lambda = page =>
                        {
                            if(page is EscapeWorkoutsPage ePP)
                            {
                                ePP.ShowPrivateWorkoutsOnly = filter == "my";
                                ePP.SetIntent(new WorkoutCategory.Index
                                {
                                    Id = categoryId
                                });
                            }
                        };

                        Model = typeof(WorkoutsPage);
                    }
                }
                else if(announcementCategoryPattern.Success)
                {
                    // "overview/" introduces a category-specific link. Every other prefix,
                    // including empty, opens the categories list.
                    var prefix = announcementCategoryPattern.Groups[1].Value;

                    switch(prefix)
                    {
                        case "overview/":
                            long.TryParse(announcementCategoryPattern.Groups[2].Value, out var categoryId);

                            // Group 3 chooses between a single announcement and a category
                            // listing. An empty group 3 matches no case, so Model stays null.
                            var thirdsPrefix = announcementCategoryPattern.Groups[3].Value;

                            switch(thirdsPrefix)
                            {
                                case "announcements/index/show":
                                    // On this path, group 4 is the announcement id.
                                    long.TryParse(announcementCategoryPattern.Groups[4].Value, out var announcementId);
                                    // Announcements are requested for the one category, and the
                                    // announcement id is then searched for in the result.
                                    var @params = new Api.Models.Announcements.Index.Request
                                    {
                                        UnifiedFilters = new Api.Models.Announcements.Index.Request.UnifiedFiltersHash
                                        {
                                            CategoryIds = categoryId
                                        }
                                    };

                                    var result = await new AnnouncementsController().IndexAsync(@params);

                                    if (result.StatusCode == StatusCode.OK)
                                    {
                                        var model = result.Announcements.FirstOrDefault(x => x.Id == announcementId);
                                    
                                        if (model != null)
                                        {
                                            
                                            // Text announcements open in-app with the list model.
                                            // Every other kind needs a second Show call to get its
                                            // name and URL, and is opened in the preview page.
                                            switch (model.Kind)
                                            {
                                                case Api.Models.Serialize.Announcement.Index.KindEnum.Text:
                                                    Lambda = page =>
                                                    {
                                                        if(page is AnnouncementPage aP)
                                                        {
                                                            aP.SetIntent(model);
                                                        }
                                                    };

                                                    Model = typeof(AnnouncementPage);
                                                    break;
                                                default:
                                                    
                                                    var response = await new AnnouncementsController().ShowAsync(model.Id);
                                                
                                                    Member.Base.Api.Models.Serialize.Announcement.Show show = null;
                                                
                                                    if (response.StatusCode == StatusCode.OK)
                                                    {
                                                        show = response.Announcement;
                                                        // Announcement.Show.Save is called with the fetched
                                                        // detail before the preview intent is built.
                                                        Member.Base.Api.Models.Serialize.Announcement.Show.Save(show);
                                                    
                                                        // AllowPDFSharing comes from the resolved API
                                                        // configuration, so the preview follows the app-wide
                                                        // setting.
                                                        var intent = new PreviewPageIntent
                                                        {
                                                            Title = show?.Name,
                                                            Url   = show?.Url,
                                                            AllowPDFSharing = Resolver.Resolve<Api.Configuration>().AllowPDFSharing
                                                        };

                                                        Lambda = page =>
                                                        {
                                                            if(page is PreviewPage pP)
                                                            {
                                                                pP.SetIntent(intent);
                                                            }
                                                        };

                                                        Model = typeof(PreviewPage);
                                                    }
                                                
                                                    break;
                                            }
                                        }
                                    }
                                    
                                    break;
                                case "announcements":
                            
                                    // On this path, group 4 is a tag id. An absent tag id gives 0,
                                    // which opens the category page without tag selection.
                                    long.TryParse(announcementCategoryPattern.Groups[4].Value, out var tagId);

                                    if (tagId == 0)
                                    {

                                        // Enabled, non-overall categories are requested, sorted by
                                        // priority, and the category from the link is searched for
                                        // in the result.
                                        var response = await new AnnouncementCategoriesController().IndexAsync(new Api.Models.AnnouncementCategories.Index.Request
                                        {
                                            UnifiedFilters = new Api.Models.AnnouncementCategories.Index.Request.UnifiedFiltersHash
                                            {
                                                IsOverallCategory = false,
                                                Disabled = false
                                            },
                                            UnifiedSorting = new Api.Models.AnnouncementCategories.Index.Request.UnifiedSortingHash
                                            {
                                                Priority = true
                                            }
                                        });

                                        if (response.StatusCode == StatusCode.OK)
                                        {
                                            var category = response.AnnouncementCategories.FirstOrDefault(x => x.Id == categoryId);
                                            // The lambda acts when the created page is an
                                            // EscapeAnnouncementCategoryPage, passing it the
                                            // category that was found.
                                            Lambda = page =>
                                            {
                                                if(page is EscapeAnnouncementCategoryPage eACP)
                                                {
                                                    eACP.SetIntent(category);
                                                }
                                            };
                                
                                            Model = typeof(AnnouncementCategoryPage);
                                        }
                                    }
                                    else
                                    {
                                        // The category's tags are requested, sorted by name.
                                        var tagsParams = new Api.Models.Tags.Index.Request
                                        {
                                            UnifiedFilters = new Api.Models.Tags.Index.Request.UnifiedFiltersHash
                                            {
                                                AnnouncementCategoryId = categoryId
                                            },
                                            UnifiedSorting = new Api.Models.Tags.Index.Request.UnifiedSortingHash
                                            {
                                                Name = true
                                            }


                                        };

                                        var tagsResult = await new TagsController().IndexAsync(tagsParams);
                                
                                        if(tagsResult.StatusCode == StatusCode.OK)
                                        {
                                            // Tags are grouped by Name. Each CombinedTag keeps the
                                            // image URL of the first tag with that name and
                                            // collects every tag sharing it. Tags A(1), B(2) and
                                            // A(3) become A holding ids 1 and 3, and B holding id
                                            // 2.
                                            var temp  = new List<Api.Tags.CombinedTag>();
                                            foreach (var tag in tagsResult.Tags)
                                            {
                                                var existTag =
                                                    temp.Find(x => x.Name == tag.Name);
                                                if(existTag == null)
                                                {
                                                    existTag = new Api.Tags.CombinedTag
                                                    {
                                                        Name = tag.Name,
                                                        TagImageUrl = tag.TagImageUrl,
                                                        All  = new List<Api.Models.Serialize.Tag.Index>()
                                                    };
                                                    temp.Add(existTag);
                                                }
                                                existTag.All.Add(tag);
                                            }

                                            // The shared tag list is replaced with the grouped
                                            // tags. The current tag then becomes the group
                                            // containing tagId, or null when no group does.
                                            Resolver.Resolve<IRuntimeSettingsService>().Tags
                                                    .SetTags(temp);
                                            var all = Resolver.Resolve<IRuntimeSettingsService>().Tags.All;
                                            Resolver.Resolve<IRuntimeSettingsService>().Tags.Current =
                                                all.FirstOrDefault(x => x.All.Select(s => s.Id).Contains(tagId));
                                            Lambda = page =>
                                            {
                                                if(page is AnnouncementsPage aP)
                                                {
                                                    aP.SetIntent(new AnnouncementCategory.Index
                                                    {
                                                        Id = categoryId
                                                    });
                                                }
                                            };
                                            Model = typeof(AnnouncementsPage);
                                        }
                                    }
                            
                                    break;
                            }
                            
                            break;
                        // An empty prefix opens the categories list, passing a club lookup with Id
                        // -1.
                        default:
                            
                            Lambda = page =>
                            {
                                if(page is AnnouncementCategoriesPage aCP)
                                {
                                    aCP.SetIntent(new Api.Models.Serialize.Club.Lookup
                                    {
                                        Id = -1
                                    });
                                }
                            };
                            
                            Model = typeof(AnnouncementCategoriesPage);
                            
                            break;
                    }
                }
                else if(navigationPattern.Success)
                {
                    // An empty group 1 here means no earlier pattern claimed the "#/home" link.
                    var prefix = navigationPattern.Groups[1].Value;

                    switch(prefix)
                    {
                        case "cart":
                            Lambda = page =>
                            {
                                if(page is CartPage cP)
                                {
                                    cP.SetIntent(new ShopIntent());
                                }
                            };

                            Model = typeof(CartPage);
                            break;
                        case "shop/merchandise":
                            Lambda = page =>
                            {
                                if(page is ShopCategoriesPage sCP)
                                {
                                    sCP.Type = Api.Models.ContentProviderCategories.Index.Request.UnifiedFiltersHash
                                                    .TypeEnum.Merchandise;
                                    sCP.SetIntent(BaseShopPage.ShopIntent);
                                }
                            };

                            Model = typeof(ShopCategoriesPage);
                            break;
                        case "stopwatch":
                            Model = typeof(StopwatchPage);
                            break;
                        case "feedback":
                            Model = typeof(FeedbackPage);
                            break;
                        // Catch-all: any "#/home" link not handled by an earlier branch, or by a
                        // case above, opens the home page.
                        default:
                            Model = typeof(HomePage);
                            break;
                    }
                 }

                // Called only after the chosen branch has finished its lookups, so Model and
                // Lambda are final by this point.
                OpenLastLink();
            }
            catch(Exception ex)
            {
                // Any exception, from a malformed URI to a failed request, is logged with its
                // message and not rethrown. OpenLastLink is skipped in that case.
                Resolver.Resolve<ILoggingServiceProvider>()
                        .Error(ex.Message, ex);
            }            
        }

        /// <summary>
        /// Does nothing unless Model is set. It also requires the app's main page to be a
        /// MasterDetailPage whose detail is a NavigationPage; otherwise it returns silently.
        /// </summary>
        public void OpenLastLink()
        {
            if (Model != null)
            {
                var mdp      = Application.Instance.MainPage as MasterDetailPage;
                var navPage  = mdp?.Detail as Xamarin.Forms.NavigationPage;
                
                if (navPage != null)
                {
                    // The home page replaces the detail page and gets no lambda. Every other page
                    // is pushed onto the detail's navigation stack together with Lambda, which may
                    // be null.
                    if (Model == typeof(HomePage))
                    {
                        new DetailNavigationCommand<ContentPage>(Model, null).ExecuteWithType(null);
                    }
                    else
                    {
                        new PushNavigationCommand<ContentPage>(Model, navPage.Navigation, Lambda).ExecuteWithType(null);
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns an empty string for a missing key. The callers' TryParse calls turn that into 0.
        /// </summary>
        private string GetParam(Dictionary<string, string> dictionary, string key)
        {
            return (dictionary.ContainsKey(key)) ? dictionary[key] : string.Empty;
        }
        
        /// <summary>
        /// Splits on '&amp;' and then on '=', with no URL decoding. A pair without '=' maps to an
        /// empty value, and text after a second '=' is dropped. "a=1&amp;b&amp;a=2&amp;c=x=y" gives
        /// a:"1", b:"" and c:"x". Null or empty input returns an empty dictionary.
        /// </summary>
        private Dictionary<string, string> ParseParams(string query)
        {
            var dictionary = new Dictionary<string, string>();

            if (!string.IsNullOrEmpty(query))
            {
                var querys = query.Split('&');

                foreach (var q in querys)
                {
                    var paramData = q.Split('=');
                    
                    // The first occurrence of a key wins, and later duplicates are ignored rather
                    // than throwing on Add.
                    if (!dictionary.ContainsKey(paramData[0]))
                    {
                        dictionary.Add(paramData[0], paramData.Length > 1 ? paramData[1] : string.Empty);
                    }
                }
            }

            return dictionary;
        }
    }
}
