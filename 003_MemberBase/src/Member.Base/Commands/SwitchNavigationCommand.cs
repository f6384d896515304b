/*
 * Replaces the current top page of a navigation stack with a freshly resolved page, so going back
 * skips the replaced page. The new page is configured by the optional lambda and refreshed before
 * the swap.
 */
using App.Platform.Forms.Helpers;
using App.Platform.Forms.Pages;
using App.Platform.Ioc;
using System;
using System.Linq;
using Xamarin.Forms;

namespace Member.Base.Commands
{
    public class SwitchNavigationCommand<TPage> : BaseNavigationCommand where TPage : App.Platform.Forms.Pages.ContentPage
    {
        protected Action<TPage> lambda;
        protected INavigation navigation;
        private bool isPushStyle;

        public SwitchNavigationCommand(INavigation navigation, Action<TPage> lambda = null, bool isPushStyle = false)
        {
            this.navigation = navigation;
            this.lambda = lambda;
            this.isPushStyle = isPushStyle;
        }

        public override async void Execute(object parameter)
        {
            TPage p = Resolver.Resolve<TPage>();
            if (lambda != null)
            {
                lambda(p);
            }
            p.UpdateView();

            // In push style the new page animates in and then the old top is removed. Otherwise
            // the new page is slipped in under the top, and the top is popped without animation.
            if (isPushStyle)
            {
                // The old top is captured before the push, because after it Last() would return
                // the new page.
                Page current = navigation.NavigationStack.Last();
                await NavigationHelper.PushWithActionAsync(navigation, p);
                navigation.RemovePage(current);
            }
            else
            {
                navigation.InsertPageBefore(p, navigation.NavigationStack.Last());
                await navigation.PopAsync(false);
            }
        }
    }
}
