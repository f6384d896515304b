using App.Platform.Api;
using App.Platform.Controls;
using App.Platform.Controls.React;
using App.Platform.Utils;
using Member.Base.Api.Controllers.Media;
using Member.Base.Api.Models.Platform;
using Member.Base.Controls;
using Xamarin.Forms;
using FFImageLoading.Forms;
using App.Platform.Extensions;
using App.Platform.Forms.Controls;
using App.Platform.Controls.Pan;
using App.Platform.Forms.Pages;

namespace Member.Base.Pages.Tutorial
{
    public class TutorialCarouselPageModel
    {
        public string Title { get; set; }
        public string Text { get; set; }
    }
}
