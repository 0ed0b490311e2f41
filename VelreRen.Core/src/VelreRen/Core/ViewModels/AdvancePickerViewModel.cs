/*
 * Lets the user pick values for one requisition filter field and saves the choice into the shared
 * filter state. Prepare stores the parameter and calls LoadData. LoadData groups the current
 * requisition list by the chosen field's Title, or by the hot-job flag, counts each group and
 * marks groups already in the saved filter. The rows are kept twice: AllGroupItems holds every
 * row, while GroupItems is what the view shows and is replaced whenever SearchTerm changes or an
 * item is tapped. SubmitCommand turns the selected rows of the full list back into
 * RequisitionField records, writes them to the matching FilterRequisition property and closes the
 * screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using VelreRen.Core.Models;
using AppHelper;
using AppBussinessEntities.Model;

namespace VelreRen.Core.ViewModels
{
    /// <summary>
    /// Receives its AdvancePickerParam through Prepare. The parameter's PickerSelectionType and
    /// PropertyName drive every later step, so the commands rely on Prepare having run first.
    /// </summary>
    public class AdvancePickerViewModel : BaseParamViewModel<AdvancePickerParam>
    {
        #region Properties
        AdvancePickerParam advancePickerParam;
        string searchTerm;
        /// <summary>
        /// Unfiltered rows built by LoadData. The search filters from this list rather than from
        /// GroupItems, so clearing the search brings back every row.
        /// </summary>
        private List<AdvancePickerTemplate> AllGroupItems { get; set; } = new List<AdvancePickerTemplate>();
        public AdvancePickerParam AdvancePickerParam
        {
            get { return advancePickerParam; }
            set
            {
                advancePickerParam = value; RaisePropertyChanged(() => AdvancePickerParam);
            }
        }
        /// <summary>
        /// A plain public field, not a property, so changing it raises no property-changed
        /// notification to a bound view.
        /// </summary>
        public bool IsSearchBarVisible = true;
        private List<AdvancePickerTemplate> groupItems { get; set; } = new List<AdvancePickerTemplate>();
        #endregion
        #region Constructor
        /// <summary>
        /// Rows the view shows. Every setter call in this class passes a newly built list, and
        /// together with the notification this lets the bound view rebuild. Changing an item in
        /// place does not notify through this property.
        /// </summary>
        public List<AdvancePickerTemplate> GroupItems
        {
            get { return groupItems; }
            set { groupItems = value; RaisePropertyChanged(() => GroupItems); }
        }
        public string SearchTerm
        {
            get { return searchTerm; }
            set
            {
                searchTerm = value ?? string.Empty;
                // Case-insensitive substring match on Title, which includes the count suffix, so
                // typing a digit can match the count. A null search term shows every item.
                GroupItems = AllGroupItems.Where(x => x.Title.ToLower().Contains(searchTerm.ToLower())).ToList();
                RaisePropertyChanged(() => SearchTerm);
            }
        }
        IMvxCommand selectedCommand;
        public IMvxCommand SelectedCommand
        {
            get
            {
                // Created on first access and reused afterwards, so repeated reads of the property
                // return the same command.
                selectedCommand = selectedCommand ?? new MvxCommand<object>(SelectedCommandExecute);
                return selectedCommand;
            }
        }

        IMvxCommand submitCommand;
        public IMvxCommand SubmitCommand
        {
            get
            {
                submitCommand = submitCommand ?? new MvxCommand(SubmitCommandExecuted);
                return submitCommand;
            }
        }
        public string SelectedIds { get; private set; }
        #endregion
        #region Private Methods
        /// <summary>
        /// Toggles the tapped row. The parameter must be an AdvancePickerTemplate, because the cast
        /// throws otherwise. Rows are matched by Id, not by reference. A selection type other than
        /// Multiple or Single leaves the rows unchanged.
        /// </summary>
        public void SelectedCommandExecute(object parameter)
        {
            var selectedItem = (AdvancePickerTemplate)parameter;
            if (AdvancePickerParam.PickerSelectionType == AdvancePickerSelectionType.Multiple)
            {
                // In Multiple mode only the matching row flips. For example, if A is selected and
                // B is not, tapping B leaves both selected.
                GroupItems = groupItems.Select(x =>
                {
                    if (x.Id == selectedItem.Id)
                    {
                        x.IsSelected = !x.IsSelected;
                    }
                    return x;
                }).ToList();

            }
            else if (AdvancePickerParam.PickerSelectionType == AdvancePickerSelectionType.Single)
            {
                // In Single mode the matching row flips and every other row in the shown list is
                // cleared. Tapping the already selected row therefore leaves nothing selected.
                GroupItems = groupItems.Select(x =>
                {
                    if (x.Id == selectedItem.Id)
                    {
                        x.IsSelected = !x.IsSelected;
                    }
                    else
                    {
                        x.IsSelected = false;
                    }
                    return x;
                }).ToList();
            }
        }
        /// <summary>
        /// Saves the items selected in the full list, so a selection hidden by an active search is
        /// kept. An unknown property type saves nothing but still closes the screen.
        /// </summary>
        public async void SubmitCommandExecuted()
        {
            var selectedItems = AllGroupItems.Where(x => x.IsSelected).ToList();
            // An empty selection gives an empty list. That list is still written below, so it
            // clears that filter field.
            var selectedRecord = Convert(selectedItems);
            switch (AdvancePickerParam.PropertyName)
            {
                case FilterPropertyType.Organization:
                    AppHelper.SharedData.FilterRequisition.Organization = selectedRecord;
                    break;
                case FilterPropertyType.JobField:
                    AppHelper.SharedData.FilterRequisition.JobField = selectedRecord;
                    break;
                case FilterPropertyType.EducationLevel:
                    AppHelper.SharedData.FilterRequisition.EducationLevel = selectedRecord;
                    break;
                case FilterPropertyType.JobType:
                    AppHelper.SharedData.FilterRequisition.JobType = selectedRecord;
                    break;
                case FilterPropertyType.JobSchedule:
                    AppHelper.SharedData.FilterRequisition.JobSchedule = selectedRecord;
                    break;
                case FilterPropertyType.Salary:
                    AppHelper.SharedData.FilterRequisition.Salary = selectedRecord;
                    break;
                case FilterPropertyType.EmployeeStatus:
                    AppHelper.SharedData.FilterRequisition.EmployeeStatus = selectedRecord;
                    break;
                case FilterPropertyType.JobLevel:
                    AppHelper.SharedData.FilterRequisition.JobLevel = selectedRecord;
                    break;
                case FilterPropertyType.RequiredNationality:
                    AppHelper.SharedData.FilterRequisition.RequiredNationality = selectedRecord;
                    break;
                case FilterPropertyType.SpecialNeeds:
                    AppHelper.SharedData.FilterRequisition.SpecialNeeds = selectedRecord;
                    break;
                case FilterPropertyType.FeaturedJobs:
                    AppHelper.SharedData.FilterRequisition.FeaturedJobs = selectedRecord;
                    break;
                case FilterPropertyType.HotJobs:
                    AppHelper.SharedData.FilterRequisition.HotsJobs = selectedRecord;
                    break;
                default:
                    break;
            }
            await NavigationServices.Close(this);
        }
        /// <summary>
        /// Maps picker rows back to filter records. Name, which has no count suffix, becomes Title,
        /// and Id becomes Number. Order follows the input, and an empty input gives an empty list.
        /// </summary>
        List<RequisitionField> Convert(List<AdvancePickerTemplate> filters)
        {
            var requisitionFields = new List<RequisitionField>();
            foreach (var item in filters)
            {
                var requisitionField = new RequisitionField();
                requisitionField.Title = item.Name;
                requisitionField.Number = item.Id;
                requisitionFields.Add(requisitionField);
            }

            return requisitionFields;
        }

        /// <summary>
        /// Builds the two fixed rows for the hot-job filter from each requisition's HotJob flag. Id
        /// "2" counts requisitions without the flag and Id "1" counts those with it. For example,
        /// 10 requisitions with 3 hot give the NoAction text with "(7)" and the YesAction text with
        /// "(3)". A row starts selected when the saved filter holds its Id as a Number, so
        /// filteredFilter must be non-null. A null requisition list yields no rows.
        /// </summary>
        List<AdvancePickerTemplate> HotJobConvert(List<RequisitionItem> requisitionItems, List<RequisitionField> filteredFilter)
        {
            List<AdvancePickerTemplate> filteredValuesTemplate = new List<AdvancePickerTemplate>();
            if(requisitionItems == null)
			{
                return filteredValuesTemplate;
			}
            var hotJobCount = requisitionItems.Count(x => x.HotJob);
            var otherJobCount = requisitionItems.Count - hotJobCount;
            var title = $"{this["NoAction"]} ({otherJobCount})";
            var isSelected = filteredFilter.Exists(x => x.Number == "2");
            filteredValuesTemplate.Add(new AdvancePickerTemplate()
            {
                Title = title,
                Name = this["NoAction"],
                IsSelected = isSelected,
                Id = "2"
            });

            title = $"{this["YesAction"]} ({hotJobCount})";
            isSelected = filteredFilter.Exists(x => x.Number == "1");
            filteredValuesTemplate.Add(new AdvancePickerTemplate()
            {
                Title = title,
                Name = this["YesAction"],
                IsSelected = isSelected,
                Id = "1"
            });

            // Sorted by the localized title text, so which row comes first depends on the display
            // language.
            return filteredValuesTemplate.OrderBy(x => x.Title).ToList();
        }

        /// <summary>
        /// Turns each group of same-Title fields into one row titled with the key and the group
        /// size. For example, three requisitions whose field Title is "Sales" give "Sales (3)". The
        /// row's Id is the Number of the group's first field, so fields that share a Title but
        /// differ in Number collapse into one row. A row starts selected when a saved filter
        /// record's Number equals that Id or the first field's Code.
        /// </summary>
        List<AdvancePickerTemplate> Convert(IEnumerable<IGrouping<string, RequisitionField>> requisitionFields, List<RequisitionField> filteredFilter)
        {
            List<AdvancePickerTemplate> filteredValuesTemplate = new List<AdvancePickerTemplate>();
            if (requisitionFields == null)
            {
                return filteredValuesTemplate;
            }
            foreach (var item in requisitionFields)
            {
                var title= $"{item.Key} ({item.Count()})";
                var id = item.FirstOrDefault().Number;
                var isSelected = filteredFilter.Exists(x=>x.Number==id || x.Number==item.FirstOrDefault().Code);
                filteredValuesTemplate.Add(new AdvancePickerTemplate()
                {
                    Title = title,
                    Name = item.Key,
                    IsSelected = isSelected,
                    Id = id
                });
            }
            return filteredValuesTemplate.OrderBy(x=>x.Title).ToList();
        }
        /// <summary>
        /// Fills both row lists for the field named by propertyName. Each case except HotJobs takes
        /// one property from every requisition in the shared current list, groups the results by
        /// Title and passes Convert the saved selection for the same field. A property type with no
        /// case leaves both lists empty.
        /// </summary>
        private void LoadData(FilterPropertyType propertyName)
        {
            var filteredValuesTemplate = new List<AdvancePickerTemplate>();
            switch (propertyName)
            {
                case FilterPropertyType.Organization:
                    var reqOrganizations = AppHelper.SharedData.CurrentRequisitionList.Select(x => x.Organization).GroupBy(p => p.Title);
                    filteredValuesTemplate = Convert(reqOrganizations, AppHelper.SharedData.FilterRequisition.Organization);
                    break;
                case FilterPropertyType.JobField:
                    var reqJobField = AppHelper.SharedData.CurrentRequisitionList.Select(x => x.JobField).GroupBy(p => p.Title);
                    filteredValuesTemplate = Convert(reqJobField, AppHelper.SharedData.FilterRequisition.JobField);
                    break;
                case FilterPropertyType.EducationLevel:
                    var reqEducationLevel = AppHelper.SharedData.CurrentRequisitionList.Select(x => x.EducationLevel).GroupBy(p => p.Title);
                    filteredValuesTemplate = Convert(reqEducationLevel, AppHelper.SharedData.FilterRequisition.EducationLevel);
                    break;
                case FilterPropertyType.JobType:
                    var reqJobType = AppHelper.SharedData.CurrentRequisitionList.Select(x => x.JobType).GroupBy(p => p.Title);
                    filteredValuesTemplate = Convert(reqJobType, AppHelper.SharedData.FilterRequisition.JobType);
                    break;
                case FilterPropertyType.JobSchedule:
                    var reqJobSchedule = AppHelper.SharedData.CurrentRequisitionList.Select(x => x.JobSchedule).GroupBy(p => p.Title);
                    filteredValuesTemplate = Convert(reqJobSchedule, AppHelper.SharedData.FilterRequisition.JobSchedule);
                    break;
                case FilterPropertyType.Salary:
                    var reqSalary = AppHelper.SharedData.CurrentRequisitionList.Select(x => x.Salary).GroupBy(p => p.Title);
                    filteredValuesTemplate = Convert(reqSalary, AppHelper.SharedData.FilterRequisition.Salary);
                    break;
                case FilterPropertyType.EmployeeStatus:
                    var reqEmployeeStatus = AppHelper.SharedData.CurrentRequisitionList.Select(x => x.EmployeeStatus).GroupBy(p => p.Title);
                    filteredValuesTemplate = Convert(reqEmployeeStatus, AppHelper.SharedData.FilterRequisition.EmployeeStatus);
                    break;
                case FilterPropertyType.JobLevel:
                    var reqJobLevel = AppHelper.SharedData.CurrentRequisitionList.Select(x => x.JobLevel).GroupBy(p => p.Title);
                    filteredValuesTemplate = Convert(reqJobLevel, AppHelper.SharedData.FilterRequisition.JobLevel);
                    break;
                case FilterPropertyType.RequiredNationality:
                    var reqReqNationality = AppHelper.SharedData.CurrentRequisitionList.Select(x => x.RequiredNationality).GroupBy(p => p.Title);
                    filteredValuesTemplate = Convert(reqReqNationality, AppHelper.SharedData.FilterRequisition.RequiredNationality);
                    break;
                case FilterPropertyType.SpecialNeeds:
                    var reqSpecialNeeds = AppHelper.SharedData.CurrentRequisitionList.Select(x => x.SpecialNeeds).GroupBy(p => p.Title);
                    filteredValuesTemplate = Convert(reqSpecialNeeds, AppHelper.SharedData.FilterRequisition.SpecialNeeds);
                    break;
                case FilterPropertyType.FeaturedJobs:
                    var reqFeaturedJobs = AppHelper.SharedData.CurrentRequisitionList.Select(x => x.FeaturedJobs).GroupBy(p => p.Title);
                    filteredValuesTemplate = Convert(reqFeaturedJobs, AppHelper.SharedData.FilterRequisition.FeaturedJobs);
                    break;
                case FilterPropertyType.HotJobs:
                    // This case counts each requisition's HotJob flag instead of grouping a field
                    // record by Title.
                    filteredValuesTemplate = HotJobConvert(AppHelper.SharedData.CurrentRequisitionList, AppHelper.SharedData.FilterRequisition.HotsJobs);
                    break;
                default:
                    break;
            }
            // GroupItems is set first so the view is notified, and AllGroupItems then points at
            // the same list. Later searches replace GroupItems with new lists, while this full
            // list stays in place.
            GroupItems = filteredValuesTemplate;
            AllGroupItems = GroupItems;
            
        }
        /// <summary>
        /// Runs with the navigation parameter during navigation. It must run before any command,
        /// because both commands read AdvancePickerParam. The page title is taken from the
        /// parameter's Title.
        /// </summary>
        public override void Prepare(AdvancePickerParam parameter)
        {
            AdvancePickerParam = parameter;
            PageTitle = AdvancePickerParam.Title;
            LoadData(AdvancePickerParam.PropertyName);

        }

        public void PublishSelectedValues()
        {
        }
        #endregion
    }
}
