/*
 * Navigates by replacing the application's detail page and can hand the new page to a callback.
 * Execute takes the page type from the TPage argument, while ExecuteWithType uses the type passed
 * to the constructor.
 */
using App.Platform.Forms;
using App.Platform.Ioc;
using System;
using Xamarin.Forms;

namespace Member.Base.Commands
{
    public class DetailNavigationCommand<TPage> : BaseNavigationCommand where TPage : Page
    {
        #pragma warning disable
        protected Action<TPage> callback;
        /// <summary>
        /// Used only by ExecuteWithType, and set only by the constructor that takes a pageType.
        /// </summary>
        protected Type _pageType;

        public DetailNavigationCommand(Action<TPage> callback)
        {
            this.callback = callback;
        }
        #pragma warning restore

        public DetailNavigationCommand()
        {

        }

        public DetailNavigationCommand(Type pageType, Action<TPage> callback = null)
        {
            this.callback = callback;
            _pageType = pageType;
        }

        public override void Execute(object parameter)
        {
            ((Application)Resolver.Resolve<App.Platform.Forms.Application>()).SetDetailPage(typeof(TPage), pageObject =>
            {
                callback?.Invoke((TPage)pageObject);
            });
        }

        public override void ExecuteWithType(object parameter)
        {
            ((Application)Resolver.Resolve<App.Platform.Forms.Application>()).SetDetailPage(_pageType, (pageObject) =>
            {
                // The page is cast to TPage, so _pageType must be TPage or a type derived from it.
                callback?.Invoke((TPage)pageObject);
            });
        }
    }
}
