/*
 * Reports internet reachability as any network access other than none.
 */
using Xamarin.Essentials;

namespace Member.Base
{
    public class ConnectivityService
    {
        public bool IsInternetAvailable => Connectivity.NetworkAccess != NetworkAccess.None;
    }
}
