using MvvmCross;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Plugins.Core;
using VelreRen.Core;
using VelreRen.Droid.Services;

namespace VelreRen.Droid
{
    /// <summary>
    /// Registers the platform services before the core's App initializes, because the core's
    /// service managers resolve them when they are built.
    /// </summary>
    public class Setup : MvxAppCompatSetup<App>
    {
        protected override void InitializeFirstChance()
        {
            base.InitializeFirstChance();
            Mvx.IoCProvider.RegisterSingleton<INetwork>(new Network());
            Mvx.IoCProvider.RegisterSingleton<IApplicationStorage>(new ApplicationStorage());
            Mvx.IoCProvider.RegisterSingleton<IAppMessageDialog>(new AppMessageDialog());
            Mvx.IoCProvider.RegisterSingleton<IApplicationManager>(new ApplicationManager());
            Mvx.IoCProvider.RegisterSingleton<IShare>(new Share());
        }
    }
}
