/*
 * Static properties hold app-wide values that any code can read or replace; they last for the
 * process and nothing here saves them.
 */
using System.Collections.Generic;
using AppBussinessEntities.Model;

namespace AppHelper
{
    /// <summary>
    /// State shared by every screen for the lifetime of the app.
    /// </summary>
    public static class SharedData
    {
        public static Platform CurrentPlatform { get; set; }
        /// <summary>
        /// Starts null, unlike FilterRequisition, which begins as an empty filter, so readers of
        /// this list must handle it being unassigned.
        /// </summary>
        public static List<RequisitionItem> CurrentRequisitionList { get; set; }
        public static RequisitionFilter FilterRequisition { get; set; } = new RequisitionFilter();
        public static CurrentAppLanguage LastFetchAPILanguage { get; set; }
        public static bool IsCategoriesLoaded { get; set; }
        public static bool IsFromRashid { get; set; }
        public static bool IsJobDetailsView { get; set; }
        public static bool IsLoggedUser { get; set; }
    }
}
