/*
 * Shows a document preview driven by a PreviewPageIntent, which supplies a title, a URL and
 * optional callbacks. The base page adds a star toggle and a read-state button to the toolbar when
 * the matching callbacks are set, and MarkAsOpened reports the opening and switches the read
 * button. QuickLookPreviewPage downloads the file while showing progress, then swaps the progress
 * view for a QuickLookView. WebViewPreviewPage passes the URL to a web document viewer and marks
 * the item opened as soon as the source is set.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using App.Platform.Ioc;
using App.Platform.Utils;

namespace App.Platform.Forms.Pages.Documents
{
    public class PreviewPageIntent
    {
        public string Title { get; set; }

        public string Url { get; set; }

        /// <summary>
        /// Null hides the star button. When set, ToggleStarred is called on every tap, so the two
        /// should be given together.
        /// </summary>
        public Func<bool> IsStarred { get; set; }

        public Action ToggleStarred { get; set; }

        /// <summary>
        /// Null hides the read-state button.
        /// </summary>
        public Func<bool> IsOpened { get; set; }

        public string CoverImageSource { get; set; }

        public Action SetOpened { get; set; }

        public bool AllowPDFSharing { get; set; } = true;
    }

    public abstract class PreviewPage : AsyncPage<PreviewPageIntent>
    {
        protected Button toolbarStarButton;

        protected Button toolbarOpenedButton;

        protected override Task LoadPageAsync()
        {
            // There is no data to load here, and the completed task lets the page lifecycle
            // continue at once.
            return Task.FromResult(true);
        }

        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();

            if (Intent.IsStarred != null)
            {
                // StyleId and ClassId both name the state, so FSS selectors on the id (with spaces
                // removed) or on the class can style filled and empty stars differently.
                toolbarStarButton = new Button
                {
                    StyleId = Intent.IsStarred() ? "Filled Toolbar Star Button" : "Empty Toolbar Star Button",
                    ClassId = Intent.IsStarred() ? "FilledToolbarStarButton" : "EmptyToolbarStarButton",
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };

                toolbarStarButton.Command = new Command(() =>
                {
                    // IsStarred is read again after the toggle, so the button shows the new state.
                    Intent.ToggleStarred();
                    toolbarStarButton.StyleId = Intent.IsStarred() ? "Filled Toolbar Star Button" : "Empty Toolbar Star Button";
                    toolbarStarButton.ClassId = Intent.IsStarred() ? "FilledToolbarStarButton" : "EmptyToolbarStarButton";
                });

                ToolbarElements.Add(toolbarStarButton);
            }

            if (Intent.IsOpened != null)
            {
                // This button has no command; its class changes only when MarkAsOpened runs.
                toolbarOpenedButton = new Button
                {
                    ClassId = Intent.IsOpened() ? "ReadFilterReadButton" : "ReadFilterUnreadButton",
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };

                ToolbarElements.Add(toolbarOpenedButton);
            }
        }

        protected void MarkAsOpened()
        {
            if (Intent.SetOpened != null)
            {
                Intent.SetOpened();
            }

            if (toolbarOpenedButton != null)
            {
                toolbarOpenedButton.ClassId = "ReadFilterReadButton";
            }
        }
    }

    public class QuickLookPreviewPage : PreviewPage
    {
        protected Task<string> fileDownloadTask;

        public string LocalFilePath { get; set; }

        protected QuickLookView QuickLookView { get; set; }

        protected Label TextLabel { get; set; }

        protected ProgressBar ProgressBar { get; set; }

        protected override void SetupUI()
        {
            TextLabel = new Label { Text = Resolver.Resolve<ILocalization>().PreviewPage?.Downloading ?? "Downloading...", HorizontalTextAlignment = TextAlignment.Center };
            ProgressBar = new ProgressBar { Progress = 0 };

            Content = new StackLayout
            {
                Children = {
                    new StackLayout {
                        Padding = new Thickness(10,10,10,10),
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Children = {
                            TextLabel,
                            ProgressBar
                        }
                    }
                }
            };

            if (QuickLookView == null)
            {
                QuickLookView = new QuickLookView { };
            }
        }

        protected override Task LoadPageAsync()
        {
            Title = Intent?.Title;

            // Progress callbacks may come from any thread, so each update is posted to the main
            // thread before it touches the bar.
            fileDownloadTask = Resolver.Resolve<FileDownloader>().DownloadFile(Intent.Url, delegate (double progress)
            {
                Device.BeginInvokeOnMainThread(
                    () =>
                    {
                        ProgressBar.Progress = progress;
                    }
                );
            });

            return base.LoadPageAsync();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Relies on LoadPageAsync having started the download before the page appears. The
            // continuation runs once the download finishes.
            fileDownloadTask.ContinueWith(s =>
            {
                if (s.IsFaulted || s.IsCanceled)
                {
                    Device.BeginInvokeOnMainThread(
                        () =>
                        {
                            // A fault shows the innermost exception's message. A cancellation
                            // carries no exception, so it falls back to the fixed text.
                            TextLabel.Text = s.Exception?.GetBaseException().Message ?? "Download failed.";
                        }
                    );
                    return;
                }

                LocalFilePath = s.Result;

                Device.BeginInvokeOnMainThread(
                    () =>
                    {
                        // The viewer is sized to the outer layout's current height before the
                        // progress children are replaced with it.
                        var layout = Content as StackLayout;
                        QuickLookView.FilePath = LocalFilePath;
                        QuickLookView.HeightRequest = layout.Height;
                        layout.Children.Clear();
                        layout.Children.Add(QuickLookView);
                        Title = Intent.Title;
                        MarkAsOpened();
                    }
                );
            });
        }
    }

    public class WebViewPreviewPage : PreviewPage
    {
        protected WebView WebView { get; set; }

        public WebViewPreviewPage()
        {
            SetupUI();
        }

        protected override void SetupUI()
        {
            WebView = new WebView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            Content = new StackLayout
            {
                Children = {
                    WebView
                }
            };
        }

        protected override void OnPageLoading()
        {
            base.OnPageLoading();

            // With an empty URL nothing loads, the title is left unset and the item is not marked
            // opened.
            if (!string.IsNullOrEmpty(Intent.Url))
            {
                // The file URL is escaped and passed as a query parameter to an external viewer
                // page that renders the document.
                WebView.Source = new UrlWebViewSource
                {
                    Url = "https://docs.google.com/viewer?url=" + Uri.EscapeDataString(Intent.Url),
                };

                Title = Intent.Title;
                MarkAsOpened();
            }
        }
    }

}
