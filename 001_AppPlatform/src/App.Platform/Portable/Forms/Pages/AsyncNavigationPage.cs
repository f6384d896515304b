using Xamarin.Forms;

namespace App.Platform.Forms.Pages
{
    /// <summary>
    /// Navigation page whose root asynchronous page receives the given intent.
    /// </summary>
    public class AsyncNavigationPage<TIntent, TRootPage> : NavigationPage where TRootPage : Page, IAsyncPage<TIntent>
    {
        public AsyncNavigationPage(TIntent intent, TRootPage page) : base(page)
        {
            // Loading starts here, after the base constructor has made this page the root.
            page.SetIntent(intent);
        }
    }
}
