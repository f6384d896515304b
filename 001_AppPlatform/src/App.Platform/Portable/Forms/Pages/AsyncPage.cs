using System.Threading.Tasks;
using Xamarin.Forms;

namespace App.Platform.Forms.Pages
{
    /// <summary>
    /// Intent for pages that take no parameters.
    /// </summary>
    public class EmptyIntent
    {
    }

    /// <summary>
    /// Page with its own intent parameter.
    /// Use <see cref="SetupUI"/> for base UI setup; use <see cref="OnIntentSet"/> to set recevied
    /// intent values to UI and <see cref="LoadPageAsync"/> for data setup.
    /// </summary>
    /// <typeparam name="TIntent">Intent parameter passed into Page constructor</typeparam>
    public abstract class AsyncPage<TIntent> : ContentPage, IAsyncPage<TIntent>
    {
        protected int pageAppearanceCounter;

        protected abstract void SetupUI();

        /// <summary>
        /// Intent retrieved on <see cref="SetIntent(TIntent)"/> call.
        /// </summary>
        public TIntent Intent { get; protected set; }

        public AsyncPage()
        {
            // SetupUI runs from the base constructor, before any subclass constructor body, so
            // values those bodies assign are not yet set.
            SetupUI();
            Styler?.RestyleSubtree(this);
            Styler?.RestyleSubtree(Content);
        }

        /// <summary>
        /// Invoked on intent set that should happen before <see cref="LoadPageAsync"/> call.
        /// Use to set received intent values to UI.
        /// </summary>
        protected virtual void OnIntentSet()
        {
        }

        /// <summary>
        /// Set intent, notify that the page is loading and load required data asynchronously.
        /// </summary>
        /// <param name="intent">Page intent parameter</param>
        public void SetIntent(TIntent intent)
        {
            Intent = intent;
            OnIntentSet();

            // Reset so the first OnAppearing after a new intent counts as the first appearance,
            // not a reappearance.
            pageAppearanceCounter = 0;
            OnPageLoading();

            // The continuation may run off the UI thread, so the callbacks are marshalled to the
            // main thread because they may touch UI.
            LoadPageAsync().ContinueWith(result =>
            {

                Device.BeginInvokeOnMainThread(() =>
                {
                    if (result.Status == TaskStatus.RanToCompletion)
                    {
                        if (!result.IsFaulted)
                        {
                            OnPageLoaded();
                        }
                        else
                        {
                            OnPageFailed();
                        }
                    }

                    // Faulted and canceled loads both end in OnPageFailed.
                    if (result.Status == TaskStatus.Faulted || result.Status == TaskStatus.Canceled)
                    {
                        OnPageFailed();
                    }
                });
            });
        }
        /// <summary>
        /// Loads all required page data asynchronously.
        /// Called after <see cref="OnIntentSet"/> so uses values received in intent.
        /// </summary>
        /// <returns>Task of the load operation</returns>
        protected virtual Task LoadPageAsync()
        {
            // The default load completes at once, so OnPageLoaded still fires, on the main thread.
            return Task.FromResult(true);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            pageAppearanceCounter++;

            // The first appearance after SetIntent makes the counter 1; only later appearances
            // raise OnPageReappearing.
            if (pageAppearanceCounter > 1)
            {
                OnPageReappearing();
            }
        }

        protected virtual void OnPageLoading()
        {
        }

        protected virtual void OnPageFailed()
        {
        }

        protected virtual void OnPageLoaded()
        {
        }

        protected virtual void OnPageReappearing()
        {
        }
    }
}
