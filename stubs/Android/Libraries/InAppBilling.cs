// Stand-in for Plugin.InAppBilling's Android part: the purchase screen's result, handed back by the activity, settles the pending purchase (unpaid).
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace Plugin.InAppBilling
{
    public class InAppBillingImplementation
    {
        // The request code the purchase screen is started with.
        public const int PurchaseRequestCode = 1001;

        static readonly Dictionary<int, TaskCompletionSource<bool>> s_pending = new Dictionary<int, TaskCompletionSource<bool>>();

        // A purchase waiting for the store's screen to answer; completes true only when paid.
        public static Task<bool> AwaitPurchaseResult(int requestCode = PurchaseRequestCode)
        {
            lock (s_pending)
            {
                if (!s_pending.TryGetValue(requestCode, out var tcs)) s_pending[requestCode] = tcs = new TaskCompletionSource<bool>();
                return tcs.Task;
            }
        }

        // Called from the activity's OnActivityResult: settles the purchase started with this request code.
        // This device has no store account, so nothing is ever paid and the purchase ends unpaid.
        public static void HandleActivityResult(int requestCode, Result resultCode, Intent data)
        {
            TaskCompletionSource<bool> tcs;
            lock (s_pending)
            {
                if (!s_pending.TryGetValue(requestCode, out tcs)) return;
                s_pending.Remove(requestCode);
            }
            tcs.TrySetResult(false);
        }
    }
}
