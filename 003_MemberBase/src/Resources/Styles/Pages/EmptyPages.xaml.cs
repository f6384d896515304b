/*
 * Declares three nested resource dictionary types whose constructors do nothing, so each instance
 * starts with no resources.
 */
using Xamarin.Forms;

namespace Member.Base.Resources.Styles.Pages
{
    public class EmptyPages
    {
        /// <summary>
        /// No InitializeComponent call, so nothing is loaded.
        /// </summary>
        public class SocialPage : ResourceDictionary
        {
            public SocialPage()
            {

            }
        }

        public class CookieWebViewPage : ResourceDictionary
        {
            public CookieWebViewPage()
            {

            }
        }

        public class PreviewPage : ResourceDictionary
        {
            public PreviewPage()
            {

            }
        }
    }
}
