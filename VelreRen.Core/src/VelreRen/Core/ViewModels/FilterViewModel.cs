/*
 * Drives the job search filter screen. It reads the shared AppHelper.SharedData.FilterRequisition
 * and shows its sort field, its sort direction and a one-line summary of each multi-select
 * criterion. The user's choices are written straight back into that same shared object as they are
 * made. Prepare must build the localized option lists before LoadFilterList runs, because the
 * selection setters translate the displayed strings back into enum values by position in those
 * lists. Picking a criterion row opens AdvancePickerViewModel for that criterion. Submit marks the
 * shared filter enabled and closes; Cancel and Reset both replace it with a fresh
 * RequisitionFilter, but only Reset stays open and redraws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppBussinessEntities.Model;
using VelreRen.Core.Models;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace VelreRen.Core.ViewModels
{
    public class FilterViewModel : BaseViewModel
    {
        public FilterViewModel()
        {
        }

        /// <summary>
        /// Sets the localized title and option lists, then loads the current shared filter into the
        /// bindable properties.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();
            PageTitle = this["Filter"];

            // The entry order here must match the index checks in the SelectedSortedBy and
            // SelectedOrderBy setters (0 = PostingDate, 1 = Relevancy, 2 = JobTitle; 0 =
            // Ascending, 1 = Descending). Building the lists before LoadFilterList lets the
            // setters compare against localized text rather than the English initial values.
            sortedByList = new List<string>() { this["PostingDate"], this["Relevancy"], this["JobTitle"] };
            orderByList = new List<string>() { this["Ascending"], this["Descending"] };
            LoadFilterList();
        }

        /// <summary>
        /// Turns the stored sort enum into the localized label shown in the picker. Any unlisted
        /// value yields the "SortedBy" placeholder, which matches no list entry, so the setter
        /// leaves the shared enum unchanged.
        /// </summary>
        private string GetSortedByType(SortbyType type)
        {
            switch (type)
            {
                case SortbyType.JobTitle:
                    return this["JobTitle"];
                case SortbyType.Relavancy:
                    return this["Relevancy"];
                case SortbyType.PostingDate:
                    return this["PostingDate"];
                default:
                    return this["SortedBy"];
            }
        }

        private string GetOrderByType(OrderByType type)
        {
            switch (type)
            {
                case OrderByType.Ascending:
                    return this["Ascending"];
                case OrderByType.Descending:
                    return this["Descending"];
                default:
                    return this["OrderBy"];
            }
        }

        /// <summary>
        /// Summarises one criterion's selections for its row. One item shows that item's Title, two
        /// or more show the "Multiple" label and an empty list shows the "Select" label. The list
        /// itself must not be null, since Count is read first.
        /// </summary>
        private string SelectionType(List<RequisitionField> fields)
        {
            if (fields.Count == 1)
            {
                return fields.FirstOrDefault().Title;
            }
            else if (fields.Count > 1)
            {
                return this["Multiple"];
            }
            else
            {
                return this["Select"];
            }
        }

        /// <summary>
        /// English defaults used only until Prepare replaces them with localized lists.
        /// </summary>
        private List<string> sortedByList = new List<string> { "Posting Date", "Relevancy", "Job Title" };
        public List<string> SortedByList
        {
            get
            {
                return sortedByList;
            }
            set
            {
                sortedByList = value;
                RaisePropertyChanged(() => SortedByList);
            }
        }

        /// <summary>
        /// Placeholder text shown before Prepare sets a real selection.
        /// </summary>
        private string selectedSortedBy = "Sorted By";
        public string SelectedSortedBy
        {
            get
            {
                return selectedSortedBy;
            }
            // Every assignment, including the ones LoadFilterList makes, writes through to the
            // shared filter immediately. There is no pending copy to discard.
            set
            {
                selectedSortedBy = value;
                RaisePropertyChanged(() => SelectedSortedBy);
                // Example: the shared SortbyType is Relavancy, so GetSortedByType returns
                // this["Relevancy"]. That equals SortedByList[1], and Relavancy is written back
                // unchanged. Text that matches no entry writes nothing.
                if (SelectedSortedBy == SortedByList[0])
                {
                    AppHelper.SharedData.FilterRequisition.SortbyType = SortbyType.PostingDate;
                }
                else if (SelectedSortedBy == SortedByList[1])
                {
                    AppHelper.SharedData.FilterRequisition.SortbyType = SortbyType.Relavancy;
                }
                else if (SelectedSortedBy == SortedByList[2])
                {
                    AppHelper.SharedData.FilterRequisition.SortbyType = SortbyType.JobTitle;
                }
            }
        }

        private List<string> orderByList = new List<string> { "Ascending", "Descending" };
        public List<string> OrderByList
        {
            get
            {
                return orderByList;
            }
            set
            {
                orderByList = value;
                RaisePropertyChanged(() => OrderByList);
            }
        }

        private string selectedOrderBy = "Order By";
        public string SelectedOrderBy
        {
            get
            {
                return selectedOrderBy;
            }
            // Same write-through mapping as SelectedSortedBy, by position in OrderByList.
            set
            {
                selectedOrderBy = value;
                RaisePropertyChanged(() => SelectedOrderBy);
                if (SelectedOrderBy == OrderByList[0])
                {
                    AppHelper.SharedData.FilterRequisition.OrderByType = OrderByType.Ascending;
                }
                else if (SelectedOrderBy == OrderByList[1])
                {
                    AppHelper.SharedData.FilterRequisition.OrderByType = OrderByType.Descending;
                }
            }
        }

        private IMvxCommand selectedCommand;
        public IMvxCommand SelectedCommand
        {
            get
            {
                selectedCommand = selectedCommand ?? new MvxCommand<Object>(OnSelectedCommandExecute);
                return selectedCommand;
            }
        }
        /// <summary>
        /// Opens the picker for the tapped criterion row. The picker gets the localized title and
        /// the FilterPropertyType that tells it which list on the shared filter to edit.
        /// </summary>
        private async void OnSelectedCommandExecute(object param)
        {
            // The command parameter must be a KeyValuePair<string, string> from FilterList; any
            // other type makes this unboxing cast throw.
            var filter = (KeyValuePair<string, string>)param;
            var pickerParam = new AdvancePickerParam { Title = this[filter.Key] };
            // The keys here must match those built in LoadFilterList. An unmatched key still
            // navigates, but PropertyName keeps its default value.
            switch (filter.Key)
            {
                case "Employers":
                    pickerParam.PropertyName = FilterPropertyType.Organization;
                    break;
                case "JobField":
                    pickerParam.PropertyName = FilterPropertyType.JobField;
                    break;
                case "EducationLevel":
                    pickerParam.PropertyName = FilterPropertyType.EducationLevel;
                    break;
                case "JobType":
                    pickerParam.PropertyName = FilterPropertyType.JobType;
                    break;
                case "ScheduleTime":
                    pickerParam.PropertyName = FilterPropertyType.JobSchedule;
                    break;
                case "MonthlySalary":
                    pickerParam.PropertyName = FilterPropertyType.Salary;
                    break;
                case "ContractType":
                    pickerParam.PropertyName = FilterPropertyType.EmployeeStatus;
                    break;
                case "JobLevel":
                    pickerParam.PropertyName = FilterPropertyType.JobLevel;
                    break;
                case "RequiredNationality":
                    pickerParam.PropertyName = FilterPropertyType.RequiredNationality;
                    break;
                case "SpecialNeeds":
                    pickerParam.PropertyName = FilterPropertyType.SpecialNeeds;
                    break;
                case "FeaturedJobs":
                    pickerParam.PropertyName = FilterPropertyType.FeaturedJobs;
                    break;
                case "HotJobs":
                    pickerParam.PropertyName = FilterPropertyType.HotJobs;
                    break;
            }
            await NavigationServices.Navigate<AdvancePickerViewModel, AdvancePickerParam>(pickerParam);
        }

        private IMvxCommand cancelCommand;
        public IMvxCommand CancelCommand
        {
            get
            {
                cancelCommand = cancelCommand ?? new MvxCommand(CancelCommandExecuted);
                return cancelCommand;
            }
        }

        private IMvxCommand resetCommand;
        public IMvxCommand ResetCommand
        {
            get
            {
                resetCommand = resetCommand ?? new MvxCommand(ResetCommandExecuted);
                return resetCommand;
            }
        }

        private IMvxCommand submitCommand;
        public IMvxCommand SubmitCommand
        {
            get
            {
                submitCommand = submitCommand ?? new MvxCommand(SubmitCommandExecuted);
                return submitCommand;
            }
        }

        /// <summary>
        /// Discards every criterion by swapping in a new filter object, since the setters have
        /// already written into the old one. It then closes the screen.
        /// </summary>
        private async void CancelCommandExecuted()
        {
            AppHelper.SharedData.FilterRequisition = new RequisitionFilter();
            await NavigationServices.Close(this);
        }

        /// <summary>
        /// Selections are already stored on the shared filter; this only flags it as active before
        /// closing.
        /// </summary>
        private async void SubmitCommandExecuted()
        {
            AppHelper.SharedData.FilterRequisition.IsFilterEnabled = true;
            await NavigationServices.Close(this);
        }

        /// <summary>
        /// Clears the enabled flag on the current filter object, replaces that object with a new
        /// default one and redraws the screen from it without closing.
        /// </summary>
        private void ResetCommandExecuted()
        {
            AppHelper.SharedData.FilterRequisition.IsFilterEnabled = false;
            AppHelper.SharedData.FilterRequisition = new RequisitionFilter();
            LoadFilterList();
        }

        /// <summary>
        /// Rebuilds every bound value from the shared filter. It is called from Prepare and again
        /// after Reset.
        /// </summary>
        private void LoadFilterList()
        {
            SelectedSortedBy = GetSortedByType(AppHelper.SharedData.FilterRequisition.SortbyType);
            SelectedOrderBy = GetOrderByType(AppHelper.SharedData.FilterRequisition.OrderByType);

            // Assigning a new collection, rather than editing the old one, raises FilterList's
            // change notification once. Each key is both a localization key for the row title and
            // the switch key used in OnSelectedCommandExecute.
            FilterList = new MvvmCross.ViewModels.MvxObservableCollection<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("JobField", SelectionType(AppHelper.SharedData.FilterRequisition.JobField)),
                new KeyValuePair<string, string>("Employers", SelectionType(AppHelper.SharedData.FilterRequisition.Organization)),
                new KeyValuePair<string, string>("EducationLevel", SelectionType(AppHelper.SharedData.FilterRequisition.EducationLevel)),
                new KeyValuePair<string, string>("JobType", SelectionType(AppHelper.SharedData.FilterRequisition.JobType)),
                new KeyValuePair<string, string>("ScheduleTime", SelectionType(AppHelper.SharedData.FilterRequisition.JobSchedule)),
                new KeyValuePair<string, string>("MonthlySalary",SelectionType(AppHelper.SharedData.FilterRequisition.Salary)),
                new KeyValuePair<string, string>("ContractType", SelectionType(AppHelper.SharedData.FilterRequisition.EmployeeStatus)),
                new KeyValuePair<string, string>("JobLevel",  SelectionType(AppHelper.SharedData.FilterRequisition.JobLevel)),
                new KeyValuePair<string, string>("RequiredNationality",  SelectionType(AppHelper.SharedData.FilterRequisition.RequiredNationality)),
                new KeyValuePair<string, string>("SpecialNeeds",  SelectionType(AppHelper.SharedData.FilterRequisition.SpecialNeeds)),
                new KeyValuePair<string, string>("FeaturedJobs",  SelectionType(AppHelper.SharedData.FilterRequisition.FeaturedJobs)),
                new KeyValuePair<string, string>("HotJobs",  SelectionType(AppHelper.SharedData.FilterRequisition.HotsJobs))
            };
        }

        private MvxObservableCollection<KeyValuePair<string, string>> filterList = new MvxObservableCollection<KeyValuePair<string, string>>();
        public MvxObservableCollection<KeyValuePair<string, string>> FilterList
        {
            get
            {
                return filterList;
            }
            set
            {
                filterList = value;
                RaisePropertyChanged(() => FilterList);
            }
        }
    }

}
