/*
 * Shows a login page whose address arrives through NavigationParameter, and lets the user cancel
 * it. It also turns job links opened inside it into job detail screens. Prepare sets the title and
 * copies the parameter into ServiceUrl for the view to load. Cancelling clears the logged-in flag,
 * leaves a cancel key in NavigationParameter and closes the screen. NavigateToJobDetails reads the
 * jobid from a link, fetches the job list and opens the matching job marked as coming from this
 * screen.
 */
using AppBussinessEntities.Model;
using AppHelper;
using BusinessLogicLayer;
using MvvmCross;
using MvvmCross.Commands;
using Playground.Core.Models;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web;

namespace VelreRen.Core.ViewModels.Android
{
    public class RashidViewModel : BaseViewModel
    {
        private readonly BusinessLogicLayer.ServiceManager serviceManager;
        #region Properties

        string serviceUrl;
        public string ServiceUrl
        {
            get { return serviceUrl; }
            set
            {
                serviceUrl = value;
                RaisePropertyChanged(() => ServiceUrl);
            }
        }

        public IMvxCommand CancelLoginCommand
        {
            get
            {
                // The command is created on first read and the same instance is returned
                // afterwards.
                return _cancelLoginCommand ?? (_cancelLoginCommand = new MvxCommand(() => CancelledLogin()));
            }
        }
        IMvxCommand _cancelLoginCommand;
        #endregion

        #region Constructor

        public RashidViewModel()
        {
            serviceManager = Mvx.IoCProvider.Resolve<BusinessLogicLayer.ServiceManager>();

        }

        #endregion

        #region Command Methods

        public override void Prepare()
        {
            PageTitle = this["RashidTitle"];
            var request = Uri.UnescapeDataString((string)NavigationParameter);
            // The parameter is used unchanged as the page address. A non-string parameter makes
            // this cast throw InvalidCastException.
            ServiceUrl = (string)NavigationParameter;
        }

        private async void CancelledLogin()
        {

            // Both the flag and the "LoggedCancelledKey" marker are set before Close is awaited.
            SharedData.IsLoggedUser = false;

            NavigationParameter = "LoggedCancelledKey";
            await NavigationServices.Close(this);
        }

        public async Task NavigateToJobDetails(string url)
        {
            var jobUri = new Uri(url.Replace("#", "&"));
            var jobId = HttpUtility.ParseQueryString(jobUri.Query).Get("jobid");
            // Passes true only when the current app language differs from the language of the last
            // job-list fetch.
            var result = await serviceManager.GetJobList(ApplicationLanguage.CurrentLanguage != SharedData.LastFetchAPILanguage);
            if (result != null)
            {
                var jobItem = result.FirstOrDefault(x => x.ContestNumber == jobId);
                // A link to a job that is not in the list opens nothing.
                if (jobItem == null)
                {
                    return;
                }
                // The item is marked as reached from this screen before it is handed to
                // JobDetailViewModel.
                jobItem.FromRashid = true;
                await NavigationServices.Navigate<JobDetailViewModel, RequisitionItem>(jobItem);
            }
        }

        #endregion
    }
}
