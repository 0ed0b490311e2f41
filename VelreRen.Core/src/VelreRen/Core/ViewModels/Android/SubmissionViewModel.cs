/*
 * Selects segment 0, the submission type and URL; assigning 0 still triggers the setter's
 * LoadData.
 */
using AppHelper;
using MvvmCross.Commands;
using Playground.Core.Models;

namespace VelreRen.Core.ViewModels.Android
{
    public class SubmissionViewModel : Tab3ViewModel
    {
        #region Constructor

        public SubmissionViewModel()
        {
            SelectedSegmented = 0;
            LoadData();
        }

        #endregion
    }
}
