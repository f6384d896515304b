/*
 * Polls an HTTP endpoint once a second for a JSON stylesheet. When the sha changes, it rebuilds
 * the stylesheet and hands it to every attached Styler on the main thread. Stylers are held
 * through weak references, so attaching one does not keep it alive, and collected ones are
 * skipped. latestSha holds the last applied sha and starts empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using App.Platform.Forms.FSS;
using App.Platform.Forms.FSS.Stylesheets;
using ModernHttpClient;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace App.Platform.Utils
{
    public class StyleReloader
    {
        protected HttpClient client;
        protected bool      usageNoticePrinted;
        public    string    latestSha = "";
        protected string    baseUrl   = "";

        protected List<WeakReference<Styler>> stylers = new List<WeakReference<Styler>>();

        public StyleReloader(string url)
        {
        }

        public void AttachStyler(Styler styler)
        {
            stylers.Add(new WeakReference<Styler>(styler));
        }

        protected void StartPolling(string url)
        {
            url = url?.Trim() ?? string.Empty;
            if (!url.StartsWith("http", StringComparison.CurrentCultureIgnoreCase))
            {
                url = "http://" + url;
            }

            baseUrl = url;
            client  = new HttpClient(new NativeMessageHandler());
            // Returning true keeps the timer running. The empty continuation means a failure
            // inside a poll ends only that poll.
            Device.StartTimer(
                TimeSpan.FromSeconds(1),
                () =>
                {
                    PollStylesheets().ContinueWith(result => { });
                    return true;
                });
        }

        protected async Task PollStylesheets()
        {
            HttpResponseMessage response = null;
            try
            {
                // The timestamp query makes every request URL distinct, so no cached response is
                // returned. A failed request sets usageNoticePrinted and skips this tick; a
                // successful one clears it.
                response = await client.GetAsync(baseUrl + "?t=" + DateTime.UtcNow.ToBinary());
            }
            catch (Exception)
            {
                if (!usageNoticePrinted)
                {
                    usageNoticePrinted = true;
                }

                return;
            }

            usageNoticePrinted = false;

            // Whatever body arrives is parsed. It must be a JSON object with a sha field and a
            // data array.
            string responseString = await response.Content.ReadAsStringAsync();
            JObject json        = JObject.Parse(responseString);

            var sha = json["sha"].ToString();

            if (sha == latestSha)
            {
                return;
            }

            // The sha is stored before the stylesheet is built, so a payload that fails below is
            // not retried until the sha changes.
            latestSha = sha;

            var jsonResponse = new Json(
                ((IEnumerable<JToken>) json["data"])
                                               .Select(t => t as JObject)
                                               .ToList());

            var stylesheet  = new JsonStylesheet(jsonResponse.Data);
            var modifiedCss = Node.Create(stylesheet);

            Device.BeginInvokeOnMainThread(
                () =>
                {
                    foreach (var weakReference in stylers)
                    {
                        Styler styler = null;
                        if (weakReference.TryGetTarget(out styler))
                        {
                            styler.ReplaceStylesheet(modifiedCss);
                        }
                    }
                });
        }
    }
}
