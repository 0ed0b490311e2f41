/*
 * Launcher activity that shows the splash layout through MvvmCross's splash base class. It is
 * declared NoHistory, so it does not stay on the back stack. After the base OnCreate it switches
 * the window to fullscreen.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using VelreRen.Core.ViewModels;
using MvvmCross.Droid.Support.V7.AppCompat;

namespace VelreRen.Droid.Views.Activities
{
    [Activity(MainLauncher = true, Icon = "@mipmap/icon", Theme = "@style/AppTheme.Splash", NoHistory = true,ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashScreen : MvxSplashScreenAppCompatActivity
    {
        public SplashScreen() :
            base(Resource.Layout.SplashScreen)
        {

        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The flag is added after the base OnCreate has set the content layout.
            Window.AddFlags(WindowManagerFlags.Fullscreen);
        }
    }
}
