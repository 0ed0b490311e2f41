/*
 * Shared base for the app's screens. Each view model built on it pulls navigation, localisation,
 * dialog, storage, sharing and configuration services from the MvvmCross IoC container, exposes
 * bindable title and visibility flags, and reads localised text through a string indexer. LoadMenu
 * builds the menu entries for one category. NavigateToDetailPage, run by MenuSelectedCommand,
 * handles a tapped entry by comparing its title with localised strings and then opens a web page
 * or a built-in screen, shares the app, or changes the language. Login, logout and Rashid actions
 * are empty virtual hooks for derived classes, and screens pass data to each other through the
 * static NavigationParameter.
 */
using AppBussinessEntities.Model;
using AppHelper;
using BusinessLogicLayer;
using DataAccessLayer;
using VelreRen.Core.ViewModels.Android;
using VelreRen.Core.Manager;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugins.Core;
using MvvmCross.ViewModels;
using MvvmCross;
using Playground.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VelreRen.Core.Models;
using ServiceManager = BusinessLogicLayer.ServiceManager;

namespace VelreRen.Core.ViewModels
{
    public abstract class BaseViewModel : MvxViewModel
    {
        #region ViewModel Properties

        string _pageTitle;
        bool _progressBarVisibility;

        bool _noInternetVisibility;
        bool _webViewVisibility;
        /// <summary>
        /// Static, so one value is shared by every view model instance. A command writes it before
        /// navigating and the target screen reads it in its own Prepare.
        /// </summary>
        static object _navigationParameter;
        IMvxCommand _menuSelectedCommand;
        IMvxCommand _closeCommand;
        List<MenuModel> _menuItems;
        IMvxCommand _loginCommand;
        IMvxCommand _closeScreenCommand;
        IMvxCommand _rashidCommand;
        IMvxCommand _mySubmissionCommand;

        /// <summary>
        /// Every service is resolved from the IoC container at construction, so each one must be
        /// registered before any derived view model is created.
        /// </summary>
        public BaseViewModel()
        {
            NavigationServices = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
            ApplicationLanguage = Mvx.IoCProvider.Resolve<IApplicationLanguage>();
            MessageDialog = Mvx.IoCProvider.Resolve<IAppMessageDialog>();
            ServiceManager = Mvx.IoCProvider.Resolve<ServiceManager>();
            ServicesConfigurations = Mvx.IoCProvider.Resolve<IServicesConfigurations>();
            ApplicationManager = Mvx.IoCProvider.Resolve<IApplicationManager>();
            ApplicationStorage = Mvx.IoCProvider.Resolve<IApplicationStorage>();
            MvxShareTask = Mvx.IoCProvider.Resolve<IShare>();
            CurrentView = string.Empty;
        }

        public IMvxNavigationService NavigationServices { get; }
        public IApplicationLanguage ApplicationLanguage { get; }
        public IAppMessageDialog MessageDialog { get; }
        public IApplicationManager ApplicationManager { get; }
        public IServicesConfigurations ServicesConfigurations { get; }
        public IApplicationStorage ApplicationStorage { get; }
        public ServiceManager ServiceManager { get; }
        public IShare MvxShareTask { get; }
        public string CurrentView { get; set; } = string.Empty;

        /// <summary>
        /// Looks up localised text by key, for example this["AlertTitle"]; it yields null when no
        /// language service was resolved.
        /// </summary>
        public string this[string index]
        {
            get
            {
                return ApplicationLanguage?.GetText(index);
            }
        }

        public string PageTitle
        {
            get
            {
                return _pageTitle;
            }
            set
            {
                _pageTitle = value;
                RaisePropertyChanged(() => PageTitle);
            }
        }

        public bool ProgressBarVisibility
        {
            get
            {
                return _progressBarVisibility;
            }
            set
            {
                _progressBarVisibility = value;
                RaisePropertyChanged(() => ProgressBarVisibility);
            }
        }

        public bool NoInternetVisibility
        {
            get
            {
                return _noInternetVisibility;
            }
            set
            {
                _noInternetVisibility = value;
                RaisePropertyChanged(() => NoInternetVisibility);
            }
        }

        public bool WebViewVisibility
        {
            get
            {
                return _webViewVisibility;
            }
            set
            {
                _webViewVisibility = value;
                RaisePropertyChanged(() => WebViewVisibility);
            }
        }

        /// <summary>
        /// Carries untyped data between screens: a URL string from LoginCommand or RashidCommand,
        /// or the item DepartmentDetailViewModel casts in Prepare; LoginConfirmation clears it.
        /// </summary>
        public static object NavigationParameter
        {
            get { return _navigationParameter; }
            set { _navigationParameter = value; }
        }

        #endregion

        #region ViewModel Public methods

        /// <summary>
        /// Each command is built on first access and cached in its field, so bindings keep getting
        /// the same instance.
        /// </summary>
        public IMvxCommand MenuSelectedCommand =>
            _menuSelectedCommand ??
            (_menuSelectedCommand = new MvxCommand<Object>(NavigateToDetailPage));

        public IMvxCommand CloseCommand =>
            _closeCommand ??
            (_closeCommand = new MvxCommand(OnCloseButtonCalled));

        /// <summary>
        /// When SharedData marks both a job details view and an arrival from Rashid, closing goes
        /// to the RashidPageDetailsClose hook instead of popping this screen.
        /// </summary>
        public async void OnCloseButtonCalled()
        {
            if (SharedData.IsJobDetailsView && SharedData.IsFromRashid)
            {
                RashidPageDetailsClose();
            }
            else
            {
                await NavigationServices.Close(this);
            }
        }

        /// <summary>
        /// Takes the first branch that matches, so order matters. The Rashid title is checked
        /// before IsWebPageOpen, so on Android the Rashid hook runs; on other platforms the same
        /// entry, which LoadMenu flags IsWebPageOpen, opens in the web browser screen. Parameters
        /// that are not a MenuModel are ignored.
        /// </summary>
        public async void NavigateToDetailPage(object parameter)
        {
            if (parameter is MenuModel model)
            {
                // Titles are compared with the localised strings LoadMenu used to build the
                // entries, so both must read the same language resources.
                if (model.Title == this["RashidTitle"] && SharedData.CurrentPlatform == Platform.Android)
                {
                    Rashid();
                }
                else if (model.IsWebPageOpen)
                {
                    // Profile, account, saved search, onboarding and non-Android Rashid entries
                    // all come here and pass their ServiceUrl to the browser screen.
                    await NavigationServices.Navigate<WebBrowserViewModel, MenuModel>(model);
                }
                else if (model.Title == this["AboutVelreRen"])
                {
                    // Points the browser at a bundled HTML page, choosing the right-to-left
                    // variant when the current language is RTL.
                    var navigateParam = new MenuModel
                    {
                        ServiceUrl = ApplicationLanguage.IsRTL ? "Content/aboutUsBodyStringAR.html" : "Content/aboutUsBodyString.html",
                        Title = this["AboutVelreRen"]
                    };
                    await NavigationServices.Navigate<WebBrowserViewModel, MenuModel>(navigateParam);
                }
                else if (model.Title == this["PrivacyPolicy"])
                {
                    var navigateParam = new MenuModel
                    {
                        ServiceUrl = ApplicationLanguage.IsRTL ? "Content/privacyPolicyBodyStringAR.html" : "Content/privacyPolicyBodyString.html",
                        Title = this["PrivacyPolicy"]
                    };
                    await NavigationServices.Navigate<WebBrowserViewModel, MenuModel>(navigateParam);
                }
                else if (model.Title == this["ShareApp"])
                {
                    // iOS shares the App Store link and name; every other platform shares the Play
                    // Store ones.
                    var appUrl = SharedData.CurrentPlatform == Platform.IOS ? ServicesConfigurations.AppStoreUrl : ServicesConfigurations.PlayStoreUrl;
                    var appName = SharedData.CurrentPlatform == Platform.IOS ? this["VelreRenAppStore"] : this["VelreRenPlayStore"];
                    MvxShareTask.ShareContext(this["VelreRen"], appName, appUrl);
                }
                else if (model.Title == this["ContactUs"])
                {
                    await NavigationServices.Navigate<ContactUsViewModel>();
                }
                else if (model.Title == this["Language"])
                {
                    // The second button is the "YesAction" text, so only that answer changes the
                    // language.
                    var selectedValue = await MessageDialog.ShowAppDialog(this["LanguageSettings"], this["AlertTitle"], this["NoAction"], this["YesAction"], false);
                    if (selectedValue == DialogButton.DialogButton2)
                    {
                        ApplicationLanguage.ChangeLanguage();
                        // The root tabs screen is opened again only when the platform manager
                        // reports that it closed the current activity.
                        if (ApplicationManager.CloseCurrentActivity())
                        {
                            await NavigationServices.Navigate<TabsRootViewModel>();
                        }
                    }
                }
                else if (model.Title == this["DisabledTouchID"])
                {
                    // Stores the fingerprint flag, then rebuilds the More menu so any bound list
                    // is refreshed.
                    ApplicationStorage.AddOrUpdate("ThumbActivated", false, false);
                    MenuItems = await LoadMenu(CategoryType.More);
                }
                else if (model.Title == this["EnableTouchID"])
                {
                    ApplicationStorage.AddOrUpdate("ThumbActivated", true, false);
                    MenuItems = await LoadMenu(CategoryType.More);
                }
                else if (model.Title == this["Logout"])
                {
                    Logout();
                }
                else if (model.Title == this["Login"])
                {
                    Login();
                }
                else if (model.CategoryName == CategoryType.More)
                {
                    var navigateParam = new MenuModel();
                    navigateParam.ServiceUrl = "Content/privacyPolicyBodyString.html";
                    navigateParam.Title = this["AboutVelreRen"];
                    await NavigationServices.Navigate<ContactUsViewModel>();
                }
                else
                {
                    // Resets the shared requisition filter so that a category's job list doesn't
                    // start with filters left over from an earlier search.
                    SharedData.FilterRequisition = new RequisitionFilter();
                    await NavigationServices.Navigate<JobsViewModel, MenuModel>(model);
                }
            }
        }

        /**
         * Platform specific logout needs to injected here.
         */
        public virtual void Logout()
        {

        }

        /**
         * Platform specific login needs to injected here.
         */
        public virtual void Login()
        {

        }


        /// <summary>
        /// Empty hooks that platform-specific subclasses override; in this class the Rashid and
        /// close-from-Rashid actions do nothing.
        /// </summary>
        public virtual void Rashid()
        {

        }
        public virtual void RashidPageDetailsClose()
        {

        }


        /// <summary>
        /// Builds every entry of both categories, then keeps only those whose CategoryName equals
        /// type. Categories yields the nine job category entries. More yields eleven entries,
        /// ending with Share App and then Logout or Login depending on SharedData.IsLoggedUser.
        /// Titles are localised at build time.
        /// </summary>
        public async Task<List<MenuModel>> LoadMenu(CategoryType type)
        {
            List<MenuModel> categories = new List<MenuModel>();
            // English maps to "en"; any other current language maps to "en-GB".
            ServicesConfigurations.Lang = ApplicationLanguage.CurrentLanguage == CurrentAppLanguage.English ? "en" : "en-GB";

            categories.Add(new MenuModel() { CategoryName = CategoryType.Categories, Title = this["UAENational"], ImageName = "UAE-national-Icon", MainCategoriesType = MainCategoriesType.UAENationals, ServiceUrl = ServicesConfigurations.UAENationalsUrl });
            categories.Add(new MenuModel() { CategoryName = CategoryType.Categories, Title = this["FreshGraduate"], ImageName = "fresh-gradaute", MainCategoriesType = MainCategoriesType.FreshGraduates, ServiceUrl = ServicesConfigurations.FreshGraduateUrl });
            categories.Add(new MenuModel() { CategoryName = CategoryType.Categories, Title = this["Volunteers"], ImageName = "volunteer", MainCategoriesType = MainCategoriesType.Volunteers, ServiceUrl = ServicesConfigurations.VolunteersUrl });
            categories.Add(new MenuModel() { CategoryName = CategoryType.Categories, Title = this["SkilledJobs"], ImageName = "experinced", MainCategoriesType = MainCategoriesType.Skilled, ServiceUrl = ServicesConfigurations.SkilledJobsUrl });
            categories.Add(new MenuModel() { CategoryName = CategoryType.Categories, Title = this["PeopleofDetermination"], ImageName = "determination", MainCategoriesType = MainCategoriesType.PeopleofDetermination, ServiceUrl = ServicesConfigurations.PeopleofdeterminationUrl });
            categories.Add(new MenuModel() { CategoryName = CategoryType.Categories, Title = this["Scholarships"], ImageName = "scholership", MainCategoriesType = MainCategoriesType.Scholarships, ServiceUrl = ServicesConfigurations.ScholarshipsUrl });
            categories.Add(new MenuModel() { CategoryName = CategoryType.Categories, Title = this["FeaturedJob"], ImageName = "featured", MainCategoriesType = MainCategoriesType.FeaturedJobs, ServiceUrl = ServicesConfigurations.FeaturedjobsUrl });
            categories.Add(new MenuModel() { CategoryName = CategoryType.Categories, Title = this["HotJobs"], ImageName = "urgent-need", MainCategoriesType = MainCategoriesType.HotJobs, ServiceUrl = ServicesConfigurations.HotJobUrl });
            categories.Add(new MenuModel() { CategoryName = CategoryType.Categories, Title = this["AllJobs"], ImageName = "all jobs", MainCategoriesType = MainCategoriesType.AllJobs, ServiceUrl = ServicesConfigurations.AllJobsUrl });

            categories.Add(new MenuModel() { CategoryName = CategoryType.More, Title = this["AboutVelreRen"], ImageName = "info" });
            categories.Add(new MenuModel() { CategoryName = CategoryType.More, Title = this["MyProfile"], ImageName = "MyProfile", IsWebPageOpen = true, ServiceUrl = ServicesConfigurations.MyProfileUrl });
            categories.Add(new MenuModel() { CategoryName = CategoryType.More, Title = this["MyAccount"], ImageName = "my-account", IsWebPageOpen = true, ServiceUrl = ServicesConfigurations.MyAccountUrl });
            categories.Add(new MenuModel() { CategoryName = CategoryType.More, Title = this["MySavedSearch"], ImageName = "MySavedSearch", IsWebPageOpen = true, ServiceUrl = ServicesConfigurations.MySavedSearchesUrl });
            categories.Add(new MenuModel() { CategoryName = CategoryType.More, Title = this["Onboarding"], ImageName = "Onboarding", IsWebPageOpen = true, ServiceUrl = ServicesConfigurations.OnboardingUrl });
            categories.Add(new MenuModel() { CategoryName = CategoryType.More, Title = this["RashidTitle"], ImageName = "Rashid", IsWebPageOpen = true, ServiceUrl = ServicesConfigurations.RashidUrl });
            categories.Add(new MenuModel() { CategoryName = CategoryType.More, Title = this["ContactUs"], ImageName = "contact us" });
            categories.Add(new MenuModel() { CategoryName = CategoryType.More, Title = this["PrivacyPolicy"], ImageName = "privacy" });
            // In a right-to-left language the language entry shows the "english" image, and
            // otherwise the "Arabic-1" one, so the icon shows the language the user can switch to.
            if (ApplicationLanguage.IsRTL)
            {
                categories.Add(new MenuModel() { CategoryName = CategoryType.More, Title = this["Language"], ImageName = "english", IsDetailAvailable = false });
            }
            else
            {
                categories.Add(new MenuModel() { CategoryName = CategoryType.More, Title = this["Language"], ImageName = "Arabic-1", IsDetailAvailable = false });
            }

            categories.Add(new MenuModel() { CategoryName = CategoryType.More, Title = this["ShareApp"], ImageName = "share", IsDetailAvailable = false });
            if (SharedData.IsLoggedUser)
            {
                categories.Add(new MenuModel() { CategoryName = CategoryType.More, Title = this["Logout"], ImageName = "logout", IsDetailAvailable = false });
            }
            else
            {
                categories.Add(new MenuModel() { CategoryName = CategoryType.More, Title = this["Login"], ImageName = "Login", IsDetailAvailable = false });
            }
            // A type matching no entry gives an empty list, not null.
            return categories.Where(x => x.CategoryName.Equals(type)).ToList();
        }

        public List<MenuModel> MenuItems
        {
            get
            {
                return this._menuItems;
            }
            set
            {
                this._menuItems = value;
                RaisePropertyChanged(() => MenuItems);
            }
        }

        public IMvxCommand LoginCommand =>
            _loginCommand ??
            (_loginCommand = new MvxCommand<string>(OnLoginCommandExecuted));

        /// <summary>
        /// The URL reaches AutoLoginViewModel only through the static NavigationParameter, so it
        /// must be set before navigating.
        /// </summary>
        private async void OnLoginCommandExecuted(string url)
        {
            NavigationParameter = url;
            await NavigationServices.Navigate<AutoLoginViewModel>();
        }

        public IMvxCommand CloseScreenCommand =>
            _closeScreenCommand ??
            (_closeScreenCommand = new MvxCommand(() => ClosedScreen()));

        private async void ClosedScreen()
        {
            await NavigationServices.Close(this);
        }

        public IMvxCommand RashidCommand =>
            _rashidCommand ??
            (_rashidCommand = new MvxCommand<string>(OnRashidCommandExecuted));

        private async void OnRashidCommandExecuted(string url)
        {
            NavigationParameter = url;
            await NavigationServices.Navigate<RashidViewModel>();
        }

        public IMvxCommand MySubmissionCommand =>
           _mySubmissionCommand ??
           (_mySubmissionCommand = new MvxCommand(OnMySubmissionCommandExecuted));

        private async void OnMySubmissionCommandExecuted()
        {
            await NavigationServices.Navigate<Tab3ViewModel>();
        }

        /// <summary>
        /// Shows the not-logged-in alert, clears any pending navigation data, and always returns
        /// true once the dialog is closed.
        /// </summary>
        public async Task<bool> LoginConfirmation()
        {
            await MessageDialog.ShowAppDialog(this["ALERT_MSG_YOUR_ARE_NOT_LOGGED_IN"], this["AlertTitle"], this["OKAction"], false);
            NavigationParameter = null;
            return true;
        }

        /// <summary>
        /// Falls back to showing the key itself when no localised text exists for it; a key with no
        /// translation is displayed as typed.
        /// </summary>
        public async void ShowAppDialog(string key)
        {
            string value = this[key];
            if (string.IsNullOrEmpty(value))
                value = key;
            await MessageDialog.ShowAppDialog(value, this["AlertTitle"], "OK", false);
        }
        bool isFileUploaded;
        public bool IsFileUploaded {  get => isFileUploaded; set => isFileUploaded = value; }

        #endregion
    }
}
