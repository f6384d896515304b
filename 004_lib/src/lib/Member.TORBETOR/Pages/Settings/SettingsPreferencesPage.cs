using Member.Base.Api.Controllers.Settings;
using Member.Base.Api.Controllers.Customers;
using Member.Base.Api.Models.Customers.Update;
using Member.Base.Api.Models.Serialize;
using static Member.Base.Api.Models.Serialize.Preferences.Index;
using Member.Base.Api.Models.Serialize.Preferences;
using Member.Base.Cells;
using Member.Base.MessageBus.Messages;
using Member.Base.Stores;
using Member.Base.Pages.Settings;
using Member.Base.Clients.Messaging.Interfaces;

namespace Member.TORBETOR.Pages.Settings
{
    public class SettingsPreferencesPage : Member.Base.Pages.Settings.SettingsPreferencesPage
    {

    }
}
