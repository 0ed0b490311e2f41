/*
 * Shows one job requisition passed in through Prepare, either as a summary of description and
 * qualifications HTML or as a list of labelled information fields, chosen by SelectedSegmented.
 * Prepare stores the item before calling LoadData, which reads it, and every change of
 * SelectedSegmented rebuilds JobRequisitionDetail from that same item.
 * ShowInitialViewModelsCommand opens the summary and information child view models together, at
 * most once per instance. The apply and share commands build URLs by formatting templates from
 * IServicesConfigurations with the item's numbers. Prepare also copies the item's FromRashid flag
 * into shared app data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppBussinessEntities.Model;
using BusinessLogicLayer;
using DataAccessLayer;
using VelreRen.Core.ViewModels.Android;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Playground.Core.Models;
using ServiceManager = BusinessLogicLayer.ServiceManager;


namespace VelreRen.Core.ViewModels
{
    public class JobDetailViewModel : BaseParamViewModel<RequisitionItem>
    {
        private readonly ServiceManager serviceManager;
        private readonly IServicesConfigurations servicesConfigurations;

        /// <summary>
        /// Both dependencies come from the MvvmCross IoC container at construction, so they must be
        /// registered before this view model is created.
        /// </summary>
        public JobDetailViewModel()
        {
            serviceManager = Mvx.IoCProvider.Resolve<ServiceManager>();
            servicesConfigurations = Mvx.IoCProvider.Resolve<IServicesConfigurations>();
        }

        public override void Prepare()
        {
            base.Prepare();
        }

        /// <summary>
        /// NavigatedMenu must be set before LoadData, because LoadData reads it. With
        /// SelectedSegmented still 0, the first load builds the summary list.
        /// </summary>
        public override void Prepare(RequisitionItem parameter)
        {
            NavigatedMenu = parameter;
            PageTitle = this["JobDetails"];
            CurrentView = "JobDetails";
            AppHelper.SharedData.IsFromRashid = NavigatedMenu.FromRashid;
            LoadData();
            ShowInitialViewModelsCommand = new MvxAsyncCommand(ShowInitialViewModels);
        }

        public IMvxAsyncCommand ShowInitialViewModelsCommand { get; private set; }

        bool isViewPagerAdded;

        /// <summary>
        /// Opens both child view models concurrently. The flag is set before awaiting, so a second
        /// execution during navigation finds it true and adds nothing.
        /// </summary>
        private async Task ShowInitialViewModels()
        {
            if (!IsViewPagerAdded)
            {
                var listOfTasks = new List<Task>();
                listOfTasks.Add(NavigationServices.Navigate<JobDetailsSummaryViewModel, RequisitionItem>(NavigatedMenu));
                listOfTasks.Add(NavigationServices.Navigate<JobDetailsInformationViewModel, RequisitionItem>(NavigatedMenu));
                IsViewPagerAdded = true;
                await Task.WhenAll(listOfTasks);
            }
        }


        public bool IsViewPagerAdded
        {
            get
            {
                return isViewPagerAdded;
            }
            set
            {
                isViewPagerAdded = value;
            }
        }

        /// <summary>
        /// ProgressBarVisibility doubles as a re-entry guard: a call made while it is true returns
        /// without rebuilding.
        /// </summary>
        protected void LoadData()
        {
            if (ProgressBarVisibility)
            {
                return;
            }
            ProgressBarVisibility = true;

            List<KeyValuePair<string, string>> items = new List<KeyValuePair<string, string>>();

            // Segment 0 gives the summary. Any other value gives the information list, which reads
            // Title from several nested objects on the item, so those must be non-null there.
            if (SelectedSegmented == 0)
            {
                // Summary List 
                items.Add(new KeyValuePair<string, string>(this["JobDescription"], NavigatedMenu.DescriptionExternalHTML));
                items.Add(new KeyValuePair<string, string>(this["Qualifications"], NavigatedMenu.ExternalQualificationHTML));
            }
            else
            {
                // Information List
                items.Add(new KeyValuePair<string, string>(this["JobCategory"], NavigatedMenu.JobField.Title));
                items.Add(new KeyValuePair<string, string>(this["Employeer"], NavigatedMenu.Organization.Title));
                items.Add(new KeyValuePair<string, string>(this["EducationalLevel"], NavigatedMenu.EducationLevel.Title));
                items.Add(new KeyValuePair<string, string>(this["RequiredNationality"], NavigatedMenu.RequiredNationality.Title));
                items.Add(new KeyValuePair<string, string>(this["MonthlySalary"], NavigatedMenu.Salary.Title));
                items.Add(new KeyValuePair<string, string>(this["ScheduleTime"], NavigatedMenu.JobSchedule.Title));
                items.Add(new KeyValuePair<string, string>(this["JobPosting"], NavigatedMenu.OpenDate.ToString("dd MMM yyyy")));
                items.Add(new KeyValuePair<string, string>(this["ForPeopleOfDetermination"], NavigatedMenu.SpecialNeeds.Title));
                // A missing close date shows the localized "OnGoingUnpostingDate" text instead of
                // a date. Both dates use the day, abbreviated month and year pattern.
                if (NavigatedMenu.CloseDate != null)
                {
                    var closeDate = NavigatedMenu.CloseDate ?? DateTime.Now;
                    items.Add(new KeyValuePair<string, string>(this["UnpostingDate"], closeDate.ToString("dd MMM yyyy")));
                }
                else
                {
                    items.Add(new KeyValuePair<string, string>(this["UnpostingDate"], this["OnGoingUnpostingDate"]));
                }
            }
            // Replaces the whole collection, so bindings see one property change rather than
            // per-item events.
            JobRequisitionDetail = new MvxObservableCollection<KeyValuePair<string, string>>(items);
            ProgressBarVisibility = false;
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
        }

        public async override Task Initialize()
        {
            await base.Initialize();
        }

        /// <summary>
        /// Appends a pair only when no entry has that key. An existing key keeps its old value, so
        /// this cannot update a row.
        /// </summary>
        public void UpdateRequisitionDetail(string key, string value)
        {
            if (!jobRequisitionDetail.Any(x => x.Key == key))
            {
                JobRequisitionDetail.Add(new KeyValuePair<string, string>(key, value));
            }
        }

        private int selectedSegmented = 0;
        public int SelectedSegmented
        {
            get
            {
                return selectedSegmented;
            }
            // Changing the segment rebuilds the detail list for the new segment at once.
            set
            {
                selectedSegmented = value;
                RaisePropertyChanged(() => SelectedSegmented);
                LoadData();
            }
        }

        private MvxObservableCollection<KeyValuePair<string, string>> jobRequisitionDetail = new MvxObservableCollection<KeyValuePair<string, string>>();

        public MvxObservableCollection<KeyValuePair<string, string>> JobRequisitionDetail
        {
            get
            {
                return jobRequisitionDetail;
            }
            set
            {
                jobRequisitionDetail = value;
                RaisePropertyChanged(() => JobRequisitionDetail);
            }
        }

        private RequisitionItem navigatedMenu;
        public RequisitionItem NavigatedMenu
        {
            get
            {
                return navigatedMenu;
            }
            set
            {
                navigatedMenu = value;
                RaisePropertyChanged(() => NavigatedMenu);
            }
        }

        private string serviceUrl;
        public string ServiceUrl
        {
            get
            {
                return serviceUrl;
            }
            set
            {
                serviceUrl = value;
                RaisePropertyChanged(() => ServiceUrl);
            }
        }

        private IMvxCommand applyJobCommand;
        public IMvxCommand ApplyJobCommand
        {
            get
            {
                applyJobCommand = applyJobCommand ?? new MvxCommand(OnApplyJobCommandExecuted);
                return applyJobCommand;
            }
        }

        /// <summary>
        /// Opens the application page in ChildViewModel. The ApplyJobUrl template receives the
        /// current culture name as argument 0 and the item's Number as argument 1.
        /// </summary>
        private async void OnApplyJobCommandExecuted()
        {
            NavigationParameter = null;
            var applyJob = new MenuModel
            {
                Title = NavigatedMenu.Title,
                SubTitle = NavigatedMenu.Organization.Title,
                ServiceUrl = string.Format(servicesConfigurations.ApplyJobUrl, ApplicationLanguage.CultureInfoName, NavigatedMenu.Number),
                Number = NavigatedMenu.ContestNumber
            };
            await NavigationServices.Navigate<ChildViewModel, MenuModel>(applyJob);
        }

        private IMvxCommand actionsCommand;
        public IMvxCommand ActionsCommand
        {
            get
            {
                actionsCommand = actionsCommand ?? new MvxCommand(OnActionsCommandExecuted);
                return actionsCommand;
            }
        }

        /// <summary>
        /// Shares the item's title together with a web link built by formatting JobDetailWebUrl
        /// with the item's ContestNumber.
        /// </summary>
        private void OnActionsCommandExecuted()
        {
            var message = JobRequisitionDetail.LastOrDefault().Value;
            var shareUrl = string.Format(servicesConfigurations.JobDetailWebUrl, NavigatedMenu.ContestNumber);
            MvxShareTask.ShareContext(NavigatedMenu.Title, this["ShareJob"], shareUrl);
        }

        /// <summary>
        /// Closes this view model when the details page signals a close.
        /// </summary>
        public override void RashidPageDetailsClose()
        {
            NavigationServices.Close(this);
        }
    }
}
