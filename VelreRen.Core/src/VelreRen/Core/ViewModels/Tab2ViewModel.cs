/*
 * Lists employers with the number of jobs each one has, and filters that list by a search term.
 * LoadData fetches the employers and the job list, then counts each employer's jobs by matching
 * its comma-separated reference codes against each job's organization code. It writes a label of
 * name plus count in the current script direction and fills both lists. SearchTerm rebuilds the
 * shown list from the full one. Picking an employer stores it in NavigationParameter and opens the
 * department detail screen.
 */
using AppHelper;
using BusinessLogicLayer;
using MvvmCross.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelreRen.Core.ViewModels
{
    public class Tab2ViewModel : BaseViewModel
    {
        #region Properties

        #region AllDepartmentList

        /// <summary>
        /// The unfiltered result of the last load. Searches always filter from this list, so it
        /// must stay complete.
        /// </summary>
        List<SharepointDepartmentItem> allDepartmentList = new List<SharepointDepartmentItem>();
        public List<SharepointDepartmentItem> AllDepartmentList
        {
            get { return allDepartmentList; }
            set
            {
                allDepartmentList = value;
                RaisePropertyChanged(() => AllDepartmentList);
            }
        }

        #endregion

        #region DepartmentList

        /// <summary>
        /// The list the view shows. It is replaced with a new list on every search.
        /// </summary>
        List<SharepointDepartmentItem> departmentList = new List<SharepointDepartmentItem>();
        public List<SharepointDepartmentItem> DepartmentList
        {
            get { return departmentList; }
            set
            {
                departmentList = value;
                RaisePropertyChanged(() => DepartmentList);
            }
        }

        #endregion

        #endregion

        #region Constructor

        public Tab2ViewModel()
        {
            PageTitle = this["Employers"];
        }

        #endregion

        #region Action Methods

        public async void LoadData()
        {
            // ProgressBarVisibility doubles as a busy flag, so a call made while a load is running
            // returns at once.
            if (ProgressBarVisibility)
                return;
            ProgressBarVisibility = true;

            try
            {
                var departmentList = await ServiceManager.GetEmployers();
                var jobList = await ServiceManager.GetJobList(false);
                List<SharepointDepartmentItem> allDepartmentList = new List<SharepointDepartmentItem>();
                // Items come from the service response and are changed in place below, not copied.
                foreach (SharepointDepartmentItem item in departmentList.DepartmentItems)
                {
                    var jobCount = 0;
                    // The counts of all codes are added together. For example, codes "A1,B2" with
                    // jobs coded A1, A1 and B2 give 2 + 1 = 3. Codes are compared exactly as
                    // split, and a code listed twice counts its jobs twice.
                    foreach (var itemCode in item.TaleoReferenceNo.Split(',').ToList())
                    {
                        jobCount += jobList.Count(x => x.Organization.Code == itemCode);
                    }
                    // The Arabic name is used when the layout is right-to-left, else the English
                    // one. For example, "X" with 3 jobs is labeled "X (3)".
                    item.Name = (ApplicationLanguage.IsRTL ? item.EmployerNameArabic : item.EmployerName) + " (" + jobCount + ")";
                    item.JobCount = jobCount;
                    allDepartmentList.Add(item);
                }
                AllDepartmentList = allDepartmentList;
                // Both properties hold the same list instance until a search assigns a filtered
                // copy to DepartmentList.
                DepartmentList = AllDepartmentList;
            }
            catch (Exception ex)
            {
                // On failure the message is shown and the lists keep their previous contents. The
                // busy flag is still cleared below because the exception is not rethrown.
                ShowAppDialog(ex.Message);
            }
            ProgressBarVisibility = false;
        }
        private IMvxCommand employerSelectedCommand;
        /// <summary>
        /// Created on first read and reused; the command's argument is the selected employer.
        /// </summary>
        public IMvxCommand EmployerSelectedCommand => employerSelectedCommand = employerSelectedCommand ?? new MvxCommand<object>(OnEmployerSelected);

        public async void OnEmployerSelected(object parameter)
        {
            // The selection is passed to the next screen through NavigationParameter, set before
            // navigating.
            NavigationParameter = parameter;
            await NavigationServices.Navigate<DepartmentDetailViewModel>();
        }


        #endregion

        private string searchTerm;
        public string SearchTerm
        {
            get { return searchTerm; }
            set
            {
                // Null is stored as an empty string, so the ToLower and Contains calls below
                // always have a string to work on.
                searchTerm = value ?? string.Empty;
                // Case-insensitive substring match on the title and four name fields. It always
                // starts from the full list, so an empty or null term shows every employer again.
                DepartmentList = AllDepartmentList.Where(x => x.Title.ToLower().Contains(searchTerm.ToLower()) 
                || x.EmployerName.ToLower().Contains(searchTerm.ToLower())
                || x.EmployerNameArabic.ToLower().Contains(searchTerm.ToLower())
                || x.EmployerShortName.ToLower().Contains(searchTerm.ToLower())
                || x.EmployerShortNameArabic.ToLower().Contains(searchTerm.ToLower())).ToList();
                RaisePropertyChanged(() => SearchTerm);
            }
        }
    }
}
