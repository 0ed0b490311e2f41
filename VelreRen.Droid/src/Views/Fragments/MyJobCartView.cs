/*
 * Shows the job cart page in a WebView as a tab in the second tab layout of TabsRootViewModel's
 * activity. The page loads from ViewModel.NavigatedUrl whenever the tab becomes visible, or starts
 * while visible. The one exception is the load right after setIsFileUploaded, which does nothing.
 * When the navigation parameter marks a cancelled login, the load is replaced by a login
 * confirmation. This view model then closes and the host activity switches to its home fragment.
 */
using System;
using Android.Runtime;
using Android.Webkit;
using Android.Widget;
using AppHelper;
using VelreRen.Core.Manager;
using VelreRen.Core.ViewModels;
using VelreRen.Core.ViewModels.Android;
using VelreRen.Droid.Utils;
using VelreRen.Droid.Views.Activities;
using MvvmCross;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;

namespace VelreRen.Droid.Views.Fragments
{
    [Register("MyJobCartView")]
    public class MyJobCartView : BaseWebViewFragment<MyJobCartViewModel>, IMvxOverridePresentationAttribute
    {
        protected override int FragmentId => Resource.Layout.screen_my_job_cart;

        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            // Set before base.OnCreateView, which reads it to show the back image.
            ShowBackButton = true;
            Android.Views.View view = base.OnCreateView(inflater, container, savedInstanceState);

            ViewModel.NoInternetVisibility = false;
            ViewModel.WebViewVisibility = false;
            // Cleared on each view creation so that a flag left over from an earlier view does not
            // skip the first load.
            ViewModel.IsFileUploaded = false;
            webView = view.FindViewById<WebView>(Resource.Id.myJobCartWebView);
            webView.SetWebViewClient(new JobCartWebViewClient(ViewModel));
            handleClearData();
            setUpWebView();
            Button btnReload = view.FindViewById<Button>(Resource.Id.btnReload);
            btnReload.Click += delegate
            {
                // Reload uses NavigatedUrl, the same address that loadWebView loads.
                webView.LoadUrl(ViewModel.NavigatedUrl);
            };

            return view;
        }

        /// <summary>
        /// A shown tab also loads on OnStart, when its view was made after it was shown or the
        /// login screen has closed.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
            if (UserVisibleHint)
            {
                loadWebView();
            }
        }

        /// <summary>
        /// Each time this is set to true a load is triggered, so switching back to the tab reloads
        /// the page.
        /// </summary>
        public override bool UserVisibleHint
        {
            get => base.UserVisibleHint;
            set
            {
                base.UserVisibleHint = value;
                if (value)
                {
                    loadWebView();
                }
            }
        }

        private async void loadWebView()
        {
            // The hint can be set before OnCreateView assigns webView; in that case nothing loads
            // here and OnStart does it instead.
            if (webView != null)
            {
                // Example: setIsFileUploaded sets the flag, the next call only clears it without
                // loading, and the call after that loads the page again.
                if (!ViewModel.IsFileUploaded)
                {
                    // Compares the parameter's string form with "LoggedCancelledKey"; any other
                    // value, including a null parameter, loads the page.
                    if (BaseViewModel.NavigationParameter != null && BaseViewModel.NavigationParameter.ToString() == "LoggedCancelledKey")
                    {
                        ViewModel.WebViewVisibility = false;
                        await ViewModel.LoginConfirmation();
                        // Runs only after LoginConfirmation completes; the host activity, which
                        // must be a TabsRootView, then switches to home.
                        ViewModel.CloseCommand.Execute();
                        ((TabsRootView)Activity).setHomeFragment();
                    }
                    else
                    {
                        webView.LoadUrl(ViewModel.NavigatedUrl);
                    }
                }
                else
                {
                    ViewModel.IsFileUploaded = false;
                }
            }
        }

        public MvxBasePresentationAttribute PresentationAttribute(MvxViewModelRequest request)
        {
            var _applicationLanguage = Mvx.IoCProvider.Resolve<IApplicationLanguage>();
            string title = _applicationLanguage.GetText("MyJobCart");
            // The title comes from the "MyJobCart" text of the current application language. The
            // tab is placed in tabLayout2 and viewPager2 of the activity that hosts
            // TabsRootViewModel.
            return new MvxTabLayoutPresentationAttribute
            {
                Title = title,
                TabLayoutResourceId = Resource.Id.tabLayout2,
                ViewPagerResourceId = Resource.Id.viewPager2,
                ActivityHostViewModelType = typeof(TabsRootViewModel)
            };
        }

        /// <summary>
        /// Marks the next load to be skipped, as traced in loadWebView.
        /// </summary>
        public override void setIsFileUploaded()
        {
            ViewModel.IsFileUploaded = true;
        }
    }
}
