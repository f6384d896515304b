// Stand-in for Xamarin.Forms: the application (current instance, main page, modal stack, resources, properties, life cycle).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public class Application : Element
    {
        static Application s_current;

        readonly List<Page> _modalStack = new List<Page>();
        readonly Dictionary<string, object> _properties = new Dictionary<string, object>();
        ResourceDictionary _resources;
        Page _mainPage;

        public Application()
        {
            Current = this;
        }

        public static Application Current
        {
            get => s_current;
            set => s_current = value;
        }

        public Page MainPage
        {
            get => _mainPage;
            set
            {
                if (value == null) throw new ArgumentNullException(nameof(value));
                if (_mainPage == value) return;
                OnPropertyChanging();
                var old = _mainPage;
                foreach (var modal in _modalStack.ToList()) { modal.SendDisappearing(); _modalStack.Remove(modal); RemoveLogicalChild(modal); }
                old?.SendDisappearing();
                RemoveLogicalChild(old);
                _mainPage = value;
                InsertLogicalChild(0, value);
                OnPropertyChanged();
                value.SendAppearing();
            }
        }

        public ResourceDictionary Resources
        {
            get
            {
                if (_resources == null) Resources = new ResourceDictionary();
                return _resources;
            }
            set
            {
                if (_resources == value) return;
                OnPropertyChanging();
                if (_resources != null) _resources.ValuesChanged -= OnResourcesChanged;
                _resources = value;
                if (_resources != null) _resources.ValuesChanged += OnResourcesChanged;
                OnPropertyChanged();
                RefreshResources();
            }
        }

        internal override ResourceDictionary OwnResources => _resources;

        void OnResourcesChanged(object sender, EventArgs e) => RefreshResources();

        // Kept for the life of the process; SavePropertiesAsync has nothing further to write them to.
        public IDictionary<string, object> Properties => _properties;

        public Task SavePropertiesAsync() => Task.CompletedTask;

        internal IReadOnlyList<Page> ModalStackInternal => _modalStack;

        public event EventHandler<ModalPushedEventArgs> ModalPushed;
        public event EventHandler<ModalPoppedEventArgs> ModalPopped;
        public event EventHandler<Page> PageAppearing;
        public event EventHandler<Page> PageDisappearing;

        internal void SendPageAppearing(Page page) => PageAppearing?.Invoke(this, page);
        internal void SendPageDisappearing(Page page) => PageDisappearing?.Invoke(this, page);

        Page TopPage => _modalStack.Count > 0 ? _modalStack[_modalStack.Count - 1] : _mainPage;

        internal void PushModal(Page page)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            if (_modalStack.Contains(page)) throw new InvalidOperationException("Page is already shown modally");
            var below = TopPage;
            _modalStack.Add(page);
            AddLogicalChild(page);
            below?.SendDisappearing();
            page.SendAppearing();
            ModalPushed?.Invoke(this, new ModalPushedEventArgs(page));
        }

        internal Page PopModal(Page expected)
        {
            if (_modalStack.Count == 0) throw new InvalidOperationException("PopModalAsync failed because the modal stack is empty.");
            var page = _modalStack[_modalStack.Count - 1];
            if (expected != null && expected != page) return null;
            page.SendDisappearing();
            _modalStack.RemoveAt(_modalStack.Count - 1);
            RemoveLogicalChild(page);
            TopPage?.SendAppearing();
            ModalPopped?.Invoke(this, new ModalPoppedEventArgs(page));
            return page;
        }

        protected virtual void OnStart() { }
        protected virtual void OnSleep() { }
        protected virtual void OnResume() { }
        protected virtual void OnAppLinkRequestReceived(Uri uri) { }

        // Called by the platform through the life cycle of the app.
        public void SendStart() => OnStart();

        public void SendSleep()
        {
            TopPage?.SendDisappearing();
            OnSleep();
        }

        public void SendResume()
        {
            OnResume();
            TopPage?.SendAppearing();
        }

        public void SendOnAppLinkRequestReceived(Uri uri) => OnAppLinkRequestReceived(uri);

        // The back key as the platform reports it: the top page handles it, or the app closes (returns false).
        public bool SendBackButtonPressed() => TopPage?.SendBackButtonPressed() ?? false;
    }

    public class ModalPushedEventArgs : EventArgs
    {
        public ModalPushedEventArgs(Page modal) { Modal = modal; }
        public Page Modal { get; }
    }

    public class ModalPoppedEventArgs : EventArgs
    {
        public ModalPoppedEventArgs(Page modal) { Modal = modal; }
        public Page Modal { get; }
    }
}
