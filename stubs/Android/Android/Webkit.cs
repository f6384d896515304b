// Stand-in for Mono.Android's Android.Webkit: a web view that keeps what it was asked to load and its history, and the chrome client that shows its full-screen video.
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android.Webkit
{
    public class WebView : ViewGroup
    {
        readonly List<string> _history = new List<string>();
        int _index = -1;

        public WebView(Context context) : base(context) { }

        public string Url => _index >= 0 ? _history[_index] : null;

        // The HTML given by LoadDataWithBaseURL, if that is what is shown.
        public string Data { get; private set; }

        public void LoadUrl(string url)
        {
            Data = null;
            Push(url);
        }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            Data = data;
            Push(baseUrl ?? "about:blank");
        }

        void Push(string url)
        {
            if (_index < _history.Count - 1) _history.RemoveRange(_index + 1, _history.Count - _index - 1);
            _history.Add(url);
            _index = _history.Count - 1;
        }

        public WebChromeClient WebChromeClient { get; private set; }

        public void SetWebChromeClient(WebChromeClient client) { WebChromeClient = client; }

        // The view of the page's element (a video) shown full screen, while it is.
        public View FullscreenView { get; private set; }

        // The page's video asks for full screen (its full-screen button): the chrome client is handed the video's view to
        // show, and a callback to tell the page when that view is gone.
        public void RequestFullscreen()
        {
            if (FullscreenView != null || WebChromeClient == null) return;
            FullscreenView = new Android.Widget.FrameLayout(Context);
            WebChromeClient.OnShowCustomView(FullscreenView, new CustomViewCallback(this));
        }

        sealed class CustomViewCallback : Java.Lang.Object, WebChromeClient.ICustomViewCallback
        {
            readonly WebView _webView;
            public CustomViewCallback(WebView webView) { _webView = webView; }
            public void OnCustomViewHidden() => _webView.FullscreenView = null;
        }

        public bool CanGoBack() => _index > 0;
        public bool CanGoForward() => _index < _history.Count - 1;
        public void GoBack() { if (CanGoBack()) { _index--; Data = null; } }
        public void GoForward() { if (CanGoForward()) { _index++; Data = null; } }
        public void Reload() { }
    }
}

namespace Android.Webkit
{
    // What a web view asks of the app's browser chrome: showing one of the page's elements full screen, and hiding it again.
    public class WebChromeClient : Java.Lang.Object
    {
        public interface ICustomViewCallback : Android.Runtime.IJavaObject
        {
            void OnCustomViewHidden();
        }

        public virtual void OnShowCustomView(Android.Views.View view, ICustomViewCallback callback) { }

        public virtual void OnHideCustomView() { }
    }
}
