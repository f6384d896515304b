// Stand-in for Mono.Android's Java.Net: the process-wide cookie handler and its policy.
using System;
using System.Net;

namespace Java.Net
{
    public abstract class CookiePolicy : Java.Lang.Object
    {
        public static readonly CookiePolicy AcceptAll = new Policy(uri => true);
        public static readonly CookiePolicy AcceptNone = new Policy(uri => false);

        public abstract bool ShouldAccept(Uri uri);

        sealed class Policy : CookiePolicy
        {
            readonly Func<Uri, bool> _accept;
            public Policy(Func<Uri, bool> accept) { _accept = accept; }
            public override bool ShouldAccept(Uri uri) => _accept(uri);
        }
    }

    public abstract class CookieHandler : Java.Lang.Object
    {
        // The handler HTTP connections of the process use; none until the app sets one.
        public static CookieHandler Default { get; set; }
    }

    public class CookieManager : CookieHandler
    {
        CookiePolicy _policy = CookiePolicy.AcceptNone;

        public CookieContainer CookieStore { get; } = new CookieContainer();

        public void SetCookiePolicy(CookiePolicy cookiePolicy) { _policy = cookiePolicy ?? _policy; }

        // Keeps the cookies a response sets for its address if the policy accepts them.
        public void Put(Uri uri, string setCookieHeader)
        {
            if (_policy.ShouldAccept(uri)) CookieStore.SetCookies(uri, setCookieHeader);
        }

        public string Get(Uri uri) => CookieStore.GetCookieHeader(uri);
    }
}
