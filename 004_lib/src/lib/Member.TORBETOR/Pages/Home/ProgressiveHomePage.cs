using App.Platform.Ioc;
using App.Platform.MessageBus;
using App.Platform.Properties;
using Member.Base;
using Member.Base.Api.Controllers.Clubs;
using Member.Base.Api.Controllers.Feed;
using Member.Base.Api.Controllers.News;
using Member.Base.Api.Models.FeedContents;
using Member.Base.Api.Models.News.Show;
using Member.Base.Api.Models.Serialize.Feed;
using Member.Base.Clients.Feed;
using Member.Base.ContentProviders;
using Member.Base.Cells;
using Member.Base.Clients;
using Member.Base.Clients.Feed.Enums;
using Member.Base.Clients.Messaging.Interfaces;
using Member.Base.Commands;
using Member.Base.Constants;
using Member.Base.Contracts;
using Member.Base.Messages;
using Member.Base.MessageBus.Messages;
using Member.Base.Models;
using Member.Base.Pages;
using Member.Base.Pages.Announcement;
using Member.Base.Pages.Club;
using Member.Base.Pages.Home;
using Member.Base.Pages.Schedule;
using Member.Base.Pages.Service;
using Member.Base.Pages.ServicePackage;
using Member.Base.Pages.Trainers;
using Member.Base.Pages.Workouts;
using Member.Base.Stores;
using Member.Base.Views;
using Xamarin.Forms;
using Member.Base.Api.Controllers.Membership;
using Member.Base.Pages.Membership;
using Member.Base.Localization;
using SearchStarRating = Member.Base.Views.SearchStarRating;
using App.Platform.Utils;
using Member.Base.Api.Models.Routines.Index;
using Member.Base.Api.Routines.Enums;
using Member.Base.Api.Models.Serialize.Exercise;
using Member.Base.Api.Models.Workouts.Isolated;
using Member.Base.Api.Routines.Session.Request;
using Member.Base.Api.Models.Serialize.RoutineSession;
using Member.Base.Api.Models.Routines.Show;
using Member.Base.Pages.Schedule.Lead;
using Member.Base.Api.Models.Serialize.Club;
using App.Platform.Api;

namespace Member.TORBETOR.Pages.Home
{
    [Provides(typeof(Member.Base.Pages.Home.ProgressiveHomePage))]
    public class ProgressiveHomePage : Member.Base.Pages.Home.ProgressiveHomePage
    {
        protected override bool IsScanButtonEnabled => false;
    }
}
