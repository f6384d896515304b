/*
 * Wraps Xamarin.Forms Device.OpenUri in a static helper for opening URIs.
 */
using System;
using Xamarin.Forms;

namespace Member.Base
{
    public static class TalrilinObsolete
    {
        public static void OpenUri(Uri uri) => Device.OpenUri(uri);
    }
}
