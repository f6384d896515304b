/*
 * Supplies the app's home page: it keeps all behavior of the base ProgressiveHomePage and only
 * turns the scan button off. The Provides attribute marks it as the type given out for the base
 * type, and Application also registers it for HomePage.
 */
using App.Platform.Ioc;
using Member.Base;
using Member.Base.Api.Controllers.Clubs;
using Member.Base.Api.Controllers.Feed;
using Member.Base.Cells;
using Member.Base.Commands;
using Member.Base.Models;
using Member.Base.Pages;
using Member.Base.Pages.Announcement;
using Member.Base.Pages.Club;
using Member.Base.Pages.Home;
using Member.Base.Pages.Schedule;
using Member.Base.Pages.ServicePackage;
using Member.Base.Pages.Trainers;
using Member.Base.Pages.Workouts;
using Member.Base.Views;
using Xamarin.Forms;
using App.Platform.Utils;
using Member.Base.Api.Models.Serialize.Club;
using App.Platform.Api;

namespace Member.TORBETOR.Pages.Home
{
    [Provides(typeof(Member.Base.Pages.Home.ProgressiveHomePage))]
    public class ProgressiveHomePage : Member.Base.Pages.Home.ProgressiveHomePage
    {
        /// <summary>
        /// Overridden to false so the base page does not show its scan button.
        /// </summary>
        protected override bool IsScanButtonEnabled => false;
    }
}
