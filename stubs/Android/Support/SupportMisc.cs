// Stand-in for Android.Support.V4.Content.ContextCompat, Android.Support.V4.Widget.DrawerLayout
// and Android.Support.V7.App.AppCompatActivity from the Xamarin.Android.Support packages.
using Android.Content;
using Android.Content.PM;
using Android.Views;

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id).ToArgb();

        public static Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);
    }
}

namespace Android.Support.V4.Widget
{
    /// <summary>
    /// A plain ViewGroup in this stub, with none of the library's drawer opening, closing or
    /// swiping.
    /// </summary>
    public class DrawerLayout : ViewGroup
    {
        public DrawerLayout(Context context) : base(context)
        {
        }
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
    }
}
