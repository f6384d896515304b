// Stand-in for Xamarin.Forms: INavigation as seen from any element (its navigation page's stack, the application's modal stack).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public interface INavigation
    {
        IReadOnlyList<Page> ModalStack { get; }
        IReadOnlyList<Page> NavigationStack { get; }
        void InsertPageBefore(Page page, Page before);
        Task<Page> PopAsync();
        Task<Page> PopAsync(bool animated);
        Task<Page> PopModalAsync();
        Task<Page> PopModalAsync(bool animated);
        Task PopToRootAsync();
        Task PopToRootAsync(bool animated);
        Task PushAsync(Page page);
        Task PushAsync(Page page, bool animated);
        Task PushModalAsync(Page page);
        Task PushModalAsync(Page page, bool animated);
        void RemovePage(Page page);
    }

    // Resolves each call against the element's place in the tree: the nearest NavigationPage for the stack, the Application for modals.
    internal sealed class NavigationProxy : INavigation
    {
        readonly NavigableElement _owner;

        public NavigationProxy(NavigableElement owner) { _owner = owner; }

        NavigationPage NavPage
        {
            get
            {
                for (Element e = _owner; e != null; e = e.Parent) if (e is NavigationPage np) return np;
                return null;
            }
        }

        NavigationPage RequireNavPage(string operation)
            => NavPage ?? throw new InvalidOperationException($"{operation} is not supported globally on Android, please use a NavigationPage.");

        Application App
        {
            get
            {
                for (Element e = _owner; e != null; e = e.Parent) if (e is Application a) return a;
                return Application.Current ?? throw new InvalidOperationException("There is no Application to show modal pages");
            }
        }

        public IReadOnlyList<Page> NavigationStack
        {
            get
            {
                var np = NavPage;
                if (np != null) return np.Pages;
                return _owner is Page p ? new[] { p } : new Page[0];
            }
        }

        public IReadOnlyList<Page> ModalStack => (Application.Current == null && FindApp() == null) ? new Page[0] : App.ModalStackInternal.ToList();

        Application FindApp()
        {
            for (Element e = _owner; e != null; e = e.Parent) if (e is Application a) return a;
            return null;
        }

        public void InsertPageBefore(Page page, Page before) => RequireNavPage("InsertPageBefore").InsertPageBefore(page, before);
        public Task<Page> PopAsync() => PopAsync(true);
        public Task<Page> PopAsync(bool animated) => RequireNavPage("PopAsync").PopAsync(animated);
        public Task PopToRootAsync() => PopToRootAsync(true);
        public Task PopToRootAsync(bool animated) => RequireNavPage("PopToRootAsync").PopToRootAsync(animated);
        public Task PushAsync(Page page) => PushAsync(page, true);
        public Task PushAsync(Page page, bool animated) => RequireNavPage("PushAsync").PushAsync(page, animated);
        public void RemovePage(Page page) => RequireNavPage("RemovePage").RemovePage(page);

        public Task PushModalAsync(Page page) => PushModalAsync(page, true);
        /// <summary>
        /// The animated flag is ignored here, and the returned task is already complete when
        /// PushModal returns; PopModalAsync below does the same. Xamarin.Forms instead completes
        /// these tasks after the platform has shown or removed the modal page.
        /// </summary>
        public Task PushModalAsync(Page page, bool animated)
        {
            App.PushModal(page);
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync() => PopModalAsync(true);
        public Task<Page> PopModalAsync(bool animated) => Task.FromResult(App.PopModal(null));
    }
}
