/*
 * Declares an app-level settings page that adds nothing of its own; Application registers it in
 * place of the base SettingsPage, so the base behavior is used unchanged.
 */
using App.Platform.Api;
using Member.Base.Api.Controllers.Settings;
using Member.Base.Api.Models.Serialize;
using Member.Base.Api.Models.Serialize.Error;
using Member.Base.Commands;
using Member.Base.Pages.Feedback;
using Member.Base.Pages.Settings;
using Member.Base.Views;
using Member.Base.Api;
using Member.Base.Cells;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;

namespace Member.TORBETOR.Pages.Settings
{
    public class SettingsPage : Member.Base.Pages.Settings.SettingsPage
    {

    }
}
