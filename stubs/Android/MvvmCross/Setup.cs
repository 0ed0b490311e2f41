// Stand-in for MvvmCross 6's Android setup (MvxAppCompatSetup, the setup singleton): registers
// the navigation service, the presenter and the platform's helpers, lets the app register its
// own services first, loads the File and PictureChooser plugins, then initializes the core's App.
using System;
using Android.App;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Views.Base;
using MvvmCross.Plugin.File;
using MvvmCross.Plugin.PictureChooser;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Droid.Support.V7.AppCompat
{
    public abstract class MvxAppCompatSetup
    {
        public abstract void Initialize();
    }

    public abstract class MvxAppCompatSetup<TApplication> : MvxAppCompatSetup where TApplication : MvxApplication, new()
    {
        protected virtual void InitializeFirstChance()
        {
            var ioc = MvxIoCProvider.Instance;
            var topActivity = new MvxAndroidCurrentTopActivity();
            ioc.RegisterSingleton(topActivity);
            ioc.RegisterSingleton<IMvxAndroidCurrentTopActivity>(topActivity);
            var resultSink = new MvxIntentResultSink();
            ioc.RegisterSingleton(resultSink);
            ioc.RegisterSingleton<IMvxIntentResultSource>(resultSink);
            ioc.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService());
            ioc.RegisterSingleton<IMvxViewPresenter>(new MvxAppCompatViewPresenter(GetType().Assembly));
        }

        public override void Initialize()
        {
            InitializeFirstChance();
            LoadPlugins();
            new TApplication().Initialize();
        }

        /// <summary>The plugins the app uses, as plugin loading registers them; the file store is rooted at the app's files folder.</summary>
        void LoadPlugins()
        {
            MvxIoCProvider.Instance.RegisterSingleton<IMvxFileStore>(new MvxFileStore(Application.Context.FilesDir.AbsolutePath));
            MvxIoCProvider.Instance.RegisterSingleton<IMvxPictureChooserTask>(new MvxPictureChooserTask());
        }
    }

    /// <summary>
    /// One setup a process; a new application object starts a new one.
    /// </summary>
    public static class MvxAndroidSetupSingleton
    {
        static Func<MvxAppCompatSetup> createSetup;
        static bool initialized;

        public static void Reset(Func<MvxAppCompatSetup> setupFactory)
        {
            createSetup = setupFactory;
            initialized = false;
        }

        public static void EnsureInitialized()
        {
            if (initialized)
                return;
            initialized = true;
            MvvmCross.Platforms.Android.Binding.MvxValueConverters.Clear();
            createSetup().Initialize();
        }
    }
}
