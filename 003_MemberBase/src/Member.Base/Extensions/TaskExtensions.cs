/*
 * Runs a function on the main thread and returns a task that completes with its result, or faults
 * with the exception it threw, so callers on other threads can await UI work.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Member.Base.Extensions
{
    public static class TaskExtensions
    {
        public static Task<T> BeginInvokeOnMainThreadAsync<T>(this Func<T> func)
        {
            var tcs = new TaskCompletionSource<T>();

            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    var result = func();
                    tcs.SetResult(result);
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            });

            return tcs.Task;
        }
    }
}
