/*
 * A bindable section of a grouped picker. It pairs a title with its list of AdvancePickerTemplate
 * entries, and both setters notify bound views.
 */
using System.Collections.Generic;
using MvvmCross.ViewModels;

namespace VelreRen.Core.Models
{
    public class GroupAdvancePickerTemplate : MvxNotifyPropertyChanged
    {
        #region Properties

        string sectionTitle { get; set; }
        public string SectionTitle
        {
            get { return sectionTitle; }
            set
            {
                sectionTitle = value;
                RaisePropertyChanged(() => SectionTitle);
            }
        }

        List<AdvancePickerTemplate> items { get; set; }
        /// <summary>
        /// The notification fires only when the whole list is replaced. Adding to or removing from
        /// the existing List raises nothing.
        /// </summary>
        public List<AdvancePickerTemplate> Items
        {
            get { return items; }
            set
            {
                items = value;
                RaisePropertyChanged(() => Items);
            }
        }
        #endregion
    }
}
