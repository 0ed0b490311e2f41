/*
 * Detail screen for one department. Prepare takes the department item from the shared static
 * NavigationParameter and derives a title, a localised job count line and whether the careers
 * button is enabled. SubmitCommand opens the jobs list filtered to that department as an employer.
 */
using AppBussinessEntities.Model;
using AppHelper;
using BusinessLogicLayer;
using MvvmCross.Commands;
using Playground.Core.Models;
using System;

namespace VelreRen.Core.ViewModels
{
    public class DepartmentDetailViewModel : BaseViewModel
    {
        SharepointDepartmentItem departmentItem;
        string numberOfJobs;
        bool isCareersButtonEnabled;

        public DepartmentDetailViewModel()
        {
        }

        /// <summary>
        /// The caller must set NavigationParameter to a SharepointDepartmentItem before navigating
        /// here; any other non-null value makes the cast throw. RTL languages show the Arabic
        /// employer name as the title.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();
            DepartmentItem = (SharepointDepartmentItem)NavigationParameter;
            PageTitle = ApplicationLanguage.IsRTL ? DepartmentItem.EmployerNameArabic : DepartmentItem.Title;
            // The localised "NumberOfPost" text is a format string; if it were "{0} posts" and
            // JobCount were 3, this would give "3 posts".
            NumberOfJobs = string.Format(this["NumberOfPost"], DepartmentItem.JobCount);
            // The careers button is enabled only when the department has at least one job.
            IsCareersButtonEnabled = DepartmentItem.JobCount > 0;
        }

        #region Bindable Properties

        public SharepointDepartmentItem DepartmentItem
        {
            get
            {
                return departmentItem;
            }
            set
            {
                departmentItem = value;
                RaisePropertyChanged(() => DepartmentItem);
            }
        }

        public string NumberOfJobs
        {
            get
            {
                return numberOfJobs;
            }
            set
            {
                numberOfJobs = value;
                RaisePropertyChanged(() => NumberOfJobs);
            }
        }

        public bool IsCareersButtonEnabled
        {
            get
            {
                return isCareersButtonEnabled;
            }
            set
            {
                isCareersButtonEnabled = value;
                RaisePropertyChanged(() => IsCareersButtonEnabled);
            }
        }
        #endregion
        #region ICommand Methods

        IMvxCommand submitCommand;
        public IMvxCommand SubmitCommand =>
                    submitCommand ??
                    (submitCommand = new MvxCommand<object>(NavigateToView));

        /// <summary>
        /// Resets the shared requisition filter, then opens the jobs list as an Employers category.
        /// The employer name matches the language direction and the department's Taleo reference
        /// number is passed as Number.
        /// </summary>
        private async void NavigateToView(object parameter)
        {
            SharedData.FilterRequisition = new RequisitionFilter();
            var employerName = ApplicationLanguage.IsRTL ? DepartmentItem.EmployerNameArabic : DepartmentItem.EmployerName;
            MenuModel model = new MenuModel { Title = employerName, MainCategoriesType = MainCategoriesType.Employers ,Number =DepartmentItem.TaleoReferenceNo};
            await NavigationServices.Navigate<JobsViewModel, MenuModel>(model);
        }

        #endregion
    }
}
