/*
 * A plain data class holding a title and a body text, both settable strings that stay null until
 * assigned.
 */
using App.Platform.Api;
using App.Platform.Utils;
using Member.Base.Api.Controllers.Media;
using Xamarin.Forms;
using FFImageLoading.Forms;
using App.Platform.Forms.Controls;
using App.Platform.Forms.Pages;

namespace Member.Base.Pages.Tutorial
{
    public class TutorialCarouselPageModel
    {
        public string Title { get; set; }
        public string Text { get; set; }
    }
}
