/*
 * Drives the More tab: it reloads the More menu each time the view appears and handles logout,
 * login and Rashid. Logout runs the base step and then asks for confirmation. Only the Yes answer
 * clears the logged-in flag, sets IsLogout and reloads the menu for the logged-out state. Login
 * and Rashid run their base step and then execute inherited commands with configured URLs.
 * Cancelling login clears NavigationParameter.
 */
using AppHelper;
using BusinessLogicLayer;
using MvvmCross.Commands;
using Playground.Core.Models;
using System;

namespace VelreRen.Core.ViewModels
{
    public class Tab5ViewModel : BaseViewModel
    {
        #region Properties

        #region IsLogout
        bool isLogout;
        public bool IsLogout
        {
            get { return isLogout; }
            set
            {
                isLogout = value;
                RaisePropertyChanged(() => IsLogout);
            }
        }

        #endregion
        #endregion

        #region Constructor

        public Tab5ViewModel()
        {

        }

        #endregion

        #region Action Methods

        public async override void ViewAppearing()
        {
            // The title is set only after the menu load finishes; this method is async void, so
            // the caller does not wait for it.
            MenuItems = await LoadMenu(CategoryType.More);
            PageTitle = this["Tab5"];
        }

        public async override void Logout()
        {
            base.Logout();
            // base.Logout runs before the dialog, whatever the answer. The buttons are passed as
            // No then Yes, so DialogButton2 is the Yes answer.
            if (await MessageDialog.ShowAppDialog(this["LogoutAlert"], this["AlertTitle"], this["NoAction"], this["YesAction"], false) == MvvmCross.Plugins.Core.DialogButton.DialogButton2)
            {

                SharedData.IsLoggedUser = false;
                IsLogout = true;
                // Reloaded after the flag is cleared, so the menu is built for a logged-out user.
                MenuItems = await LoadMenu(CategoryType.More);
            }
        }

        public override void Login()
        {
            base.Login();
                LoginCommand.Execute(ServicesConfigurations.WebLoginUrl);
        }

        public override void Rashid()
        {
            base.Rashid();
            RashidCommand.Execute(ServicesConfigurations.RashidUrl);
        }

        public IMvxCommand CancelledLoginCommand
        {
            get
            {
                // Created on first read and reused afterwards.
                return _cancelledLoginCommand ?? (_cancelledLoginCommand = new MvxCommand(() => CanceledLoginCommand()));
            }
        }
        IMvxCommand _cancelledLoginCommand;

        private void CanceledLoginCommand()
        {
            NavigationParameter = null;
        }
        #endregion
    }
}
