/*
 * Selects segment 2, which maps to the referral type and URL; LoadData runs in the setter and
 * again here.
 */
using AppHelper;
using MvvmCross.Commands;
using Playground.Core.Models;

namespace VelreRen.Core.ViewModels.Android
{
    public class ReferralsViewModel : Tab3ViewModel
    {
        #region Constructor

        public ReferralsViewModel()
        {
            SelectedSegmented = 2;
            LoadData();
        }

        #endregion
    }
}
