/*
 * Hosts the five-tab bottom navigation. On creation it sets the locale from the app language,
 * titles the tabs from language texts, and shows the first tab on a fresh start. Selecting a tab
 * runs the matching view model command. The fourth (happiness) tab is a frame that slides up over
 * the current tab instead of replacing it. isHappinessMeterShown, isFragmentLoaded and selectedTab
 * track that overlay and the last ordinary tab.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using AppHelper;
using VelreRen.Core.ViewModels;
using VelreRen.Droid.Utils;
using VelreRen.Droid.Views.Fragments;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace VelreRen.Droid.Views.Activities
{
    [MvxActivityPresentation]
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class TabsRootView : MvxAppCompatActivity<TabsRootViewModel>
    {
		private Context context;
		private Activity activity;
		private FrameLayout happinessFrame;
		private BottomNavigationView bottomNavigation;
		/// <summary>
		/// True while the happiness frame is slid into view. It is reset by handleHappinessMeter.
		/// </summary>
		private bool isHappinessMeterShown;
		/// <summary>
		/// Set after Tab4Command first runs, so later selections reuse the fragment tagged
		/// "happiness_tab".
		/// </summary>
		private bool isFragmentLoaded;
		/// <summary>
		/// Holds the item id of the last non-happiness tab and starts as Home.
		/// </summary>
		private int selectedTab;
		public TabsRootView() 
		{
			// Runs before OnCreate so the override configuration is in place before any resources
			// are read.
			LocaleUtils.updateConfig(this);
		}
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			// The locale is set before SetContentView so the layout inflates under it.
			setLocale();
			SetContentView(Resource.Layout.TabsRootView);
			context = this;
			activity = this;
			Window.SetFlags(WindowManagerFlags.LayoutNoLimits, WindowManagerFlags.LayoutNoLimits);
			happinessFrame = FindViewById<FrameLayout>(Resource.Id.happiness_dialog_frame);
			AddBottomNavigation();
			// On a restore the fragments already exist, so the first tab is opened only on a fresh
			// start.
			if (bundle == null)
			{
				ViewModel.Tab1Command.Execute();
			}
		}
		private void AddBottomNavigation()
        {
			bottomNavigation = (BottomNavigationView)FindViewById(Resource.Id.bottom_navigation);
			if(bottomNavigation!=null)
            {
				var menu = bottomNavigation.Menu;
				// The menu must hold at least five items, titled from the language keys "Tab1" to
				// "Tab5".
				menu.GetItem(0).SetTitle(ViewModel.ApplicationLanguage.GetText("Tab1"));
				menu.GetItem(1).SetTitle(ViewModel.ApplicationLanguage.GetText("Tab2"));
				menu.GetItem(2).SetTitle(ViewModel.ApplicationLanguage.GetText("Tab3"));
				menu.GetItem(3).SetTitle(ViewModel.ApplicationLanguage.GetText("Tab4"));
				menu.GetItem(4).SetTitle(ViewModel.ApplicationLanguage.GetText("Tab5"));
				selectedTab = Resource.Id.navigationHome;
				BottomNavigationViewUtils.SetShiftMode(bottomNavigation, false, false);
				bottomNavigation.NavigationItemSelected += BottomNavigation_NavigationItemSelected;
				var set = this.CreateBindingSet<TabsRootView, TabsRootViewModel>();
				set.Apply();
			}
		}

		private void setLocale()
        {
			var localeString = "en-US";
			// RTL languages get the "ar" locale, and every other language gets "en-US".
			if (ViewModel.ApplicationLanguage.IsRTL)
			{
				localeString = "ar";
			
            }
			else
            {
				localeString = "en-US";
			}

			Java.Util.Locale locale = new Java.Util.Locale(localeString);
			Java.Util.Locale.Default = locale;
			var config = Resources.Configuration;
			// Configuration.SetLocale exists from API 17; older versions set the Locale field
			// directly.
			if ((int)Build.VERSION.SdkInt >= 17)
			{
				config.SetLocale(locale);
			}
			else
			{
				config.Locale = locale;
			}
		}
		private void BottomNavigation_NavigationItemSelected(object sender, BottomNavigationView.NavigationItemSelectedEventArgs e)
		{
			// Selecting the happiness tab does not change selectedTab, so it still points at the
			// last ordinary tab to return to.
			if (e.Item.ItemId != Resource.Id.navigationHappiness)
				this.selectedTab = e.Item.ItemId;

			// Pops are requested for the entries on the fragment back stack before the tab
			// changes.
			for (int i = 0; i < SupportFragmentManager.BackStackEntryCount; i++)
			{
				SupportFragmentManager.PopBackStack();
			}
            try
            {
				if (e.Item.ItemId == Resource.Id.navigationHome)
				{
					if (ViewModel.Tab1Command != null && ViewModel.Tab1Command.CanExecute())
					{
						ViewModel.Tab1Command.Execute();
						// Switching to an ordinary tab also slides away the happiness frame if it
						// is showing.
						handleHappinessMeter();
					}

				}
				else if (e.Item.ItemId == Resource.Id.navigationMyJobs)
				{
					if (ViewModel.Tab2Command != null && ViewModel.Tab2Command.CanExecute())
					{
						ViewModel.Tab2Command.Execute();
						handleHappinessMeter();
					}
				}
				else if (e.Item.ItemId == Resource.Id.navigationSearch)
				{
					if (ViewModel.Tab3Command != null && ViewModel.Tab3Command.CanExecute())
					{
						ViewModel.Tab3Command.Execute();
						handleHappinessMeter();
					}
				}
				else if (e.Item.ItemId == Resource.Id.navigationHappiness)
				{
					if (ViewModel.Tab4Command != null && ViewModel.Tab4Command.CanExecute())
					{
						// If the frame is already up, selecting the tab again does nothing.
						if (!isHappinessMeterShown)
						{
							isHappinessMeterShown = true;
							// The first selection creates the fragment through Tab4Command. Later
							// selections reload its URL and animate the frame back to translation
							// 0.
							if (!isFragmentLoaded)
							{
								ViewModel.Tab4Command.Execute();
								isFragmentLoaded = true;
							}
							else
							{
								var fragment = SupportFragmentManager.FindFragmentByTag("happiness_tab");
								if (fragment != null)
								{
									((Tab4View)fragment).ReLoadUrl();
								}
								happinessFrame.Animate().TranslationY(0);
							}
						}


					}
				}
				else if (e.Item.ItemId == Resource.Id.navigationProfile)
				{
					if (ViewModel.Tab5Command != null && ViewModel.Tab5Command.CanExecute())
					{
						ViewModel.Tab5Command.Execute();
						handleHappinessMeter();
					}
				}
			}
			catch(Exception ex)
            {

            }
			

		}
	

		public void setLastSelectedFragment()
		{
            if (bottomNavigation != null)
            {
				
				View view = bottomNavigation.FindViewById(selectedTab);
				// Clicking the stored item runs the selection handler again and reopens that tab.
				view.PerformClick();
			}
		}
		/// <summary>
		/// Points selectedTab at Home and reopens it the same way.
		/// </summary>
		public void setHomeFragment()
		{
			selectedTab = Resource.Id.navigationHome;
			setLastSelectedFragment();
		}
		private void handleHappinessMeter()
		{
			if (isHappinessMeterShown)
			{
				// The frame slides down by its own height, which moves it out of view, and the
				// flag is cleared.
				happinessFrame.Animate().TranslationY(happinessFrame.Height);
				isHappinessMeterShown = false;
			}
		}

        public override void OnBackPressed()
        {
			// Closing through the view model happens only when both shared flags are set;
			// otherwise default back handling applies.
			if(SharedData.IsJobDetailsView && SharedData.IsFromRashid)
            {
				ViewModel.CloseScreenCommand.Execute();
            }
            else
            {
				base.OnBackPressed();
			}
		}
    }
}
