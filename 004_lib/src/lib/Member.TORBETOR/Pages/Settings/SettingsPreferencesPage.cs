/*
 * Empty subclass of the base preferences page, registered by Application in its place.
 */
using Member.Base.Api.Controllers.Settings;
using Member.Base.Api.Models.Serialize;
using Member.Base.Cells;
using Member.Base.Pages.Settings;

namespace Member.TORBETOR.Pages.Settings
{
    public class SettingsPreferencesPage : Member.Base.Pages.Settings.SettingsPreferencesPage
    {

    }
}
