/*
 * Pushes a page resolved from the container onto a navigation stack. Each run resolves the page,
 * lets the optional lambda configure it, refreshes it with UpdateView and only then pushes it, so
 * anything the lambda sets is in place when the page appears.
 */
using App.Platform.Forms.Helpers;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using System;
using Xamarin.Forms;

namespace Member.Base.Commands
{
    public class PushNavigationCommand<TPage> : BaseNavigationCommand where TPage : App.Platform.Forms.Pages.ContentPage
    {
        #pragma warning disable
        protected Action<TPage> lambda;
        protected INavigation navigation;
        protected Type _pageType;
        #pragma warning restore

        public PushNavigationCommand(INavigation navigation, Action<TPage> lambda = null)
        {
            this.navigation = navigation;
            this.lambda = lambda;
        }

        /// <summary>
        /// An Action&lt;ContentPage&gt; fits the Action&lt;TPage&gt; field because TPage derives
        /// from ContentPage and delegate parameters are contravariant.
        /// </summary>
        public PushNavigationCommand(Type pageType, INavigation navigation, Action<App.Platform.Forms.Pages.ContentPage> lambda = null)
        {
            this.navigation = navigation;
            this.lambda = lambda;
            _pageType = pageType;
        }

        public override void Execute(object parameter)
        {
            var p = Resolver.Resolve<TPage>();

            if (lambda != null)
            {
                lambda(p);
            }

            p.UpdateView();
            NavigationHelper.PushWithActionAsync(navigation, p);
        }

        public override void ExecuteWithType(object parameter)
        {
            // The resolved object is cast to TPage, so _pageType must be TPage or a subtype, or an
            // InvalidCastException is thrown.
            var p = (TPage)Resolver.Resolve(_pageType);
            if (lambda != null)
            {
                lambda(p);
            }

            p.UpdateView();
            NavigationHelper.PushWithActionAsync(navigation, p);
        }
    }
}
