/*
 * Sets up the MvvmCross container at startup and names TabsRootViewModel as the first screen.
 */
using AppBussinessEntities.Model;
using DataAccessLayer;
using VelreRen.Core.Manager;
using VelreRen.Core.Models;
using VelreRen.Core.ViewModels;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.ViewModels;

namespace VelreRen.Core
{
    public class App : MvxApplication
    {
        public override void Initialize()
        {
            // Every creatable type whose name ends in "Service" is registered under its interfaces
            // and built on first resolve; the singletons below are instead constructed right away.
            CreatableTypes()
                .EndingWith("Service")
                .AsInterfaces()
                .RegisterAsLazySingleton();

            Mvx.IoCProvider.RegisterSingleton(typeof(IApplicationLanguage),new ApplicationLanguage());

            Mvx.IoCProvider.RegisterSingleton(typeof(IServicesConfigurations),
                new ServicesConfigurations("Prod"));

            Mvx.IoCProvider.RegisterSingleton(typeof(ServiceManager), new ServiceManager());
            // A second ServiceManager from BusinessLogicLayer; it is a distinct type from the one
            // above, so both registrations coexist.
            Mvx.IoCProvider.RegisterSingleton(typeof(BusinessLogicLayer.ServiceManager), new BusinessLogicLayer.ServiceManager());

            RegisterAppStart<TabsRootViewModel>();
        }
    }
}
