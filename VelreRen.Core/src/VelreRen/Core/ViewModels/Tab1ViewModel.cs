/*
 * Drives the categories tab. The constructor sets the title and starts LoadData without awaiting
 * it, so loading begins while the view model is still being created. LoadData loads the top menu,
 * then fetches categories through ServiceManager and turns the level-2 entries into MenuModel
 * items, taking the Arabic text when the layout is right-to-left. The load-more command swaps in
 * sub-category items and sets a shared flag. The actions command opens the profile or the account
 * screen depending on a stored card, and the search command opens the all-jobs list with a fresh
 * shared filter.
 */
using AppBussinessEntities.Model;
using AppHelper;
using BusinessLogicLayer;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Playground.Core.Models;
using System;
using System.Collections.Generic;

namespace VelreRen.Core.ViewModels
{
    public class Tab1ViewModel : BaseViewModel
    {
        List<MenuModel> subMenuItems;

        public Tab1ViewModel() : base()
        {
            PageTitle = this["Categories"];
            LoadData();
        }

        private async void LoadData()
        {
            if(this.ProgressBarVisibility)
            {
                return;
            }

            this.ProgressBarVisibility = true;

            try
            {
                // MenuItems is set before the category fetch, so the top menu stays even if that
                // fetch throws; the exception is shown in a dialog and the progress flag is still
                // cleared.
                MenuItems = await LoadMenu(CategoryType.Categories);

                var sharepointResult = await ServiceManager.GetCategories();

                List<MenuModel> subMenueModel = new List<MenuModel>();

                // Only Level2 entries are kept. Each one carries the reference number as Number
                // and is tagged as a category.
                foreach (var item in sharepointResult.CategoiesItems)
                {
                    if(item.CategoryLevel == CategoryLevel.Level2)
                    {
                        if (ApplicationLanguage.IsRTL)
                        {
                            subMenueModel.Add(new MenuModel
                            {
                                Title = item.CategoryNameArabic,
                                SubTitle = item.CategoryLinksArabic,
                                Number = item.TaleoReferenceNo,
                                MainCategoriesType = MainCategoriesType.Categories
                            });
                        }
                        else
                        {
                            subMenueModel.Add(new MenuModel
                            {
                                Title = item.CategoryName,
                                SubTitle = item.CategoryLinks,
                                Number = item.TaleoReferenceNo,
                                MainCategoriesType = MainCategoriesType.Categories
                            });
                        }
                    }
                }

                // Assigned once after the loop, so the view receives a single change holding the
                // whole list.
                SubMenuItems = subMenueModel;
            }
            catch (Exception ex)
            {
                ShowAppDialog(ex.Message);
            }

            this.ProgressBarVisibility = false;
        }

        public List<MenuModel> SubMenuItems
        {
            get
            {
                return subMenuItems;
            }
            set
            {
                subMenuItems = value;
                RaisePropertyChanged(() => SubMenuItems);
            }
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
        }


        MvxCommand goBackCommand;
        public IMvxCommand GoBackCommand
        {
            get
            {
                goBackCommand = goBackCommand ?? new MvxCommand(NavigateToGoBack);
                return goBackCommand;
            }
        }

        MvxCommand loadMoreCommand;
        public IMvxCommand LoadMoreCommand
        {
            get
            {
                loadMoreCommand = loadMoreCommand ?? new MvxCommand(LoadMoreCategories);
                return loadMoreCommand;
            }
        }
        public async void LoadMoreCategories()
        {
            // Replaces the level-2 list built by LoadData instead of appending to it; the shared
            // flag is set only after this load finishes.
            SubMenuItems = await LoadMenu(CategoryType.SubCategories);
            AppHelper.SharedData.IsCategoriesLoaded = true;
        }

        public void NavigateToGoBack()
        {

        }

        MvxCommand actionsCommand;
        public IMvxCommand ActionsCommand
        {
            get
            {
                actionsCommand = actionsCommand ?? new MvxCommand(OnActionsCommandExecuted);
                return actionsCommand;
            }
        }
        async void OnActionsCommandExecuted()
        {
            // The presence of a stored business card decides the target: with one, the card is
            // shown; without one, the account screen opens.
            if (ApplicationStorage.Contains("BusinessCard"))
            {
                await NavigationServices.Navigate<ProfileViewModel>();
            }
            else
            {
                await NavigationServices.Navigate<AccountViewModel>();
            }
        }

        MvxCommand searchCommand;
        public IMvxCommand SearchCommand
        {
            get
            {
                searchCommand = searchCommand ?? new MvxCommand(OnSearchCommandExecuted);
                return searchCommand;
            }
        }
        async void OnSearchCommandExecuted()
        {
            // A new filter replaces any earlier one, so earlier choices do not narrow the all-jobs
            // list. JobsViewModel.LoadData then seeds it from this menu unless it is already
            // enabled.
            AppHelper.SharedData.FilterRequisition = new RequisitionFilter();
                 
            var menu = new MenuModel()
            {
                CategoryName = CategoryType.Categories,
                Title = this["AllJobs"],
                ImageName = "all jobs",
                MainCategoriesType = MainCategoriesType.AllJobs,
                ServiceUrl = ServicesConfigurations.AllJobsUrl
            };
            // The menu becomes the Prepare parameter of JobsViewModel, which takes its page title
            // and its default filter from it.
            await NavigationServices.Navigate<JobsViewModel, MenuModel>(menu);
        }
    }
}
