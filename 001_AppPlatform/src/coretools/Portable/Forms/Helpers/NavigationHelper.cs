/*
 * Pushes a page after recording its type name as an analytics event and as a debug log entry, so
 * every push through this helper is tracked.
 */
using System.Threading.Tasks;
using App.Platform.Ioc;
using App.Platform.Providers;
using Xamarin.Forms;

namespace App.Platform.Forms.Helpers
{
    public static class NavigationHelper
    {
        public async static Task PushWithActionAsync(this INavigation navigation, Page page, bool animate = true)
        {
            Resolver.Resolve<IAnalyticsServiceProvider>().TrackEvent(page.GetType().Name);
            Resolver.Resolve<ILoggingServiceProvider>().Debug(page.GetType().Name);

            await navigation.PushAsync(page, animate);
        }
    }

}
