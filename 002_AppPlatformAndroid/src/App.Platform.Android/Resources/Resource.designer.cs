// The library's resource ids, generated as for an Android library: fields the app's ids replace at start (by kind and name).
namespace App.Platform.Android
{
    public partial class Resource
    {
        public partial class Id
        {
            public static int left_text = 2131230720;

            public static int progress_bar = 2131230721;

            public static int right_text = 2131230722;

            static Id()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Id()
            {
            }
        }

        public partial class Layout
        {
            public static int control_panel_layout = 2131427328;

            static Layout()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Layout()
            {
            }
        }
    }
}
