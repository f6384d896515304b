// Stand-in for Mono.Android's Android.Webkit: a web view that keeps what it was asked to load and its history.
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

        public bool CanGoBack() => _index > 0;
        public bool CanGoForward() => _index < _history.Count - 1;
        public void GoBack() { if (CanGoBack()) { _index--; Data = null; } }
        public void GoForward() { if (CanGoForward()) { _index++; Data = null; } }
        public void Reload() { }
    }
}
