/*
 * Hosts a login screen reached through a service URL passed as the navigation parameter. Prepare
 * pulls the redirectionURI query value out of that URL. The view reports the outcome through
 * LoginCallBack or the cancel command. Success and cancel each set the shared logged-in flag and a
 * NavigationParameter value before closing the screen.
 */
using System;
using MvvmCross.Commands;

using MvvmCross.ViewModels;
using AppHelper;

namespace VelreRen.Core.ViewModels
{
    public class AutoLoginViewModel : BaseViewModel
    {
        #region Constructor

        public AutoLoginViewModel() { }
        #endregion

        #region Overriden Methods
        public override void Prepare()
        {
            PageTitle = this["Login"];
            // The query is parsed from the unescaped form, while ServiceUrl keeps the string
            // exactly as passed. The navigation parameter must be a string, or the casts throw.
            string url = Uri.UnescapeDataString((string)NavigationParameter);
            ServiceUrl = (string)NavigationParameter;
            var parameters = UtilityMethods.DecodeQueryParameters(new Uri(url));
            RedirectUrl = parameters["redirectionURI"];

        }
        #endregion
        #region Private Methods
        string redirectUrl;
        string serviceUrl;
        public string RedirectUrl
        {
            get { return redirectUrl; }
            set { redirectUrl = value; RaisePropertyChanged(() => RedirectUrl); }
        }
        public string ServiceUrl
        {
            get { return serviceUrl; }
            set { serviceUrl = value;RaisePropertyChanged(()=>ServiceUrl); }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// On failure the screen stays open and shows errorMessage. Any exception from closing or
        /// from the dialog is caught and dropped.
        /// </summary>
        public async void LoginCallBack(bool isLogin, string errorMessage = "")
        {
            try
            {
                if (isLogin)
                {
                    AppHelper.SharedData.IsLoggedUser = true;
                    NavigationParameter = RedirectUrl;
                    await NavigationServices.Close(this);
                }
                else
                {
                    await MessageDialog.ShowAppDialog(errorMessage, this["AlertTitle"], "OK", false);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Cancel Login Button
        IMvxCommand _cancelLoginCommand;
        public IMvxCommand CancelLoginCommand
        {
            get
            {
                return _cancelLoginCommand =
                       _cancelLoginCommand
                       ?? new MvxCommand(() => { CancelledLogin(); });
            }
        }

        async void CancelledLogin()
        {
            AppHelper.SharedData.IsLoggedUser = false;
            // On cancel, NavigationParameter holds this fixed marker instead of the redirect URL
            // that is set on success.
            NavigationParameter = "LoggedCancelledKey";
            await NavigationServices.Close(this);
        }
        
        #endregion

    }

}
