/*
 * Screen for applying to a job. Prepare receives the selected MenuModel, keeps it in NavigatedMenu
 * and sets the page title. WebViewNavigationCommand closes the screen. LinkedinApplyJob turns a
 * redirect URL's OAuth query values, together with the job's Number, into a job detail string via
 * the services configuration.
 */
using AppHelper;
using BusinessLogicLayer;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross;
using MvvmCross.ViewModels;
using Playground.Core.Models;
using System;
using System.Threading.Tasks;

namespace VelreRen.Core.ViewModels
{
    public class ChildViewModel : BaseParamViewModel<MenuModel>
    {
        readonly IMvxNavigationService _navigationService;
        private readonly ServiceManager serviceManager;

        /// <summary>
        /// The navigation service comes through the constructor; the service manager is pulled from
        /// the IoC container.
        /// </summary>
        public ChildViewModel(IMvxNavigationService navigationService)
        {
            this._navigationService = navigationService;
            this.serviceManager = Mvx.IoCProvider.Resolve<ServiceManager>();
        }

        public override void Prepare()
        {
            base.Prepare();
        }

        /// <summary>
        /// NavigatedMenu must be set here before LinkedinApplyJob runs, because that method reads
        /// its Number.
        /// </summary>
        public override void Prepare(MenuModel parameter)
        {
            NavigatedMenu = parameter;

            PageTitle = this["ApplyForJob"];
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
        }

        public override async Task Initialize()
        {
            await base.Initialize();
        }

        MenuModel _navigatedMenu;
        public MenuModel NavigatedMenu
        {
            get { return _navigatedMenu; }
            set { _navigatedMenu = value; RaisePropertyChanged(() => NavigatedMenu); }
        }
        public void Init()
        {
        }

        public override void Start()
        {
            base.Start();
        }

        IMvxCommand webViewNavigationCommand;
        public IMvxCommand WebViewNavigationCommand =>
            webViewNavigationCommand ??
            (webViewNavigationCommand = new MvxCommand(WebViewNavigation));

        private async void WebViewNavigation()
        {
            await _navigationService.Close(this);

        }

        /// <summary>
        /// Reads the oauth_token and oauth_verifier query values from the given URL. Any exception
        /// thrown while parsing, reading them or building the result, such as a malformed URL or an
        /// unset NavigatedMenu, makes it return an empty string.
        /// </summary>
        public string LinkedinApplyJob(string url)
        {
            string jobDetail = string.Empty;
            try
            {
                var queryParameters = AppHelper.UtilityMethods.DecodeQueryParameters(new Uri(url));
                string oAuthToken = queryParameters["oauth_token"];
                string oAuthVerifier = queryParameters["oauth_verifier"];
                jobDetail = ServicesConfigurations.LinkedinApplyJob(NavigatedMenu.Number, oAuthToken, oAuthVerifier);

            }
            catch (Exception)
            {
            }
            return jobDetail;

        }
    }
}
