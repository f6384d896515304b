/*
 * Adds the settings page's Selection section and a LogOut helper. LogOut resolves the platform
 * application from the container, casts it to this app's Application type and calls its LogOut.
 */
using App.Platform;
using App.Platform.Commands.Navigation;
using App.Platform.Forms;
using App.Platform.Forms.Controls;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using Member.Base.Cells;
using Member.Base.Commands;
using Member.Base.Pages.Commitment;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Member.Base.Pages.Settings
{
    public partial class SettingsPage
    {
        public TableSection Selection { get; set; }

        protected void LogOut()
        {
            var app = Resolver.Resolve<App.Platform.Forms.Application>() as Application;

            app.LogOut();
        }
    }
}
