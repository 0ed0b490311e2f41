/*
 * Opens job details on segment index 1. Prepare stores the incoming requisition as NavigatedMenu,
 * then selects segment 1, then calls LoadData.
 */
using AppBussinessEntities.Model;
using AppHelper;

namespace VelreRen.Core.ViewModels.Android
{
    public class JobDetailsInformationViewModel : JobDetailViewModel
    {
        #region Constructor

        public JobDetailsInformationViewModel()
        {
        }

        #endregion
        public override void Prepare(RequisitionItem parameter)
        {
            NavigatedMenu = parameter;
            SelectedSegmented = 1;
            LoadData();
        }
    }
}
