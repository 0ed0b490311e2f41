/*
 * Base class for the app's fragments. It inflates the layout named by FragmentId through MvvmCross
 * binding, starts the asset loader animation if the layout has one, and shows or hides the back
 * image according to ShowBackButton. The generic subclass only retypes ViewModel.
 */
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using MvvmCross.Presenters.Attributes;
using VelreRen.Core.ViewModels.Android;
using static Android.Views.SoftInput;
using Android.Views.InputMethods;
using Android.Support.V4.Content;
using Android.Graphics;
using Android.Webkit;

namespace VelreRen.Droid.Views.Fragments
{
    public abstract class BaseFragment : MvxFragment
    {
        /// <summary>
        /// The layout resource that each subclass supplies for OnCreateView to inflate.
        /// </summary>
        protected abstract int FragmentId { get; }
        /// <summary>
        /// Read during OnCreateView, so subclasses must set it before calling base.OnCreateView.
        /// </summary>
        protected bool ShowBackButton { get; set; }

        protected BaseFragment()
        {
            // Keeps this fragment instance across activity re-creation.
            RetainInstance = true;            
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            // The base call runs for its side effects; the view it returns is not used.
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            // Inflated with a null parent, so the view is not attached here; the fragment manager
            // adds the returned view.
            var viewFragment = this.BindingInflate(FragmentId, null);
            WebView webViewLoader = viewFragment.FindViewById<WebView>(Resource.Id.webViewLoader);
            if (webViewLoader != null)
            {
                webViewLoader.SetBackgroundColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.loaderbackgoundcolor)));
                webViewLoader.LoadUrl("file:///android_asset/image_loader.html");
            }
            ImageView imgBack = viewFragment.FindViewById<ImageView>(Resource.Id.menubtn);
            if (imgBack != null)
            {
                if (ShowBackButton == false)
                    imgBack.Visibility = ViewStates.Gone;
                else
                    imgBack.Visibility = ViewStates.Visible;
            }
            return viewFragment;
        }
    }

    public abstract class BaseFragment<TViewModel> : BaseFragment
        where TViewModel : class, IMvxViewModel
    {
        /// <summary>
        /// Hides the base property behind a cast to TViewModel, which throws if the bound view
        /// model is of another type.
        /// </summary>
        public new TViewModel ViewModel
        {
            get { return (TViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }
    }
}
