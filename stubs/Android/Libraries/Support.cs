// Stand-in for the Android support libraries (v4 fragment activity, v7 app-compat activity).
namespace Android.Support.V4.App
{
    public class FragmentActivity : Android.App.Activity
    {
    }
}

namespace Android.Support.V7.App
{
    /// <summary>
    /// Empty in this stub: none of the support library's app-compat behaviour, such as the support
    /// action bar, is here.
    /// </summary>
    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
    }
}
