/*
 * Shows the user's profile with a QR code the user can swipe between two data sets. A left swipe
 * calls LoadData(true) and a right swipe calls LoadData(false); each then sets a matching arrow
 * image and rebuilds the QR bitmap. OnStart reloads the photo saved in UserProfile.png, which
 * AccountView writes, and then resets to the true data set. The toolbar menu text is shown with
 * the localized EditAction label.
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
using VelreRen.Droid.Utils;
using Android.Support.V4.Content;
using VelreRen.Droid.Helper;

namespace VelreRen.Droid.Views.Fragments
{
    [MvxFragmentPresentation(typeof(TabsRootViewModel), Resource.Id.frameContainer, true,
        Resource.Animation.fade_in, Resource.Animation.fade_out,
        Resource.Animation.fade_in, Resource.Animation.fade_out)]
    [Register("ProfileView")]
    public class ProfileView : BaseFragment<ProfileViewModel>, OnSwipeListener
    {
        protected override int FragmentId => Resource.Layout.fragment_profile;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Kept as fields because OnStart and the swipe handlers update them after OnCreateView.
        /// </summary>
        ImageView ivArrow, ivQrCode;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            ShowBackButton = true;
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            var textView = view.FindViewById<TextView>(Resource.Id.toolbarMenu);
            textView.Visibility = ViewStates.Visible;
            textView.Text = ViewModel.ApplicationLanguage.GetText("EditAction");

            var llQrCode = view.FindViewById<LinearLayout>(Resource.Id.rlQrCode);
            // The touch listener is attached only to the QR-code area, so swipes elsewhere do
            // nothing.
            llQrCode.SetOnTouchListener(new OnSwipeTouchListener(this));

            ivArrow = view.FindViewById<ImageView>(Resource.Id.ivArrow);
            ivQrCode = view.FindViewById<ImageView>(Resource.Id.ivQrCode);
            return view;
        }

        public override void OnStart()
        {
            base.OnStart();
            byte[] imageBytes = PCLStorageUtility.GetByteDataFromFile("UserProfile.png");
            if (imageBytes != null)
            {
                ViewModel.UserImage = imageBytes;
            }

            // Every OnStart returns to LoadData(true), so a right-swiped state is not kept after
            // leaving and coming back.
            ViewModel.LoadData(true);
            // Must follow LoadData, because the bitmap is built from QRCodeData as it stands at
            // this call.
            displayQrCode();
        }

        void displayQrCode()
        {
            // Builds a new bitmap on every call; nothing is cached between swipes.
            ivQrCode.SetImageBitmap(QrCodeUtility.getQrCodeBitmap(ViewModel.QRCodeData));
        }

        public void OnSwipeLeft()
        {
            ViewModel.LoadData(true);
            ivArrow.SetImageResource(Resource.Drawable.DcCarousalArrow);
            displayQrCode();
        }

        public void OnSwipeRight()
        {
            ViewModel.LoadData(false);
            ivArrow.SetImageResource(Resource.Drawable.DcCarousalArrowLeft);
            displayQrCode();
        }
    }
}
