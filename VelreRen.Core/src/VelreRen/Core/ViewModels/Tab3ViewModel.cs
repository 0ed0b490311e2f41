/*
 * Base for the three career segment tabs: a segment index chooses a career type and the URL the
 * view loads. Every assignment to SelectedSegmented reruns LoadData. LoadData maps 0, 1 and 2 to
 * Submission, MyJobCart and Referral with their configured URLs, and leaves both unchanged for any
 * other index. Subclasses pick their index in the constructor. ShowInitialViewModelsCommand opens
 * all three segment screens together.
 */
using AppBussinessEntities.Model;
using AppHelper;
using BusinessLogicLayer;
using VelreRen.Core.Models;
using VelreRen.Core.ViewModels.Android;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Playground.Core.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VelreRen.Core.ViewModels
{
    public class Tab3ViewModel : BaseViewModel
    {
        #region Properties

        #region SelectedSegmented

        private int selectedSegmented;
        public int SelectedSegmented
        {
            get { return selectedSegmented; }
            set
            {
                selectedSegmented = value;
                RaisePropertyChanged(() => SelectedSegmented);
                // Reloads on every assignment, even with the same index. A subclass that also
                // calls LoadData after assigning runs it twice.
                LoadData();
            }
        }

        #endregion

        #region NavigatedUrl
        /// <summary>
        /// Stays empty until an index from 0 to 2 has been selected.
        /// </summary>
        private string navigatedUrl = string.Empty;
        public string NavigatedUrl
        {
            get { return navigatedUrl; }
            set
            {
                navigatedUrl = value;
                RaisePropertyChanged(() => NavigatedUrl);
            }
        }
        #endregion

        #region MyCareersType

        private MyCareersType myCareersType;
        public MyCareersType MyCareersType
        {
            get { return myCareersType; }
            set
            {
                myCareersType = value;
                RaisePropertyChanged(() => MyCareersType);
            }
        }

        #endregion

        #endregion

        #region Constructor

        public Tab3ViewModel()
        {
            PageTitle = this["Tab3"];

            // Created once here and kept, since the property has a private setter.
            ShowInitialViewModelsCommand = new MvxAsyncCommand(ShowInitialViewModels);
        }

        #endregion

        #region Command Methods

        public override void Prepare()
        {
            base.Prepare();
            // Reloads for the current index. If no index was set it is 0, so Submission is chosen.
            LoadData();
        }

        public IMvxAsyncCommand ShowInitialViewModelsCommand { get; private set; }


        private async Task ShowInitialViewModels()
        {
            // All three navigations start at once and are awaited together, so they may finish in
            // any order.
            await Task.WhenAll(new List<Task>
            {
                NavigationServices.Navigate<SubmissionViewModel>(),
                NavigationServices.Navigate<MyJobCartViewModel>(),
                NavigationServices.Navigate<ReferralsViewModel>(),
            });
        }
        #endregion

        #region Action Methods

        protected void LoadData()
        {
            // An index outside 0 to 2 matches no case and keeps the previous type and URL.
            switch (SelectedSegmented)
            {
                case 0:
                    MyCareersType = MyCareersType.Submission;
                    NavigatedUrl = ServicesConfigurations.MysubmissionsUrl;
                    break;
                case 1:
                    MyCareersType = MyCareersType.MyJobCart;
                    NavigatedUrl = ServicesConfigurations.MyJobCartUrl;
                    break;
                case 2:
                    MyCareersType = MyCareersType.Referral;
                    NavigatedUrl = ServicesConfigurations.Myreferrals;
                    break;
            }
        }

        #endregion
    }
}
