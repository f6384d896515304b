using App.Platform.Ioc;
using Member.Base.Services;
using Member.Base.Views.BottomToolbars;

namespace Member.Base.Pages.Schedule
{
    public abstract partial class BaseSchedulePage
    {
        /// <summary>
        /// Adds the locations roller to the bottom bar; "all locations" is offered when the club has several
        /// </summary>
        protected virtual void ApplyLocationsFilter(RollersBottomToolbar bar)
        {
            bar.WithLocations(false, Reload, isNullLocationAllowed: true);
        }

        /// <summary>
        /// Adds the linked clients roller to the bottom bar; picking a client shows that client's schedule
        /// </summary>
        protected virtual void ApplyLinkedClientsFilter(RollersBottomToolbar bar)
        {
            bar.WithLinkedClients(() => SwitchScheduleToLinkedClient(Resolver.Resolve<IRuntimeSettingsService>().LinkedClients.Current));
        }
    }
}
