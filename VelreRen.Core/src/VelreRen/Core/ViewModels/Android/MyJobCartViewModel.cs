/*
 * Selects segment 1, which maps to the job-cart type and URL. The inherited setter already calls
 * LoadData, so LoadData runs twice.
 */
using AppBussinessEntities.Model;
using AppHelper;
using MvvmCross.Commands;
using Playground.Core.Models;

namespace VelreRen.Core.ViewModels.Android
{
    public class MyJobCartViewModel : Tab3ViewModel
    {
        #region Constructor

        public MyJobCartViewModel()
        {
            SelectedSegmented = 1;
            LoadData();
        }

        #endregion
    }
}
