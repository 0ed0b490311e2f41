/*
 * Each tab command is built on the first read of its property and then cached in its field, so
 * bindings that read the property repeatedly get the same command object.
 */
using MvvmCross.Commands;

namespace VelreRen.Core.ViewModels
{
    /// <summary>
    /// The root screen of the five tabs; each command shows its tab's view model in the root.
    /// </summary>
    public class TabsRootViewModel : BaseViewModel
    {
        #region Commands

        /// <summary>
        /// These stay null until the matching property is first read; the ?? in each getter fills
        /// them once.
        /// </summary>
        IMvxCommand _tab1Command;
        IMvxCommand _tab2Command;
        IMvxCommand _tab3Command;
        IMvxCommand _tab4Command;
        IMvxCommand _tab5Command;

        /// <summary>
        /// MvxAsyncCommand wraps the task that Navigate returns, so running the command awaits the
        /// navigation instead of discarding it.
        /// </summary>
        public IMvxCommand Tab1Command =>
            _tab1Command ??
            (_tab1Command = new MvxAsyncCommand(() => NavigationServices.Navigate<Tab1ViewModel>()));

        public IMvxCommand Tab2Command =>
            _tab2Command ??
            (_tab2Command = new MvxAsyncCommand(() => NavigationServices.Navigate<Tab2ViewModel>()));

        public IMvxCommand Tab3Command =>
            _tab3Command ??
            (_tab3Command = new MvxAsyncCommand(() => NavigationServices.Navigate<Tab3ViewModel>()));

        public IMvxCommand Tab4Command =>
            _tab4Command ??
            (_tab4Command = new MvxAsyncCommand(() => NavigationServices.Navigate<Tab4ViewModel>()));

        public IMvxCommand Tab5Command =>
            _tab5Command ??
            (_tab5Command = new MvxAsyncCommand(() => NavigationServices.Navigate<Tab5ViewModel>()));

        #endregion
    }
}
