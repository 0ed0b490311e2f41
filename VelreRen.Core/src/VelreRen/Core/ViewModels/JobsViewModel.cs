/*
 * Shows the job requisitions for the menu entry passed in at navigation, and keeps them filtered,
 * searched and sorted. Prepare stores the MenuModel, and LoadData must run after it because it
 * reads NavigatedMenu. LoadData fetches jobs through ServiceManager into
 * AppHelper.SharedData.CurrentRequisitionList, seeds the shared filter from the menu when none is
 * enabled, then calls FilteredList. FilteredList reads that shared list and shared filter, narrows
 * by filter fields and search text, orders via GetOrderJobList, and publishes a new
 * JobRequisitionList with a counted page title. Every SearchTerm change reruns FilteredList, and
 * the commands open job details or the filter screen, or close this screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppBussinessEntities.Model;
using AppHelper;
using BusinessLogicLayer;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Playground.Core.Models;

namespace VelreRen.Core.ViewModels
{
    public class JobsViewModel : BaseParamViewModel<MenuModel>
    {
        readonly ServiceManager serviceManager;
        string searchTerm;
        
        /// <summary>
        /// Starts empty so bindings have a list before the first load; FilteredList replaces it
        /// whole, while UpdateRequisitionList adds into it in place.
        /// </summary>
        MvxObservableCollection<RequisitionItem> jobRequisitionList = new MvxObservableCollection<RequisitionItem>();
        bool isFilterApplied;
        JobSearchResponse jobSearchResult;
        MenuModel navigatedMenu;

        public JobsViewModel(IMvxNavigationService navigationService)
        {
            serviceManager = MvvmCross.Mvx.IoCProvider.Resolve<ServiceManager>();
        }

        public override void Prepare()
        {
            base.Prepare();
        }

        public override void Prepare(MenuModel parameter)
        {
            NavigatedMenu = parameter;
        }

        public async void LoadData(bool isRefresh = false)
        {
            // The progress flag doubles as a busy guard: a call made while a load is running
            // returns at once, so fetches never overlap. The flag is cleared after the try/catch,
            // so an exception caught there still frees it.
            if(this.ProgressBarVisibility)
            {
                return;
            }

            this.ProgressBarVisibility = true;

            // Reset here because the Exists overloads only ever set it to true; it ends true once
            // any non-empty filter criterion has been checked during filtering.
            IsFilterApplied = false;
            
            PageTitle = NavigatedMenu.Title;
            try
            {
                if (NavigatedMenu.ServiceCallEnabled)
                {
                    if(!isRefresh)
                    {
                        // A change of app language since the last fetch forces a refresh, so a
                        // cached list in the old language is not shown; a failed fetch leaves the
                        // marker as it was.
                        isRefresh = ApplicationLanguage.CurrentLanguage != AppHelper.SharedData.LastFetchAPILanguage;
                    }

                    var result = await serviceManager.GetJobList(isRefresh);
                    AppHelper.SharedData.LastFetchAPILanguage = ApplicationLanguage.CurrentLanguage;
                    // A null result changes nothing on screen, though the language marker above
                    // has already been updated.
                    if (result != null)
                    {
                        AppHelper.SharedData.CurrentRequisitionList = result;

                        // A filter that is already enabled in SharedData is kept; otherwise the
                        // menu's own filter is installed and enabled so FilteredList applies it.
                        if(!AppHelper.SharedData.FilterRequisition.IsFilterEnabled)
                        {
                            AppHelper.SharedData.FilterRequisition = NavigatedMenu.GetFilter();
                            AppHelper.SharedData.FilterRequisition.IsFilterEnabled = true;
                        }
                        FilteredList(SearchTerm);
                    }
                }
            }
            catch (Exception ex)
            {
                ShowAppDialog(ex.Message);
            }

            this.ProgressBarVisibility = false;
        }

        /// <summary>
        /// Matches one item field against one filter criterion. A null or empty criterion list
        /// places no limit and returns true. Otherwise the item passes when any entry's Number
        /// equals the field's Number or its Code; for example, entries numbered 4 and 9 match a
        /// field with Number 7 and Code 9 on its Code. Any exception, such as one from a null
        /// field, makes the result false.
        /// </summary>
        bool Exists(List<RequisitionField> requisitionFields, RequisitionField requisitionField)
        {
            bool ret = false;
            try
            {
                if (requisitionFields == null || requisitionFields.Count == 0)
                {
                    ret = true;
                }
                else
                {
                    // Side effect: a non-empty criterion marks the filter as applied, even when
                    // the item then fails it.
                    IsFilterApplied = true;
                    ret = requisitionFields.Exists(x => x.Number == requisitionField.Number || x.Number == requisitionField.Code);
                }
            }
            catch { }

            return ret;
        }

        /// <summary>
        /// Same rule for the boolean hot-job flag. An empty criterion list passes; otherwise a true
        /// flag needs an entry numbered "1" and a false flag needs one numbered "2", so a list
        /// holding both admits every item.
        /// </summary>
        bool Exists(List<RequisitionField> requisitionFields, bool hotJob)
        {
            bool ret = false;
            try
            {
                if (requisitionFields == null || requisitionFields.Count == 0)
                {
                    ret = true;
                }
                else
                {
                    IsFilterApplied = true;
                    if (hotJob)
                    {
                        ret = requisitionFields.Exists(x => x.Number == "1");
                    }
                    else
                    {
                        ret = requisitionFields.Exists(x => x.Number == "2");
                    }
                }
            }
            catch { }

            return ret;
        }

        bool Exists(RequisitionFilter requisitionFilter, RequisitionItem requisitionItem)
        {
            // An item passes only when all twelve criteria pass. && stops at the first failure, so
            // later criteria are not evaluated for that item and do not touch IsFilterApplied.
            if(Exists(requisitionFilter.EducationLevel, requisitionItem.EducationLevel) &&
               Exists(requisitionFilter.EmployeeStatus, requisitionItem.EmployeeStatus) && 
               Exists(requisitionFilter.FeaturedJobs, requisitionItem.FeaturedJobs) &&
               Exists(requisitionFilter.JobField, requisitionItem.JobField) &&
               Exists(requisitionFilter.JobLevel, requisitionItem.JobLevel) &&
               Exists(requisitionFilter.JobSchedule, requisitionItem.JobSchedule) &&
               Exists(requisitionFilter.JobType, requisitionItem.JobType) &&
               Exists(requisitionFilter.Organization, requisitionItem.Organization) &&
               Exists(requisitionFilter.RequiredNationality, requisitionItem.RequiredNationality) && 
               Exists(requisitionFilter.Salary, requisitionItem.Salary) &&
               Exists(requisitionFilter.SpecialNeeds, requisitionItem.SpecialNeeds) &&
               Exists(requisitionFilter.HotsJobs, requisitionItem.HotJob))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// With no shared list, returns without touching the title or the current collection.
        /// Otherwise it keeps the items that pass the enabled filter, or all items, then narrows
        /// them by search text and sorts them.
        /// </summary>
        public void FilteredList(string searchText = "")
        {
            if (AppHelper.SharedData.CurrentRequisitionList == null || AppHelper.SharedData.CurrentRequisitionList.Count == 0)
            {
                return; 
            }

            List<RequisitionItem> list = new List<RequisitionItem>();

            if (AppHelper.SharedData.FilterRequisition.IsFilterEnabled)
            {
                foreach (var item in AppHelper.SharedData.CurrentRequisitionList)
                {
                    if(Exists(AppHelper.SharedData.FilterRequisition, item))
                    {
                        list.Add(item);
                    }
                }
            }
            else
            {
                list  = AppHelper.SharedData.CurrentRequisitionList;
            }

            if (!string.IsNullOrEmpty(searchText))
            {
                // Case-insensitive substring search, since both sides are lower-cased: "eng"
                // matches the title "Senior Engineer". A job is kept when its title, its
                // organization title or its qualification HTML contains the text.
                searchText =  searchText.ToLower();
                list = list.Where(x => x.Title.ToLower().Contains(searchText)
                || x.Organization.Title.ToLower().Contains(searchText)
                || x.ExternalQualificationHTML.ToLower().Contains(searchText)
                || x.ExternalQualificationHTML.ToLower().Contains(searchText)).ToList();
            }

            // The count is taken after filtering and search; a menu titled "All Jobs" with 12
            // matches gives "All Jobs (12)".
            PageTitle = NavigatedMenu.Title + " (" + list.Count.ToString() + ")";

            JobRequisitionList = new MvxObservableCollection<RequisitionItem>(GetOrderJobList(list));
        }

        /// <summary>
        /// Sorts by posting date or by title in the chosen direction, then stably by HotJob
        /// descending, so hot jobs come first and each group keeps the first ordering. Example,
        /// posting date descending with A (hot, opened day 1), B (not hot, day 5) and C (hot, day
        /// 3): the first pass gives B, C, A and the second gives C, A, B. Any other combination
        /// returns the items in their incoming order.
        /// </summary>
        private List<RequisitionItem> GetOrderJobList(List<RequisitionItem> items)
        {
            if(AppHelper.SharedData.FilterRequisition.SortbyType == SortbyType.PostingDate && 
               AppHelper.SharedData.FilterRequisition.OrderByType == OrderByType.Descending)
            {
                items = items.OrderByDescending(x => x.OpenDate).ToList().OrderByDescending(x => x.HotJob).ToList();
            }
            else if(AppHelper.SharedData.FilterRequisition.SortbyType == SortbyType.PostingDate &&
                    AppHelper.SharedData.FilterRequisition.OrderByType == OrderByType.Ascending)
            {
                items = items.OrderBy(x => x.OpenDate).ToList().OrderByDescending(x => x.HotJob).ToList();
            }
            else if(AppHelper.SharedData.FilterRequisition.SortbyType == SortbyType.JobTitle &&
                    AppHelper.SharedData.FilterRequisition.OrderByType == OrderByType.Ascending)
            {
                items = items.OrderBy(x => x.Title).ToList().OrderByDescending(x => x.HotJob).ToList();
            }
            else if (AppHelper.SharedData.FilterRequisition.SortbyType == SortbyType.JobTitle &&
                    AppHelper.SharedData.FilterRequisition.OrderByType == OrderByType.Descending)
            {
                items = items.OrderByDescending(x => x.Title).ToList().OrderByDescending(x => x.HotJob).ToList();
            }

            return items;
        }

        public string SearchTerm
        {
            get
            {
                return searchTerm;
            }
            set
            {
                searchTerm = value;
                FilteredList(searchTerm);
                RaisePropertyChanged(() => SearchTerm);
            }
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

        public bool IsFilterApplied
        {
            get
            {
                return isFilterApplied;
            }

            set
            {
                isFilterApplied = value;
                RaisePropertyChanged(() => IsFilterApplied);
            }
        }

        public JobSearchResponse JobSearchResult
        {
            get
            {
                return jobSearchResult;
            }

            set
            {
                jobSearchResult = value;
                RaisePropertyChanged(() => JobSearchResult);
            }
        }

        /// <summary>
        /// Appends incoming items not yet in the shown collection, in their order; an item repeated
        /// within the input is added once, because the first copy is then contained. Adding happens
        /// in place, so collection change events fire but the counted page title is not updated.
        /// </summary>
        public void UpdateRequisitionList(List<RequisitionItem> requisitionList)
        {
            foreach (RequisitionItem requisitionItem in requisitionList)
            {
                if (!jobRequisitionList.Contains(requisitionItem))
                {
                    jobRequisitionList.Add(requisitionItem);
                }
            }
        }

        public MvxObservableCollection<RequisitionItem> JobRequisitionList
        {
            get
            {
                return jobRequisitionList;
            }

            set
            {
                jobRequisitionList = value;
                RaisePropertyChanged(() => JobRequisitionList);
            }
        }

        public MenuModel NavigatedMenu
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

        public void Init()
        {

        }

        public override void Start()
        {
            base.Start();
        }

        MvxCommand webViewNavigationCommand;
        public IMvxCommand WebViewNavigationCommand
        {
            get
            {
                webViewNavigationCommand = webViewNavigationCommand ?? new MvxCommand(WebViewNavigation);
                return webViewNavigationCommand;
            }
        }
        async void WebViewNavigation()
        {
            await NavigationServices.Close(this);
        }

        MvxCommand<RequisitionItem> menuItemCommand;
        public IMvxCommand MenuItemCommand
        {
            get
            {
                // Created on first read and reused afterwards, so bindings always receive the same
                // command instance.
                menuItemCommand = menuItemCommand ?? new MvxCommand<RequisitionItem>(OnMenuItemExecuted);
                return menuItemCommand;
            }
        }
        async void OnMenuItemExecuted(RequisitionItem parameter)
        {
            // A null item is ignored; otherwise the tapped item is passed to JobDetailViewModel as
            // its parameter.
            if (parameter != null)
                await NavigationServices.Navigate<JobDetailViewModel, RequisitionItem>(parameter);
        }

        MvxCommand filterCommand;
        public IMvxCommand FilterCommand
        {
            get
            {
                filterCommand = filterCommand ?? new MvxCommand(OnFilterCommandExecuted);
                return filterCommand;
            }
        }
        async void OnFilterCommandExecuted()
        {
            // Opens the filter screen without a parameter; this screen reads its filter from
            // AppHelper.SharedData.FilterRequisition whenever it next filters.
            await NavigationServices.Navigate<FilterViewModel>();
        }
    }
}
