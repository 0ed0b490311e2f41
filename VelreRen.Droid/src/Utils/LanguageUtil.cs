/*
 * Resolves the app's IApplicationLanguage from the MvvmCross container into a static field.
 */
using VelreRen.Core.Manager;
using MvvmCross.IoC;

namespace VelreRen.Droid.Utils
{
    class LanguageUtil
    {
        public LanguageUtil()
        {
        }

        /// <summary>
        /// The initializer runs when the class is first used, so the service must already be
        /// registered by then.
        /// </summary>
        public static IApplicationLanguage Language = MvxIoCProvider.Instance.Resolve<IApplicationLanguage>();
    }
}
