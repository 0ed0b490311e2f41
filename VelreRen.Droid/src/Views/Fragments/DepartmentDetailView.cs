/*
 * Shows one department's name and HTML description, taking the Arabic fields when the app language
 * is right-to-left and the default fields otherwise. It also colours the careers button by
 * IsCareersButtonEnabled. All of this is read once in OnCreateView from the view model, so later
 * changes to DepartmentItem, the language or the flag show only after the view is made again.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Support.V7.App;
using VelreRen.Core.ViewModels;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Android.Webkit;

namespace VelreRen.Droid.Views.Fragments
{
    /// <summary>
    /// Slides in and out from the sides and is added to the back stack, so Back returns to the list
    /// it came from.
    /// </summary>
    [MvxFragmentPresentation(typeof(TabsRootViewModel), Resource.Id.frameContainer, true,
        Resource.Animation.slide_in_left, Resource.Animation.slide_out_left,
        Resource.Animation.slide_in_right, Resource.Animation.slide_out_right)]
    [Register("DepartmentDetailView")]
    public class DepartmentDetailView : BaseFragment<DepartmentDetailViewModel>
    {
        protected override int FragmentId => Resource.Layout.fragment_department_detail;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            ShowBackButton = true;
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            var tvDepartmentName = view.FindViewById<TextView>(Resource.Id.tvDepartmentName);
            var wvDepartmentDesc = view.FindViewById<WebView>(Resource.Id.wvDepartmentDesc);

            // Example: with IsRTL true the screen shows EmployerNameArabic and EmployerDescArabic;
            // with false it shows EmployerName and EmployerDesc. Either description is handed to
            // the WebView as an HTML string encoded as UTF-8.
            if (ViewModel.ApplicationLanguage.IsRTL)
            {
                // Loaded with a base URL, so a '#' or '%' in the description is shown as it is
                // and does not cut the page short as in a data URL.
                wvDepartmentDesc.LoadDataWithBaseURL(null, ViewModel.DepartmentItem.EmployerDescArabic, "text/html", "UTF-8", null);
                // Name and description always come from the same language branch.
                tvDepartmentName.Text = ViewModel.DepartmentItem.EmployerNameArabic;
            }
            else
            {
                wvDepartmentDesc.LoadDataWithBaseURL(null, ViewModel.DepartmentItem.EmployerDesc, "text/html", "UTF-8", null);
                tvDepartmentName.Text = ViewModel.DepartmentItem.EmployerName;
            }

            var btnCareers = view.FindViewById<Button>(Resource.Id.btnCareers);
            // The background reflects IsCareersButtonEnabled; the layout binds whether the button
            // is enabled.
            if (ViewModel.IsCareersButtonEnabled)
            {
                // Only the background colour is chosen here; the bound enabled state decides
                // whether taps do anything.
                btnCareers.SetBackgroundResource(Resource.Color.btnCareersEnabled);
            }
            else
            {
                btnCareers.SetBackgroundResource(Resource.Color.btnCareersDisabled);
            }
            return view;
        }
    }
}
