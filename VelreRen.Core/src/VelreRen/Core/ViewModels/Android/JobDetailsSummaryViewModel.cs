/*
 * Opens job details on segment index 0. Prepare stores the incoming requisition as NavigatedMenu,
 * then selects segment 0, then calls LoadData.
 */
using AppBussinessEntities.Model;
using AppHelper;
using MvvmCross.Commands;

namespace VelreRen.Core.ViewModels.Android
{
    public class JobDetailsSummaryViewModel : JobDetailViewModel
    {
        #region Constructor

        public JobDetailsSummaryViewModel()
        {
        }

        #endregion
        public override void Prepare(RequisitionItem parameter)
        {
            NavigatedMenu = parameter;
            SelectedSegmented = 0;
            LoadData();
        }
    }
}
