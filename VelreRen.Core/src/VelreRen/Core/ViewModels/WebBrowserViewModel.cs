/*
 * Shows a web page for a menu entry and handles two kinds of links from it. Prepare keeps the menu
 * entry and uses its Title as the page title. LinkedinProfile reads oauth_token and oauth_verifier
 * from a callback URL and builds a profile URL from them; any exception gives an empty string.
 * NavigateToJobDetails reads the jobid from a link, fetches the job list and opens the job whose
 * ContestNumber matches.
 */
using AppBussinessEntities.Model;
using AppHelper;
using BusinessLogicLayer;
using MvvmCross;
using Playground.Core.Models;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web;

namespace VelreRen.Core.ViewModels
{
    public class WebBrowserViewModel : BaseParamViewModel<MenuModel>
    {
        #region Logical Objects
        private readonly ServiceManager serviceManager;
        #endregion

        #region Properties
        MenuModel navigatedMenu;
        public MenuModel NavigatedMenu
        {
            get { return navigatedMenu; }
            set
            {
                navigatedMenu = value;
                RaisePropertyChanged(() => NavigatedMenu);
            }
        }
        #endregion

        #region Constructor

        public WebBrowserViewModel()
        {
            // Resolved from the IoC container when the view model is constructed.
            serviceManager = Mvx.IoCProvider.Resolve<BusinessLogicLayer.ServiceManager>();

        }

        #endregion

        #region Action Methods

        public override void Prepare(MenuModel parameter)
        {
            NavigatedMenu = parameter;
            // Reads Title from the parameter, so a null parameter throws NullReferenceException
            // here.
            PageTitle = NavigatedMenu.Title;
        }

        public string LinkedinProfile(string url)
        {
            // Stays empty when any step below throws, and that empty string is returned.
            string profileUrl = string.Empty;
            try
            {
                var queryParameters = UtilityMethods.DecodeQueryParameters(new Uri(url));
                string token = queryParameters["oauth_token"];
                string verifier = queryParameters["oauth_verifier"];
                profileUrl = ServicesConfigurations.LinkedinProfile(token, verifier);
            }
            catch (Exception)
            {
            }
            return profileUrl;
        }

        public async Task NavigateToJobDetails(string url)
        {
            var jobUri = new Uri(url.Replace("#", "&"));
            var jobId = HttpUtility.ParseQueryString(jobUri.Query).Get("jobid");
            // Passes true only when the current language differs from the language of the last
            // job-list fetch.
            var result = await serviceManager.GetJobList(ApplicationLanguage.CurrentLanguage != SharedData.LastFetchAPILanguage);
            if (result != null)
            {
                // Takes the first job whose ContestNumber equals the jobid value; a link to a job
                // that is not in the list opens nothing.
                var jobItem = result.FirstOrDefault(x => x.ContestNumber == jobId);
                if (jobItem == null)
                {
                    return;
                }
                // Unlike the Rashid screen, the item is not marked FromRashid before navigating.
                await NavigationServices.Navigate<JobDetailViewModel,RequisitionItem>(jobItem);
            }


        }

        #endregion
    }
}
