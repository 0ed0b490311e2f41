/*
 * Carries the settings for opening a picker and the bindable entries it shows. AdvancePickerParam
 * holds a title, the selected ids as one string, the property being filtered, and a selection type
 * and a template type. AdvancePickerTemplate is one entry whose four setters each store the value
 * and then raise a change notification, so bound views refresh.
 */
using AppBussinessEntities.Model;
using AppHelper;
using MvvmCross.ViewModels;

namespace VelreRen.Core.Models
{
    public class AdvancePickerParam
    {
        public string Title { get; set; }
        public string SelectedIds { get; set; }
        public FilterPropertyType PropertyName { get; set; }
        /// <summary>
        /// Multiple is used unless the caller sets another selection type.
        /// </summary>
        public AdvancePickerSelectionType PickerSelectionType { get; set; } = AdvancePickerSelectionType.Multiple;
        public AdvancePickerTemplateType PickerTemplateType { get; set; }
    }
    public class AdvancePickerTemplate : MvxNotifyPropertyChanged
    {
        #region Properties

        /// <summary>
        /// Each backing member is a private auto-property. The public setter raises its
        /// notification on every assignment, even when the value is unchanged.
        /// </summary>
        string id { get; set; }
        public string Id
        {
            get { return id; }
            set
            {
                id = value;
                RaisePropertyChanged(() => Id);
            }
        }

        string name { get; set; }
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        string title { get; set; }
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        bool isSelected { get; set; }
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        #endregion
    }
}
